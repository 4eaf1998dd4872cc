using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailDownloadAttachmentRequest : InteractionRequest
    {
        protected string _AttachmentName;
        protected bool _InternalUseOnlyHasSetAttachmentName;
        protected string _Cookie;
        protected bool _InternalUseOnlyHasSetCookie;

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

        public string Cookie
        {
            get
            {
                return _Cookie;
            }

            set
            {
                _Cookie = value;
                _InternalUseOnlyHasSetCookie = true;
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

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAttachmentName, "AttachmentName");
            writer.Write(AttachmentName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCookie, "Cookie");
            writer.Write(Cookie);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailDownloadAttachmentRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            AttachmentName = reader.ReadString();
            Cookie = reader.ReadString();
            return this;
        }
    }
}
