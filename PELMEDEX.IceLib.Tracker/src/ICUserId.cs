/*
 * Pairs a user id string with the string id of an individual. Both start null, and Reset returns
 * them to null.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    public class ICUserId
    {
        private String _UserId;
        private String _IndividualId;

        public void Reset()
        {
            this._UserId = null;
            this._IndividualId = null;
        }

        public String UserId
        {
            get { return _UserId;  }
            set { _UserId = value; }
        }

        public String IndividualId
        {
            get { return _IndividualId;  }
            set { _IndividualId = value; }
        }
    }
}
