/*
 * Defines the wire message pair for the ChangePassword exchange, and both halves report the same
 * InteractiveEmployeeRequests value as their ThinBridgeMessageId. The request writes the old
 * password, the new password and the force flag after the base Request part, and reading takes
 * them back in that same order. The response has no body of its own, so only the base Response
 * part is exchanged.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class ChangePasswordRequest : Request
    {
        /// <summary>
        /// An unassigned ForceNewPassword goes out as false. Unlike the two passwords, it has no
        /// has-set flag and is always written.
        /// </summary>
        private const bool DefaultValueForForceNewPassword = false;
        // fields
        protected string _OldPassword;
        /// <summary>
        /// Raised by the OldPassword setter, including when ReadFromAfterRequest assigns it. SendTo
        /// passes it to AssertFieldSetBeforeWriting before the password is written.
        /// </summary>
        protected bool _InternalUseOnlyHasSetOldPassword;
        protected string _NewPassword;
        protected bool _InternalUseOnlyHasSetNewPassword;
        protected bool _ForceNewPassword = DefaultValueForForceNewPassword;
        // properties
        public string OldPassword
        {
            get { return _OldPassword; }
            set { _OldPassword = value; _InternalUseOnlyHasSetOldPassword = true; }
        }
        public string NewPassword
        {
            get { return _NewPassword; }
            set { _NewPassword = value; _InternalUseOnlyHasSetNewPassword = true; }
        }
        public bool ForceNewPassword
        {
            get { return _ForceNewPassword; }
            set { _ForceNewPassword = value; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.ChangePassword; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // If the base header write returns false, this method stops here and writes none of
            // the body fields.
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetOldPassword, "OldPassword");
            writer.Write(OldPassword);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNewPassword, "NewPassword");
            writer.Write(NewPassword);
            writer.Write(ForceNewPassword);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal ChangePasswordRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // These reads must mirror the write order in SendTo: a string, a string, then a
            // boolean.
            OldPassword = reader.ReadString();
            NewPassword = reader.ReadString();
            ForceNewPassword = reader.ReadBoolean();
            return this;
        }
    }
    class ChangePasswordResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.ChangePassword; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal ChangePasswordResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // A response in error has no body to read, and this response has no body fields in
            // either case.
            if (Error.IsInError) return this;
            return this;
        }
    }
}
