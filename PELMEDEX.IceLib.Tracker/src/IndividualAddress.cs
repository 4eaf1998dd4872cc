/*
 * Stores one postal address of an individual. It is linked by the IndividualId string and
 * classified by the numeric AddressTypeId, and street, city, state, zip and country are free
 * strings with no format checks. IndividualDetails exposes a read-only list of these. Every field
 * starts null and returns to null on Reset.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class IndividualAddress
    {
        /// <summary>
        /// Identity of this address entry, separate from the IndividualId of the person it belongs
        /// to.
        /// </summary>
        private Int64? _AddressInstanceId;
        private Int64? _AddressTypeId;
        private String _IndividualId;
        private String _StreetAddress;
        private String _City;
        private String _State;
        private String _Zip;
        private String _Country;
        /// <summary>
        /// Nullable, so an address can be neither default nor non-default. Nothing here stops
        /// several addresses of one individual from all being true.
        /// </summary>
        private Boolean? _IsDefault;
        /// <summary>
        /// Has a public setter while Version's setter is internal, so outside code can change the
        /// insert date but not the version.
        /// </summary>
        private DateTime? _SystemInsertDate;
        private Int64? _Version;

        /// <summary>
        /// Clears all eleven fields, so a reused instance cannot keep an old AddressInstanceId and
        /// be mistaken for the earlier address.
        /// </summary>
        public void Reset()
        {
            this._AddressInstanceId = null;
            this._AddressTypeId = null;
            this._IndividualId = null;
            this._StreetAddress = null;
            this._City = null;
            this._State = null;
            this._Zip = null;
            this._Country = null;
            this._IsDefault = null;
            this._SystemInsertDate = null;
            this._Version = null;
        }

        public Int64? AddressInstanceId
        {
            get { return _AddressInstanceId;  }
            set { _AddressInstanceId = value; }
        }

        public Int64? AddressTypeId
        {
            get { return _AddressTypeId;  }
            set { _AddressTypeId = value; }
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }

        public String StreetAddress
        {
            get { return _StreetAddress;  }
            set { _StreetAddress = value; }
        }

        public String City
        {
            get { return _City;  }
            set { _City = value; }
        }

        public String State
        {
            get { return _State;  }
            set { _State = value; }
        }

        public String Zip
        {
            get { return _Zip;  }
            set { _Zip = value; }
        }

        public String Country
        {
            get { return _Country;  }
            set { _Country = value; }
        }

        public Boolean? IsDefault
        {
            get { return _IsDefault;  }
            set { _IsDefault = value; }
        }

        public DateTime? SystemInsertDate
        {
            get { return _SystemInsertDate;  }
            set { _SystemInsertDate = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            internal set { _Version = value; }
        }
    }
}
