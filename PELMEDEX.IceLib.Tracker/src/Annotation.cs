/*
 * Carries one annotation: its numeric Id, the string ids of the interaction and individual it
 * refers to, a nullable privacy flag, its text and a version. Every field is null until set, and
 * Reset clears all six.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class Annotation
    {
        private Int64? _Id;
        private String _InteractionId;
        private String _IndividualId;
        /// <summary>
        /// Three-state flag: null means it was never set, so code reading it must handle null
        /// rather than treat it as false.
        /// </summary>
        private Boolean? _IsPrivate;
        private String _Text;
        private Int64? _Version;

        public void Reset()
        {
            this._Id = null;
            this._InteractionId = null;
            this._IndividualId = null;
            this._IsPrivate = null;
            this._Text = null;
            this._Version = null;
        }

        public Int64? Id
        {
            get { return _Id;  }
            set { _Id = value; }
        }

        public String InteractionId
        {
            get { return _InteractionId;  }
            set { _InteractionId = value; }
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }

        public Boolean? IsPrivate
        {
            get { return _IsPrivate;  }
            set { _IsPrivate = value; }
        }

        public String Text
        {
            get { return _Text;  }
            set { _Text = value; }
        }

        public Int64? Version
        {
            get { return _Version;  }
            // Unlike Individual, AddressType and the other entity types here, whose Version setter
            // is internal, this setter is public, so any caller can overwrite the version.
            set { _Version = value; }
        }
    }
}
