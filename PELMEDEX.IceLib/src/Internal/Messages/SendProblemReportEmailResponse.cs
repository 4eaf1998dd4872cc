/*
 * Reply for message id 823 with no fields of its own: both directions handle only the Response
 * header, and the outcome is whatever that header carries.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    internal class SendProblemReportEmailResponse : Response {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 823;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterResponse(session, reader);
    }

        internal SendProblemReportEmailResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // No payload follows the header, so the error path and the success path both return
            // the message as read.
            if (Error.IsInError)
            {
                return this;
            }

            return this;
        }
    }

} 
