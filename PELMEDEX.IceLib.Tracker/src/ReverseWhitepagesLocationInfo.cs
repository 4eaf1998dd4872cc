namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// This class contains information about a location.
    /// </summary>
    public class ReverseWhitepagesLocationInfo
    {
        /// <summary>
        /// Every field stays a plain string, copied as is to and from the server record, and is
        /// null until set. Nothing here parses or checks content, so LocationId and ApplicationId
        /// may hold text that is not numeric.
        /// </summary>
        private string _Name;
        private string _LocationId;
        private string _ApplicationId;
        private string _ExternalId;
        private string _ExternalSource;
        private string _Remarks;

        /// <summary>
        /// The contact fields below are all free text with no format checks. For example,
        /// BusinessZip keeps leading zeros and BusinessPhone keeps any punctuation it was given.
        /// </summary>
        private string _BusinessStreetAddress;
        private string _BusinessCity;
        private string _BusinessState;
        private string _BusinessZip;
        private string _BusinessCountry;
        private string _BusinessEmail;
        private string _BusinessPhone;
        private string _BusinessPhone2;
        private string _BusinessMobile;
        private string _BusinessFax;
        private string _BusinessPager;
        private string _BusinessChat;
        private string _BusinessUrl;

        /// <summary>
        /// Name associated with the location.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Identifier associated with the location.
        /// </summary>
        public string LocationId
        {
            // Kept as text, unlike the type IDs in the individual section, which are parsed into
            // numbers.
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        /// <summary>
        /// Identifier for the application that returned this information.
        /// </summary>
        public string ApplicationId
        {
            // Copied straight from the server record. No conversion is done in either direction.
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }

        /// <summary>
        /// An identifier for this location in an external database.
        /// </summary>
        public string ExternalId
        {
            get { return _ExternalId; }
            set { _ExternalId = value; }
        }

        /// <summary>
        /// A string describing which external system has
        /// this location's ExternalId.
        /// </summary>
        public string ExternalSource
        {
            get { return _ExternalSource; }
            set { _ExternalSource = value; }
        }

        /// <summary>
        /// Some remarks about this location.
        /// </summary>
        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }

        /// <summary>
        /// Business street address at this location.
        /// </summary>
        public string BusinessStreetAddress
        {
            get { return _BusinessStreetAddress; }
            set { _BusinessStreetAddress = value; }
        }

        /// <summary>
        /// Business city at this location.
        /// </summary>
        public string BusinessCity
        {
            get { return _BusinessCity; }
            set { _BusinessCity = value; }
        }

        /// <summary>
        /// Business state at this location.
        /// </summary>
        public string BusinessState
        {
            get { return _BusinessState; }
            set { _BusinessState = value; }
        }

        /// <summary>
        /// Business zip at this location.
        /// </summary>
        public string BusinessZip
        {
            get { return _BusinessZip; }
            set { _BusinessZip = value; }
        }

        /// <summary>
        /// Business country at this location.
        /// </summary>
        public string BusinessCountry
        {
            get { return _BusinessCountry; }
            set { _BusinessCountry = value; }
        }

        /// <summary>
        /// Business email associated with this location.
        /// </summary>
        public string BusinessEmail
        {
            get { return _BusinessEmail; }
            set { _BusinessEmail = value; }
        }

        /// <summary>
        /// Business phone associated with this location.
        /// </summary>
        public string BusinessPhone
        {
            get { return _BusinessPhone; }
            set { _BusinessPhone = value; }
        }

        /// <summary>
        /// Another business phone associated with this location.
        /// </summary>
        public string BusinessPhone2
        {
            get { return _BusinessPhone2; }
            set { _BusinessPhone2 = value; }
        }

        /// <summary>
        /// Business mobile phone associated with this location.
        /// </summary>
        public string BusinessMobile
        {
            get { return _BusinessMobile; }
            set { _BusinessMobile = value; }
        }

        /// <summary>
        /// Business fax associated with this location.
        /// </summary>
        public string BusinessFax
        {
            get { return _BusinessFax; }
            set { _BusinessFax = value; }
        }

        /// <summary>
        /// Business pager associated with this location.
        /// </summary>
        public string BusinessPager
        {
            get { return _BusinessPager; }
            set { _BusinessPager = value; }
        }

        /// <summary>
        /// Business chat address associated with this location.
        /// </summary>
        public string BusinessChat
        {
            get { return _BusinessChat; }
            set { _BusinessChat = value; }
        }

        /// <summary>
        /// Business url associated with this location.
        /// </summary>
        public string BusinessUrl
        {
            get { return _BusinessUrl; }
            set { _BusinessUrl = value; }
        }
    }
}
