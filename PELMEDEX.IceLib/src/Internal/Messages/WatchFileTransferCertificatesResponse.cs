/*
 * Reply for message id 81 returning a count-prefixed list of certificate strings after the
 * Response header. This is the same list layout NewFileTransferCertListEvent sends after its
 * schema number.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class WatchFileTransferCertificatesResponse : Response {
    	/// <summary>
    	/// Starts empty and has no set flag, so a reply built without certificates still writes a
    	/// zero count.
    	/// </summary>
    	protected List<string> _Certificates = new List<string>();
        public List<string> Certificates
        {
            get
            {
                return _Certificates;
            }
            set
            {
                _Certificates = value;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return 81;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            writer.Write(_Certificates.Count);
            for(int i = 0; i < _Certificates.Count; i++) {
                string val = _Certificates[i];
                writer.Write(val);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterResponse(session, reader);
    }

        internal WatchFileTransferCertificatesResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // An error reply carries no list, so Certificates stays the empty list it was
            // constructed with.
            if (Error.IsInError)
            {
                return this;
            }

            int arraySize0 = reader.ReadInt32();
            List<string> certificates = new List<string>();
            for(int i = 0; i < arraySize0; i++) {
                string val;
                val = reader.ReadString();
                certificates.Add(val);
            }
            // A fresh list replaces the old reference. A zero or negative count leaves it empty.
            Certificates = certificates;

            return this;
        }
    }

} 
