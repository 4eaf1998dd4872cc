/*
 * Request for message id 74 that sends a count-prefixed list of ProfileInfo records after the
 * Request header. This is the same list layout GetProfileInfoResponse uses for id 73. Each record
 * writes and reads itself inline, so the records follow the count directly.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class SetProfileInfoRequest : Request {
    	protected List<ProfileInfo> _ProfileInformation = new List<ProfileInfo>();
        public override int ThinBridgeMessageId
        {
            get
            {
                return 74;
            }
        }

        public List<ProfileInfo> ProfileInformation
        {
            get
            {
                return _ProfileInformation;
            }
            set
            {
                _ProfileInformation = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // The list has no set flag and is always written, an empty list as a zero count. Each
            // record checks its own ProfileKey before it is written.
            writer.Write(_ProfileInformation.Count);
            for(int i = 0; i < _ProfileInformation.Count; i++) {
                ProfileInfo val = _ProfileInformation[i];
                val.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal SetProfileInfoRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The count is always present. A zero or negative count gives an empty list; otherwise
            // each record reads its key and values in turn.
            int arraySize0 = reader.ReadInt32();
            List<ProfileInfo> profileInformation = new List<ProfileInfo>();
            for(int i = 0; i < arraySize0; i++) {
                ProfileInfo val;
                val = new ProfileInfo();
                val.ReadFrom(session, reader);
                profileInformation.Add(val);
            }
            ProfileInformation = profileInformation;

            return this;
        }
    }

} 
