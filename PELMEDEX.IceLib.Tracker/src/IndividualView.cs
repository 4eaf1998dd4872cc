/*
 * Flat row describing an individual for listing. It holds the string Id and names, one interaction
 * address given by instance id, type id and value, plus a type name and organization and location
 * names as text rather than ids. Unlike Individual it has no Version, and every setter is public.
 * Reset nulls all nine fields.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class IndividualView
    {
        /// <summary>
        /// A string, like Individual.IndividualId, not one of the Int64? ids used by the lookup
        /// types.
        /// </summary>
        private String _Id;
        private String _LastName;
        private String _FirstName;
        /// <summary>
        /// This field and the next two describe a single interaction address, so a view carries at
        /// most one, whereas IndividualDetails holds a list.
        /// </summary>
        private Int64? _InteractionAddressInstanceId;
        private Int64? _InteractionAddressTypeId;
        private String _InteractionAddressValue;
        /// <summary>
        /// Type is text, whereas Individual stores a numeric IndividualTypeId.
        /// </summary>
        private String _Type;
        private String _OrganizationName;
        private String _LocationName;

        public void Reset()
        {
            this._Id = null;
            this._LastName = null;
            this._FirstName = null;
            this._InteractionAddressInstanceId = null;
            this._InteractionAddressTypeId = null;
            this._InteractionAddressValue = null;
            this._Type = null;
            this._OrganizationName = null;
            this._LocationName = null;
        }

        public String Id
        {
            get { return _Id;  }
            set { _Id = value; }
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

        public Int64? InteractionAddressInstanceId
        {
            get { return _InteractionAddressInstanceId;  }
            set { _InteractionAddressInstanceId = value; }
        }

        public Int64? InteractionAddressTypeId
        {
            get { return _InteractionAddressTypeId;  }
            set { _InteractionAddressTypeId = value; }
        }

        public String InteractionAddressValue
        {
            get { return _InteractionAddressValue;  }
            set { _InteractionAddressValue = value; }
        }

        public String Type
        {
            get { return _Type;  }
            set { _Type = value; }
        }

        public String OrganizationName
        {
            get { return _OrganizationName;  }
            set { _OrganizationName = value; }
        }

        public String LocationName
        {
            get { return _LocationName;  }
            set { _LocationName = value; }
        }
    }
}
