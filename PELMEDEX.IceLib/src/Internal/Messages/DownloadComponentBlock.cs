/*
 * Serializes the DownloadComponentBlock request and its response. The request sends ContinueFlag
 * and then ReadyFlag after the base Request part, and the response sends one unsigned Size after
 * the base Response part. Each SendTo stops early when its base part returns false. Each reader
 * consumes fields in the order its writer emits them.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class DownloadComponentBlockRequest : Request
    {
        // fields
        protected bool _ContinueFlag;
        /// <summary>
        /// SendTo passes this flag to AssertFieldSetBeforeWriting before writing ContinueFlag.
        /// Assigning the property raises the flag, even when the value assigned is false.
        /// </summary>
        protected bool _InternalUseOnlyHasSetContinueFlag;
        protected bool _ReadyFlag;
        protected bool _InternalUseOnlyHasSetReadyFlag;
        // properties
        public bool ContinueFlag
        {
            get { return _ContinueFlag; }
            set { _ContinueFlag = value; _InternalUseOnlyHasSetContinueFlag = true; }
        }
        public bool ReadyFlag
        {
            get { return _ReadyFlag; }
            set { _ReadyFlag = value; _InternalUseOnlyHasSetReadyFlag = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.DownloadComponentBlock; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetContinueFlag, "ContinueFlag");
            writer.Write(ContinueFlag);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetReadyFlag, "ReadyFlag");
            writer.Write(ReadyFlag);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Reads two booleans in the order SendTo wrote them.
        /// </summary>
        internal DownloadComponentBlockRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            ContinueFlag = reader.ReadBoolean();
            ReadyFlag = reader.ReadBoolean();
            return this;
        }
    }
    class DownloadComponentBlockResponse : Response
    {
        // fields
        protected uint _Size;
        /// <summary>
        /// Raised by the Size setter, which ReadFromAfterResponse calls only when the response is
        /// not in error.
        /// </summary>
        protected bool _InternalUseOnlyHasSetSize;
        // properties
        public uint Size
        {
            get { return _Size; }
            set { _Size = value; _InternalUseOnlyHasSetSize = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.DownloadComponentBlock; }
        }
        /// <summary>
        /// Size is written as an unsigned 32-bit value after the base Response part, and ReadUInt32
        /// reads it back to match.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSize, "Size");
            writer.Write(Size);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal DownloadComponentBlockResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // An error response skips the Size read, so Size stays 0 and its has-set flag stays
            // false.
            if (Error.IsInError) return this;
            Size = reader.ReadUInt32();
            return this;
        }
    }
}
