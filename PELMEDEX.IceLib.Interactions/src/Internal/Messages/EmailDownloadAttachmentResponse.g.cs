using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailDownloadAttachmentResponse : Response
    {
        protected string _RemoteFileName;
        protected bool _InternalUseOnlyHasSetRemoteFileName;

        public string RemoteFileName
        {
            get
            {
                return _RemoteFileName;
            }

            set
            {
                _RemoteFileName = value;
                _InternalUseOnlyHasSetRemoteFileName = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachment;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
            writer.Write(RemoteFileName);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal EmailDownloadAttachmentResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if (base.Error.IsInError == true)
            {
                return this;
            }

            RemoteFileName = reader.ReadString();
            return this;
        }
    }
}
