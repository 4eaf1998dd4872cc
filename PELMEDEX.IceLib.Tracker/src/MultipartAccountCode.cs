/*
 * Mutable record of one use of an account code: the work item id, the code, a disposition
 * description and the external individual's last, first and organization names. Every member is a
 * string with no checks, so each reads null until set.
 */
namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// One account code used by an individual, with the work item it belongs to, the
    /// disposition and the external individual it was used with.
    /// </summary>
    public class MultipartAccountCode
    {
        private string _WorkItemId;
        private string _AccountCode;
        private string _DispositionDescription;
        /// <summary>
        /// The external individual's name is kept as three separate strings; none is built from the
        /// others.
        /// </summary>
        private string _ExternalIndividualLastName;
        private string _ExternalIndividualFirstName;
        private string _ExternalIndividualOrganizationName;

        /// <summary>
        /// Sets nothing; callers fill the members one by one.
        /// </summary>
        public MultipartAccountCode() { }

        public string WorkItemId
        {
            get { return _WorkItemId; }
            set { _WorkItemId = value; }
        }

        public string AccountCode
        {
            get { return _AccountCode; }
            set { _AccountCode = value; }
        }

        public string DispositionDescription
        {
            get { return _DispositionDescription; }
            set { _DispositionDescription = value; }
        }

        public string ExternalIndividualLastName
        {
            get { return _ExternalIndividualLastName; }
            set { _ExternalIndividualLastName = value; }
        }

        public string ExternalIndividualFirstName
        {
            get { return _ExternalIndividualFirstName; }
            set { _ExternalIndividualFirstName = value; }
        }

        public string ExternalIndividualOrganizationName
        {
            get { return _ExternalIndividualOrganizationName; }
            set { _ExternalIndividualOrganizationName = value; }
        }
    }
}
