/*
 * Carries the result of an asynchronous call that produces a new identifier of type TId. It builds
 * on AsyncCompletedEventArgs, so reading Id rethrows a recorded error or reports cancellation
 * instead of handing back a value.
 */
using System;
using System.ComponentModel;
using PELMEDEX;

namespace PELMEDEX.IceLib.Tracker
{
    public class NewIdCompletedEventArgs<TId> : AsyncCompletedEventArgs
    { 
        private readonly TId _Id;

        public NewIdCompletedEventArgs(TId id, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The id is demanded only on success; a failed or cancelled result may carry a null or
            // default id, which Id never exposes.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(id, "id");
            }

            _Id = id;
        }

        public TId Id
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _Id;
            }
        }
    }
}
