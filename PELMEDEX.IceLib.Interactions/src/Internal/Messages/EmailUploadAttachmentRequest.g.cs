using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailUploadAttachmentRequest : InteractionRequest
    {
        protected string _AttachmentName;
        protected bool _InternalUseOnlyHasSetAttachmentName;
        protected string _RemoteFileName;
        protected bool _InternalUseOnlyHasSetRemoteFileName;
        protected string _ContentId;
        protected bool _InternalUseOnlyHasSetContentId;

        public string AttachmentName
        {
            get
            {
                return _AttachmentName;
            }

            set
            {
                _AttachmentName = value;
                _InternalUseOnlyHasSetAttachmentName = true;
            }
        }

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

        public string ContentId
        {
            get
            {
                return _ContentId;
            }

            set
            {
                _ContentId = value;
                _InternalUseOnlyHasSetContentId = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailUploadAttachment;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAttachmentName, "AttachmentName");
            writer.Write(AttachmentName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
            writer.Write(RemoteFileName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetContentId, "ContentId");
            writer.Write(ContentId);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailUploadAttachmentRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            AttachmentName = reader.ReadString();
            RemoteFileName = reader.ReadString();
            ContentId = reader.ReadString();
            return this;
        }
    }
}
