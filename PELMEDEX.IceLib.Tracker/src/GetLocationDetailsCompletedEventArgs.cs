/*
 * Delivers the LocationDetails from an asynchronous lookup. The property is declared before the
 * constructor, but it works like the other result args: it rethrows any error or cancellation,
 * then returns the stored details.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetLocationDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly LocationDetails _LocationDetails;

        public LocationDetails LocationDetails
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _LocationDetails;
            }
        }

        public GetLocationDetailsCompletedEventArgs(LocationDetails locationDetails,
                                                    Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(locationDetails, "locationDetails");
            }

            // Stored unconditionally, so a failed completion still keeps whatever was passed.
            _LocationDetails = locationDetails;
        }
    }
}
