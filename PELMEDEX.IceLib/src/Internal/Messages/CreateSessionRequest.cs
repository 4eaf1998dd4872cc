/*
 * Request with ThinBridge message id 1 that adds no fields of its own. Its wire form is exactly
 * the Request part followed by the ParameterizedRequest part, and both directions defer entirely
 * to the base class.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class CreateSessionRequest : ParameterizedRequest {
        public override int ThinBridgeMessageId { get { return 1; } }
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) {
                return false;
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            // The base call reads both inherited parts. Its return value is this same instance, so
            // it is dropped.
            base.ReadFrom(session, reader);
            return ReadFromAfterParameterizedRequest(session, reader);
        }
        /// <summary>For internal use only.</summary>
        internal CreateSessionRequest ReadFromAfterParameterizedRequest(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            return this;
        }
    }

}
