/*
 * Serializes the SendCustomNotification request and its bodiless response. After the base Request
 * part, the request writes ExpectingResponse, MessageType, ObjectType, ObjectId and EventId in
 * that order, and ReadFromAfterRequest reads them back in the same order. ObjectType is the only
 * field with a preset value and no has-set flag.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class SendCustomNotificationRequest : Request
    {
        /// <summary>
        /// The initial ObjectType, which is what gets sent when a caller never assigns one.
        /// </summary>
        private const string DefaultValueForObjectType = "Custom";

        // fields
        protected bool _ExpectingResponse;
        /// <summary>
        /// Every field except ObjectType raises its has-set flag in its setter, including when
        /// ReadFromAfterRequest assigns it.
        /// </summary>
        protected bool _InternalUseOnlyHasSetExpectingResponse;
        protected int _MessageType;
        protected bool _InternalUseOnlyHasSetMessageType;
        /// <summary>
        /// ObjectType has no has-set flag, so SendTo writes it without an
        /// AssertFieldSetBeforeWriting call.
        /// </summary>
        protected string _ObjectType = DefaultValueForObjectType;
        protected string _ObjectId;
        protected bool _InternalUseOnlyHasSetObjectId;
        protected string _EventId;
        protected bool _InternalUseOnlyHasSetEventId;
        // properties
        public bool ExpectingResponse
        {
            get { return _ExpectingResponse; }
            set { _ExpectingResponse = value; _InternalUseOnlyHasSetExpectingResponse = true; }
        }
        public int MessageType
        {
            get { return _MessageType; }
            set { _MessageType = value; _InternalUseOnlyHasSetMessageType = true; }
        }
        public string ObjectType
        {
            get { return _ObjectType; }
            set { _ObjectType = value; }
        }
        public string ObjectId
        {
            get { return _ObjectId; }
            set { _ObjectId = value; _InternalUseOnlyHasSetObjectId = true; }
        }
        public string EventId
        {
            get { return _EventId; }
            set { _EventId = value; _InternalUseOnlyHasSetEventId = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.SendCustomNotification; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // A false result from the base part stops the write, and that false is returned to the
            // caller.
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExpectingResponse, "ExpectingResponse");
            writer.Write(ExpectingResponse);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageType, "MessageType");
            writer.Write(MessageType);
            // Written unconditionally between MessageType and ObjectId, using the preset value
            // unless it was replaced.
            writer.Write(ObjectType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectId, "ObjectId");
            writer.Write(ObjectId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventId, "EventId");
            writer.Write(EventId);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// The wire order is a Boolean, an Int32 and then three strings. The string read for
        /// ObjectType overwrites the preset value.
        /// </summary>
        internal SendCustomNotificationRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            ExpectingResponse = reader.ReadBoolean();
            MessageType = reader.ReadInt32();
            ObjectType = reader.ReadString();
            ObjectId = reader.ReadString();
            EventId = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// The response carries nothing beyond the base Response part and shares the request's
    /// ThinBridgeMessageId.
    /// </summary>
    class SendCustomNotificationResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.SendCustomNotification; }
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
        internal SendCustomNotificationResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Error and success leave the same state here, because there are no fields to read.
            if (Error.IsInError) return this;
            return this;
        }
    }
}
