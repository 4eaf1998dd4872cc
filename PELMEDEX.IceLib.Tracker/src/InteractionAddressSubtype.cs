/*
 * Holds one interaction address subtype record: Id, Name, InsertionOrder, AdminEditable and
 * Version. All five are nullable, and Reset clears them.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class InteractionAddressSubtype
    {
        private Int64? _Id;
        private String _Name;
        /// <summary>
        /// Nullable number with no range check; this class does no sorting by it.
        /// </summary>
        private Int64? _InsertionOrder;
        private Int64? _AdminEditable;
        private Int64? _Version;

        public void Reset()
        {
            this._Id = null;
            this._Name = null;
            this._InsertionOrder = null;
            this._AdminEditable = null;
            this._Version = null;
        }

        public Int64? Id
        {
            get { return _Id;  }
            set { _Id = value; }
        }

        public String Name
        {
            get { return _Name;  }
            set { _Name = value; }
        }

        public Int64? InsertionOrder
        {
            get { return _InsertionOrder;  }
            set { _InsertionOrder = value; }
        }

        public Int64? AdminEditable
        {
            get { return _AdminEditable;  }
            set { _AdminEditable = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            // Only code in this assembly can assign Version.
            internal set { _Version = value; }
        }
    }
}
