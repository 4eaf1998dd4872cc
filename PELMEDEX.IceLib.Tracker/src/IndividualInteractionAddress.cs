/*
 * Holds one interaction address of an individual: a Value string classified by an
 * InteractionAddressTypeId and an InteractionAddressSubtypeId, with a default flag, an insert date
 * and a version. IndividualDetails exposes a read-only list of these. All fields are nullable, and
 * Reset clears all eight.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class IndividualInteractionAddress
    {
        private Int64? _InteractionAddressInstanceId;
        private String _IndividualId;
        /// <summary>
        /// Both type ids are plain numbers; nothing here checks them against InteractionAddressType
        /// or InteractionAddressSubtype records, or against each other.
        /// </summary>
        private Int64? _InteractionAddressTypeId;
        private Int64? _InteractionAddressSubtypeId;
        /// <summary>
        /// Free text whose meaning depends on the type ids; no format is enforced.
        /// </summary>
        private String _Value;
        /// <summary>
        /// Nullable like the other fields, so null must be handled separately from false.
        /// </summary>
        private Boolean? _IsDefault;
        private DateTime? _SystemInsertDate;
        private Int64? _Version;

        public void Reset()
        {
            this._InteractionAddressInstanceId = null;
            this._IndividualId = null;
            this._InteractionAddressTypeId = null;
            this._InteractionAddressSubtypeId = null;
            this._Value = null;
            this._IsDefault = null;
            this._SystemInsertDate = null;
            this._Version = null;
        }

        public Int64? InteractionAddressInstanceId
        {
            get { return _InteractionAddressInstanceId;  }
            set { _InteractionAddressInstanceId = value; }
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }

        public Int64? InteractionAddressTypeId
        {
            get { return _InteractionAddressTypeId;  }
            set { _InteractionAddressTypeId = value; }
        }

        public Int64? InteractionAddressSubtypeId
        {
            get { return _InteractionAddressSubtypeId;  }
            set { _InteractionAddressSubtypeId = value; }
        }

        public String Value
        {
            get { return _Value;  }
            set { _Value = value; }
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
            // Version is the only member here whose setter is internal.
            internal set { _Version = value; }
        }
    }
}
