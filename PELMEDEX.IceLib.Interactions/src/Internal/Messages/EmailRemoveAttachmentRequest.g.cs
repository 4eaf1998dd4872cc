using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailRemoveAttachmentRequest : InteractionRequest
    {
        protected string _AttachmentName;
        protected bool _InternalUseOnlyHasSetAttachmentName;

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

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailRemoveAttachment;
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
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailRemoveAttachmentRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            AttachmentName = reader.ReadString();
            return this;
        }
    }
}
