using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailDownloadAttachedMessageRequest : InteractionRequest
    {
        protected string _Cookie;
        protected bool _InternalUseOnlyHasSetCookie;
        protected string _Subject;
        protected bool _InternalUseOnlyHasSetSubject;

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

        public string Subject
        {
            get
            {
                return _Subject;
            }

            set
            {
                _Subject = value;
                _InternalUseOnlyHasSetSubject = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachedMessage;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCookie, "Cookie");
            writer.Write(Cookie);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSubject, "Subject");
            writer.Write(Subject);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailDownloadAttachedMessageRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            Cookie = reader.ReadString();
            Subject = reader.ReadString();
            return this;
        }
    }
}
