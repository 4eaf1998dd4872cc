/*
 * Holds the reply to a queue alerting request; it carries no payload of its own beyond what the
 * base Response part writes and reads.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class QueueSetAlertingResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get
            {
                // Uses the same id as QueueSetAlertingRequest, so request and reply share one
                // ThinBridge message id.
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueSetAlerting;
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

        internal QueueSetAlertingResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Nothing follows the base part, so the same instance comes back whether or not Error
            // reports a failure.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
