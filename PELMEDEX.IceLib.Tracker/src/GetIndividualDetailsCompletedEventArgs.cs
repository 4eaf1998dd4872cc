/*
 * Delivers the IndividualDetails of an asynchronous lookup. On success the details go through a
 * Guard null check. Reading IndividualDetails first rethrows any stored error or reports
 * cancellation.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetIndividualDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly IndividualDetails _IndividualDetails;

        public GetIndividualDetailsCompletedEventArgs(IndividualDetails individualDetails,
                                                      Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(individualDetails, "individualDetails");
            }

            // Assigned in every case, so a failed completion keeps whatever value was passed in.
            _IndividualDetails = individualDetails;
        }

        public IndividualDetails IndividualDetails
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _IndividualDetails;
            }
        }
    }
}
