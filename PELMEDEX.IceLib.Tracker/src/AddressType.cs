/*
 * Holds one address type record as a mutable set of nullable values, where null means unset.
 * Callers fill it through the setters and can clear it with Reset so the instance can be reused.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class AddressType
    {
        private Int64? _Id;
        private String _Name;
        private Int64? _InsertionOrder;
        private Int64? _AdminEditable;
        private Int64? _Version;

        /// <summary>
        /// Sets all five fields to null, Version included, so a refilled instance keeps nothing
        /// from its earlier contents.
        /// </summary>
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
            // Only code in this assembly can assign Version; outside callers can read it but not
            // change it.
            internal set { _Version = value; }
        }
    }
}
