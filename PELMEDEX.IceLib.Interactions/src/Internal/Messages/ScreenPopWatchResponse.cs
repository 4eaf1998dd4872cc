/*
 * Holds the reply to a screen pop watch request; it has no payload of its own beyond the base
 * Response part.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class ScreenPopWatchResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get
            {
                // Uses the same id as ScreenPopWatchRequest, so the request and its reply share
                // one ThinBridge message id.
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ScreenPopWatch;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal ScreenPopWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // No fields follow the base part, so this instance is returned unchanged whether or
            // not Error is set.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
