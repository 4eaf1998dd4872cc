/*
 * Delivers the OrganizationDetails from an asynchronous lookup. Reading the property first
 * rethrows any stored error or reports cancellation. The details are Guard-checked and stored only
 * on success.
 */
using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Tracker
{
    public class GetOrganizationDetailsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly OrganizationDetails _OrganizationDetails;

        public OrganizationDetails OrganizationDetails
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _OrganizationDetails;
            }
        }

        public GetOrganizationDetailsCompletedEventArgs(OrganizationDetails organizationDetails,
                                                        Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            if (!Cancelled && Error == null)
            {
                Guard.ArgumentNotNull(organizationDetails, "organizationDetails");
                // Assigned only on success, so after an error or cancellation the field is null
                // whatever value the caller passed.
                _OrganizationDetails = organizationDetails;
            }
        }
    }
}
