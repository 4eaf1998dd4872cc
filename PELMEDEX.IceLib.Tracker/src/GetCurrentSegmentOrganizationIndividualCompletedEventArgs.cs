/*
 * Carries the SegmentOrganizationIndividualDetails produced by an asynchronous call, together with
 * the standard error, cancellation and user-state values. A successful completion must supply the
 * details. A failed or cancelled one may pass null, and reading the property then throws through
 * RaiseExceptionIfNecessary instead of returning it.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetCurrentSegmentOrganizationIndividualCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly SegmentOrganizationIndividualDetails _SegmentOrganizationIndividualDetails;

        public GetCurrentSegmentOrganizationIndividualCompletedEventArgs(SegmentOrganizationIndividualDetails segmentOrganizationIndividualDetails,
                                                                         Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The Guard check runs only when the call neither failed nor was cancelled, because no
            // result is expected in those cases.
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(segmentOrganizationIndividualDetails, "segmentOrganizationIndividualDetails");
            }

            // Stored in every case, so after a failure the field holds whatever value was passed.
            _SegmentOrganizationIndividualDetails = segmentOrganizationIndividualDetails;
        }

        public SegmentOrganizationIndividualDetails SegmentOrganizationIndividualDetails
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _SegmentOrganizationIndividualDetails;
            }
        }
    }
}
