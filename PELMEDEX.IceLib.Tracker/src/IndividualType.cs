/*
 * Holds one individual type record: numeric Id, Name, an AdminEditable number and a version. All
 * four are nullable, and Reset clears them.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class IndividualType
    {
        private Int64? _Id;
        private String _Name;
        /// <summary>
        /// A nullable 64-bit number rather than a bool, so read it as a number.
        /// </summary>
        private Int64? _AdminEditable;
        private Int64? _Version;

        public void Reset()
        {
            this._Id = null;
            this._Name = null;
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

        public Int64? AdminEditable
        {
            get { return _AdminEditable;  }
            set { _AdminEditable = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            internal set { _Version = value; }
        }
    }
}
