/*
 * Request for message id 823 that sends three required strings after the Request header: a
 * summary, a description and a file path. SendTo checks each string's set flag just before writing
 * it. ReadFromAfterRequest reads them back in the same order with no optional tail, so all three
 * must always be on the wire.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    internal class SendProblemReportEmailRequest : Request {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 823;
            }
        }

        protected string _Summary;
        public string Summary
        {
            get
            {
                return _Summary;
            }
            set
            {
                _Summary = value;
                _InternalUseOnlyHasSetSummary = true;
            }
        }
        protected bool _InternalUseOnlyHasSetSummary;

        protected string _Description;
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                _InternalUseOnlyHasSetDescription = true;
            }
        }
        protected bool _InternalUseOnlyHasSetDescription;

        protected string _FilePath;
        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                _FilePath = value;
                _InternalUseOnlyHasSetFilePath = true;
            }
        }
        protected bool _InternalUseOnlyHasSetFilePath;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // Each string must be assigned through its setter, even to an empty value, because the
            // check looks only at the set flag and not at the content.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSummary, "Summary");
            writer.Write(Summary);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDescription, "Description");
            writer.Write(Description);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFilePath, "FilePath");
            writer.Write(FilePath);
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal SendProblemReportEmailRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Reading goes through the setters, which raise all three set flags, so a received
            // request can be written again without assigning anything.
            Summary = reader.ReadString();
            Description = reader.ReadString();
            FilePath = reader.ReadString();
            return this;
        }
    }

} 
