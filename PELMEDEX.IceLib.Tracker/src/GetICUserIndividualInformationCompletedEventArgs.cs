/*
 * Wraps the ICUserIndividualInformation returned by an asynchronous call. The value is passed to
 * Guard.ArgumentNotNull only when there was no error or cancellation. The getter calls
 * RaiseExceptionIfNecessary, so a failed or cancelled result is rethrown rather than read as if it
 * were valid.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetICUserIndividualInformationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ICUserIndividualInformation _ICUserIndividualInformation;

        public GetICUserIndividualInformationCompletedEventArgs(ICUserIndividualInformation icUserIndividualInformation,
                                                                Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(icUserIndividualInformation, "icUserIndividualInformation");
            }

            // Assigned whether or not the Guard check ran.
            _ICUserIndividualInformation = icUserIndividualInformation;
        }

        public ICUserIndividualInformation ICUserIndividualInformation
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _ICUserIndividualInformation;
            }
        }
    }
}
