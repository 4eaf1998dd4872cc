/*
 * Represents one individual record as a flat set of nullable values: string ids and names, numeric
 * type, title and site ids, text fields, active and private flags, and the ModifyDateTime and
 * Version values that only this assembly may set. No value is validated, and null means unset.
 * IndividualDetails wraps one of these together with organization and location names and address
 * lists, and Reset lets one instance be reused.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class Individual
    {
        /// <summary>
        /// The key is a string, unlike the Int64? ids of lookup types such as IndividualType and
        /// AddressType.
        /// </summary>
        private String _IndividualId;
        /// <summary>
        /// Held as a bare number; nothing here checks that it matches an existing IndividualType
        /// Id.
        /// </summary>
        private Int64? _IndividualTypeId;
        private Int64? _TitleId;
        private String _LastName;
        private String _FirstName;
        private String _MiddleName;
        private String _Department;
        private String _Company;
        private String _JobTitle;
        private String _AssistantName;
        private String _IndividualImage;
        private String _IndividualUrl;
        private String _WebLogin;
        /// <summary>
        /// Stored as an ordinary string with a public getter and setter like every other field, so
        /// whatever is assigned can be read by any code holding the object.
        /// </summary>
        private String _WebPassword;
        private DateTime? _ModifyDateTime;
        private String _OrganizationId;
        /// <summary>
        /// Backing field for the IsActive property. The field and property names differ, so search
        /// for both when changing this value.
        /// </summary>
        private Boolean? _Active;
        private Boolean? _IsPrivate;
        private String _LocationId;
        private Int64? _SiteId;
        /// <summary>
        /// A plain user id string; this class does not reference the separate ICUserId type.
        /// </summary>
        private String _ICUserId;
        private String _OwnerId;
        private String _ExternalId;
        private String _ExternalSource;
        private String _ApplicationIndividualId;
        private Int64? _Version;

        /// <summary>
        /// Nulls all 26 fields, including ModifyDateTime and Version, which outside code cannot
        /// set, so a reset instance carries no stamp from an earlier load. Any new field must also
        /// be cleared here, or Reset will leave it behind.
        /// </summary>
        public void Reset()
        {
            this._IndividualId = null;
            this._IndividualTypeId = null;
            this._TitleId = null;
            this._LastName = null;
            this._FirstName = null;
            this._MiddleName = null;
            this._Department = null;
            this._Company = null;
            this._JobTitle = null;
            this._AssistantName = null;
            this._IndividualImage = null;
            this._IndividualUrl = null;
            this._WebLogin = null;
            this._WebPassword = null;
            this._ModifyDateTime = null;
            this._OrganizationId = null;
            this._Active = null;
            this._IsPrivate = null;
            this._LocationId = null;
            this._SiteId = null;
            this._ICUserId = null;
            this._OwnerId = null;
            this._ExternalId = null;
            this._ExternalSource = null;
            this._ApplicationIndividualId = null;
            this._Version = null;
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }

        public Int64? IndividualTypeId
        {
            get { return _IndividualTypeId;  }
            set { _IndividualTypeId = value; }
        }

        public Int64? TitleId
        {
            get { return _TitleId;  }
            set { _TitleId = value; }
        }

        public String LastName
        {
            get { return _LastName;  }
            set { _LastName = value; }
        }

        public String FirstName
        {
            get { return _FirstName;  }
            set { _FirstName = value; }
        }

        public String MiddleName
        {
            get { return _MiddleName;  }
            set { _MiddleName = value; }
        }

        public String Department
        {
            get { return _Department;  }
            set { _Department = value; }
        }

        public String Company
        {
            get { return _Company;  }
            set { _Company = value; }
        }

        public String JobTitle
        {
            get { return _JobTitle;  }
            set { _JobTitle = value; }
        }

        public String AssistantName
        {
            get { return _AssistantName;  }
            set { _AssistantName = value; }
        }

        public String IndividualImage
        {
            get { return _IndividualImage;  }
            set { _IndividualImage = value; }
        }

        public String IndividualUrl
        {
            get { return _IndividualUrl;  }
            set { _IndividualUrl = value; }
        }

        public String WebLogin
        {
            get { return _WebLogin;  }
            set { _WebLogin = value; }
        }

        public String WebPassword
        {
            get { return _WebPassword;  }
            set { _WebPassword = value; }
        }

        public DateTime? ModifyDateTime
        {
            get { return _ModifyDateTime;  }
            // Internal setter: outside the assembly this timestamp can be read but not written.
            internal set { _ModifyDateTime = value; }
        }

        public String OrganizationId
        {
            get { return _OrganizationId;  }
            set { _OrganizationId = value; }
        }

        /// <summary>
        /// Three states: true, false, or null for unset. Callers must handle null instead of
        /// casting straight to bool.
        /// </summary>
        public Boolean? IsActive
        {
            get { return _Active;  }
            set { _Active = value; }
        }

        public Boolean? IsPrivate
        {
            get { return _IsPrivate;  }
            set { _IsPrivate = value; }
        }

        public String LocationId
        {
            get { return _LocationId;  }
            set { _LocationId = value; }
        }

        public Int64? SiteId
        {
            get { return _SiteId;  }
            set { _SiteId = value; }
        }

        public String ICUserId
        {
            get { return _ICUserId;  }
            set { _ICUserId = value; }
        }

        public String OwnerId
        {
            get { return _OwnerId;  }
            set { _OwnerId = value; }
        }

        public String ExternalId
        {
            get { return _ExternalId;  }
            set { _ExternalId = value; }
        }

        public String ExternalSource
        {
            get { return _ExternalSource;  }
            set { _ExternalSource = value; }
        }

        public String ApplicationIndividualId
        {
            get { return _ApplicationIndividualId;  }
            set { _ApplicationIndividualId = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            // As with ModifyDateTime, only code in this assembly can assign it.
            internal set { _Version = value; }
        }
    }
}
