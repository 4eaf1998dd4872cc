/*
 * Request for message id 81 carrying one required boolean after the Request header. SendTo writes
 * it and ReadFromAfterRequest reads it back.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    internal class WatchFileTransferCertificatesRequest : Request {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 81;
            }
        }

        protected bool _StartWatch;
        public bool StartWatch
        {
            get
            {
                return _StartWatch;
            }
            set
            {
                _StartWatch = value;
                _InternalUseOnlyHasSetStartWatch = true;
            }
        }
        protected bool _InternalUseOnlyHasSetStartWatch;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // StartWatch must be assigned even when false is meant, because only the setter raises
            // the flag this check looks at.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
            writer.Write(StartWatch);
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal WatchFileTransferCertificatesRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Reading through the setter raises the flag, so a received request can be sent again
            // as it is.
            StartWatch = reader.ReadBoolean();
            return this;
        }
    }

} 
