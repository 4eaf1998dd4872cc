/*
 * Serializes the GetPasswordPolicy exchange. The request has no body beyond the base Request part.
 * The response returns the policy as one string, PolicyXml, after the base Response part.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class GetPasswordPolicyRequest : Request
    {

        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetPasswordPolicy; }
        }
        /// <summary>
        /// Returns false only when the base Request part reports false, since there are no body
        /// fields to write.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Nothing follows the base part, so the reader is left exactly where base.ReadFrom
        /// stopped.
        /// </summary>
        internal GetPasswordPolicyRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            return this;
        }
    }
    class GetPasswordPolicyResponse : Response
    {
        // fields
        protected string _PolicyXml;
        /// <summary>
        /// Raised by the PolicyXml setter and passed to AssertFieldSetBeforeWriting before the
        /// string is written.
        /// </summary>
        protected bool _InternalUseOnlyHasSetPolicyXml;
        // properties
        public string PolicyXml
        {
            get { return _PolicyXml; }
            set { _PolicyXml = value; _InternalUseOnlyHasSetPolicyXml = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetPasswordPolicy; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetPolicyXml, "PolicyXml");
            writer.Write(PolicyXml);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal GetPasswordPolicyResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // In error, PolicyXml is not read, so it stays null and its flag stays false.
            if (Error.IsInError) return this;
            PolicyXml = reader.ReadString();
            return this;
        }
    }
}
