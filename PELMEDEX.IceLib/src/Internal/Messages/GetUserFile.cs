/*
 * Serializes the GetUserFile exchange. The request sends a remote file name and an Int32
 * DownloadBlockSize after the base Request part. The response sends ContinueFlag and ReadyFlag,
 * followed by an unsigned FileSize only when FileSize was assigned. The reader detects that
 * optional field by checking whether any bytes remain in the stream after the two flags.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class GetUserFileRequest : Request
    {
        // fields
        protected string _RemoteFileName;
        /// <summary>
        /// Raised by the setter and passed to AssertFieldSetBeforeWriting before RemoteFileName is
        /// written.
        /// </summary>
        protected bool _InternalUseOnlyHasSetRemoteFileName;
        protected int _DownloadBlockSize;
        protected bool _InternalUseOnlyHasSetDownloadBlockSize;
        // properties
        public string RemoteFileName
        {
            get { return _RemoteFileName; }
            set { _RemoteFileName = value; _InternalUseOnlyHasSetRemoteFileName = true; }
        }
        public int DownloadBlockSize
        {
            get { return _DownloadBlockSize; }
            set { _DownloadBlockSize = value; _InternalUseOnlyHasSetDownloadBlockSize = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetUserFile; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
            writer.Write(RemoteFileName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDownloadBlockSize, "DownloadBlockSize");
            writer.Write(DownloadBlockSize);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Reads the file name and then the Int32 block size, matching SendTo.
        /// </summary>
        internal GetUserFileRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            RemoteFileName = reader.ReadString();
            DownloadBlockSize = reader.ReadInt32();
            return this;
        }
    }
    class GetUserFileResponse : Response
    {
        // fields
        protected bool _ContinueFlag;
        protected bool _InternalUseOnlyHasSetContinueFlag;
        protected bool _ReadyFlag;
        protected bool _InternalUseOnlyHasSetReadyFlag;
        /// <summary>
        /// FileSize is optional on the wire, unlike the two flags. When it is absent, it stays 0
        /// and this flag stays false.
        /// </summary>
        protected uint _FileSize;
        protected bool _InternalUseOnlyHasSetFileSize;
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
        public uint FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; _InternalUseOnlyHasSetFileSize = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetUserFile; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetContinueFlag, "ContinueFlag");
            writer.Write(ContinueFlag);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetReadyFlag, "ReadyFlag");
            writer.Write(ReadyFlag);
            //resumable
            var resumable = true;
            // Write optional field FileSize
            if (_InternalUseOnlyHasSetFileSize)
            {
                // resumable is still true at this point, and that value is what gets passed to
                // AssertIsAllowedToSendOptionalField.
                AssertIsAllowedToSendOptionalField(resumable, "FileSize");
                writer.Write(FileSize);
            }
            else
            {
                // When FileSize was never assigned, nothing more is written and the message ends
                // after ReadyFlag.
                resumable = false;
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal GetUserFileResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // In error, none of the three body fields are read.
            if (Error.IsInError) return this;
            ContinueFlag = reader.ReadBoolean();
            // An optional FileSize follows ReadyFlag, and any bytes left in the base stream mean
            // it was sent. For example, when Position equals Length the read is skipped and
            // FileSize stays 0; otherwise the next UInt32 is taken as FileSize. This test depends
            // on the response being the last thing in the stream.
            ReadyFlag = reader.ReadBoolean();
            //server check
            if (reader.BaseStream.Position != reader.BaseStream.Length)
                FileSize = reader.ReadUInt32();
            return this;
        }
    }
}
