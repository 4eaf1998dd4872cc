/*
 * Returns the individual id string produced by an asynchronous possible-duplicate lookup. The id
 * is Guard-checked only on success, and the getter rethrows any error or cancellation first.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetPossibleDuplicateIndividualCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly string _IndividualId;

        public GetPossibleDuplicateIndividualCompletedEventArgs(string individualId,
                                                                Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(individualId, "individualId");
            }

            // Kept unconditionally, including null after a failure.
            _IndividualId = individualId;
        }

        public string IndividualId
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _IndividualId;
            }
        }
    }
}
