/*
 * Mutable record of one reverse-lookup match, flattened into a single object: who the individual
 * is, whether the entry is private, which location and organization it belongs to, one street
 * address and single phone, fax, e-mail and web values. Every member but IsPrivate is a string,
 * and none is checked, so the strings read null until set.
 */
namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// One match of a reverse lookup of an interaction address: the individual, the location and
    /// organization it belongs to, and that individual's address and contact values.
    /// </summary>
    public class ReverseInteractionAddressLookupInformation
    {
        /// <summary>
        /// The individual's id is a string, as are the location and organization ids further down.
        /// </summary>
        private string _IndividualId;
        private string _FirstName;
        private string _MiddleName;
        private string _LastName;
        /// <summary>
        /// Kept as a plain string here, not as an ICUserId object.
        /// </summary>
        private string _ICUserId;
        private string _Department;
        private string _Company;
        /// <summary>
        /// The only non-string field, and not nullable: a new instance reads false, so "not set"
        /// and "not private" look the same.
        /// </summary>
        private bool _IsPrivate;
        /// <summary>
        /// LocationId and OrganizationId sit beside their names, which are stored as given and not
        /// looked up from the ids.
        /// </summary>
        private string _LocationId;
        private string _LocationName;
        private string _OrganizationId;
        private string _OrganizationName;
        /// <summary>
        /// The address parts are separate strings; no combined address is built here.
        /// </summary>
        private string _StreetAddress;
        private string _City;
        private string _State;
        private string _Zip;
        private string _Country;
        /// <summary>
        /// One value per kind of contact, so a second phone or e-mail of the same individual has no
        /// place in this record.
        /// </summary>
        private string _Phone;
        private string _Fax;
        private string _Email;
        private string _Web;

        public ReverseInteractionAddressLookupInformation() { }

        public string IndividualId
        {
            get { return _IndividualId; }
            set { _IndividualId = value; }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        public string MiddleName
        {
            get { return _MiddleName; }
            set { _MiddleName = value; }
        }

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        public string ICUserId
        {
            get { return _ICUserId; }
            set { _ICUserId = value; }
        }

        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        public bool IsPrivate
        {
            get { return _IsPrivate; }
            set { _IsPrivate = value; }
        }

        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        public string LocationName
        {
            get { return _LocationName; }
            set { _LocationName = value; }
        }

        public string OrganizationId
        {
            get { return _OrganizationId; }
            set { _OrganizationId = value; }
        }

        public string OrganizationName
        {
            get { return _OrganizationName; }
            set { _OrganizationName = value; }
        }

        public string StreetAddress
        {
            get { return _StreetAddress; }
            set { _StreetAddress = value; }
        }

        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        public string Zip
        {
            get { return _Zip; }
            set { _Zip = value; }
        }

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }

        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string Web
        {
            get { return _Web; }
            set { _Web = value; }
        }
    }
}
