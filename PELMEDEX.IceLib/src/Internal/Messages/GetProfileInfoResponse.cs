/*
 * Reply for message id 73 that returns a count-prefixed list of ProfileInfo records, each holding
 * a key and its values. Each record writes and reads itself inline with no header of its own. The
 * records therefore follow one another directly after the count, and each must consume exactly
 * what it wrote.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class GetProfileInfoResponse : Response {
    	protected List<ProfileInfo> _ProfileInformation = new List<ProfileInfo>();
        public override int ThinBridgeMessageId
        {
            get
            {
                return 73;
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
            // Each record's SendTo checks that its ProfileKey was set, so every record needs its
            // key assigned before this reply is written.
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
                        return ReadFromAfterResponse(session, reader);
    }

        internal GetProfileInfoResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // An error reply carries no list, so ProfileInformation stays the empty list it was
            // constructed with.
            if (Error.IsInError)
            {
                return this;
            }

            int arraySize0 = reader.ReadInt32();
            List<ProfileInfo> profileInformation = new List<ProfileInfo>();
            for(int i = 0; i < arraySize0; i++) {
                ProfileInfo val;
                val = new ProfileInfo();
                // Each new ProfileInfo reads its key, value count and values before the next
                // record begins.
                val.ReadFrom(session, reader);
                profileInformation.Add(val);
            }
            ProfileInformation = profileInformation;

            return this;
        }
    }

} 
