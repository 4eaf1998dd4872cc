/*
 * Reply for message id 805 with two required strings followed by three optional trailing fields: a
 * timestamp, a hash length and the hash bytes. Optional fields may only be dropped from the end,
 * because the reader decides whether each is present only by whether bytes remain. The hash bytes
 * carry no prefix of their own. Their size comes from MD5HashLength, and they are copied directly
 * out of the reader's MemoryStream buffer.
 */
using System;
using System.IO;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class PrepareFileTransferURLResponse : Response {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 805;
            }
        }

        protected string _ServerUrl;
        public string ServerUrl
        {
            get
            {
                return _ServerUrl;
            }
            set
            {
                _ServerUrl = value;
                _InternalUseOnlyHasSetServerUrl = true;
            }
        }
        protected bool _InternalUseOnlyHasSetServerUrl;

        protected string _ServerFileName;
        public string ServerFileName
        {
            get
            {
                return _ServerFileName;
            }
            set
            {
                _ServerFileName = value;
                _InternalUseOnlyHasSetServerFileName = true;
            }
        }
        protected bool _InternalUseOnlyHasSetServerFileName;

        protected System.DateTime _ETag;
        public System.DateTime ETag
        {
            get
            {
                return _ETag;
            }
            set
            {
                _ETag = value;
                _InternalUseOnlyHasSetETag = true;
            }
        }
        protected bool _InternalUseOnlyHasSetETag;

        protected int _MD5HashLength;
        public int MD5HashLength
        {
            get
            {
                return _MD5HashLength;
            }
            set
            {
                _MD5HashLength = value;
                _InternalUseOnlyHasSetMD5HashLength = true;
            }
        }
        protected bool _InternalUseOnlyHasSetMD5HashLength;

        protected byte[] _FileMD5Hash;
        public byte[] FileMD5Hash
        {
            get
            {
                return _FileMD5Hash;
            }
            set
            {
                _FileMD5Hash = value;
                _InternalUseOnlyHasSetFileMD5Hash = true;
            }
        }
        protected bool _InternalUseOnlyHasSetFileMD5Hash;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerUrl, "ServerUrl");
            writer.Write(ServerUrl);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerFileName, "ServerFileName");
            writer.Write(ServerFileName);
            // The flag becomes false at the first unset optional field and is passed to each later
            // one, so a set field after an unset one goes through
            // AssertIsAllowedToSendOptionalField with false. Example: ETag unset but MD5HashLength
            // set would put the length where the reader expects the timestamp.
            bool thereArePreviousOptionalFieldsSet = true;
            if(_InternalUseOnlyHasSetETag) {
                AssertIsAllowedToSendOptionalField(thereArePreviousOptionalFieldsSet, "ETag");
                StreamDateTime.Write(session, writer, ETag, false);
            } else
                thereArePreviousOptionalFieldsSet = false;
            if(_InternalUseOnlyHasSetMD5HashLength) {
                AssertIsAllowedToSendOptionalField(thereArePreviousOptionalFieldsSet, "MD5HashLength");
                writer.Write(MD5HashLength);
            } else
                thereArePreviousOptionalFieldsSet = false;
            if(_InternalUseOnlyHasSetFileMD5Hash) {
                AssertIsAllowedToSendOptionalField(thereArePreviousOptionalFieldsSet, "FileMD5Hash");
                // The length is passed separately, so MD5HashLength must match the hash. The
                // reader takes the hash size from that field alone.
                writer.PutData(FileMD5Hash, MD5HashLength);
            } else
                thereArePreviousOptionalFieldsSet = false;
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterResponse(session, reader);
    }

        internal PrepareFileTransferURLResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }

            ServerUrl = reader.ReadString();
            ServerFileName = reader.ReadString();
            // Each optional field is read only while bytes remain, in the same order the fields
            // were written.
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                ETag = StreamDateTime.Read(session, reader, false);
            }
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                MD5HashLength = reader.ReadInt32();
            }
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                // The cast expects the reader to sit on a MemoryStream. GetBuffer exposes its
                // backing array, so the hash is copied from the current position without a read
                // call.
                byte[] readerBuf = (reader.BaseStream as MemoryStream).GetBuffer();
                long nOfs = reader.BaseStream.Position;
                // The bounds check uses Length, not the buffer size, because GetBuffer can return
                // an array longer than the data. Example: with Length 100 and Position 84, a
                // length of 16 copies bytes 84 to 99, while 17 or -1 throws EndOfStreamException.
                if(MD5HashLength < 0 || MD5HashLength > reader.BaseStream.Length - nOfs) {
                    throw new EndOfStreamException();
                }
                FileMD5Hash = new byte[MD5HashLength];
                // The copy does not move the stream position. The hash is the last field, so
                // nothing is read after it.
                Array.Copy(readerBuf, nOfs, FileMD5Hash, 0, MD5HashLength);
            }
            return this;
        }
    }

} 
