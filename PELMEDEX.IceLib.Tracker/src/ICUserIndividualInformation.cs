/*
 * Immutable record of an individual id, organization id, location id and a numeric
 * SecurityChecksum. Only this assembly can create it, and it is the payload of
 * GetICUserIndividualInformationCompletedEventArgs. All four fields are readonly and exposed
 * through get-only properties.
 */
namespace PELMEDEX.IceLib.Tracker
{
    public class ICUserIndividualInformation
    {
        private readonly string _IndividualId;
        private readonly string _OrganizationId;
        private readonly string _LocationId;
        private readonly long _SecurityChecksum;

        public string IndividualId { get { return _IndividualId; } }
        public string OrganizationId { get { return _OrganizationId; } }
        public string LocationId { get { return _LocationId; } }
        public long SecurityChecksum { get { return _SecurityChecksum; } }

        /// <summary>
        /// Keeps any caller from creating an instance with all fields left empty.
        /// </summary>
        private ICUserIndividualInformation() { }

        /// <summary>
        /// Copies the four values exactly as given, with no null checks.
        /// </summary>
        internal ICUserIndividualInformation(string individualId, string organizationId, string locationId, long securityChecksum)
        {
            _IndividualId = individualId;
            _OrganizationId = organizationId;
            _LocationId = locationId;
            _SecurityChecksum = securityChecksum;
        }
    }
}
