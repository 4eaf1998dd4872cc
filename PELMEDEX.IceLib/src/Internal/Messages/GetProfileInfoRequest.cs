/*
 * Request for message id 73 that sends a list of profile path strings after the Request header, as
 * an Int32 count followed by each path. ReadFromAfterRequest reads the same layout back.
 * GetProfileInfoResponse is the reply that uses the same id.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class GetProfileInfoRequest : Request {
    	protected List<string> _ProfilePaths = new List<string>();
        public override int ThinBridgeMessageId
        {
            get
            {
                return 73;
            }
        }

        /// <summary>
        /// No set flag backs this list: it is always written, and an empty list goes out as a zero
        /// count. It must not be null, because SendTo reads its Count.
        /// </summary>
        public List<string> ProfilePaths
        {
            get
            {
                return _ProfilePaths;
            }
            set
            {
                _ProfilePaths = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            writer.Write(_ProfilePaths.Count);
            for(int i = 0; i < _ProfilePaths.Count; i++) {
                string val = _ProfilePaths[i];
                writer.Write(val);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal GetProfileInfoRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The count is always present, unlike an optional field. A zero or negative count
            // yields an empty list.
            int arraySize0 = reader.ReadInt32();
            List<string> profilePaths = new List<string>();
            for(int i = 0; i < arraySize0; i++) {
                string val;
                val = reader.ReadString();
                profilePaths.Add(val);
            }
            // Assigned as a fresh list, so earlier references to ProfilePaths keep their old
            // contents.
            ProfilePaths = profilePaths;

            return this;
        }
    }

} 
