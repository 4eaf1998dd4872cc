/*
 * Request for message id 805 carrying three fields after the Request header: a download flag, a
 * file type sent as its Int32 value, and a bare file name. All three are read back in the same
 * order, with no optional tail.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    internal class PrepareFileTransferURLRequest : Request {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 805;
            }
        }

        protected bool _IsDownload;
        public bool IsDownload
        {
            get
            {
                return _IsDownload;
            }
            set
            {
                _IsDownload = value;
                _InternalUseOnlyHasSetIsDownload = true;
            }
        }
        protected bool _InternalUseOnlyHasSetIsDownload;

        protected HttpFileType _FileType;
        public HttpFileType FileType
        {
            get
            {
                return _FileType;
            }
            set
            {
                _FileType = value;
                _InternalUseOnlyHasSetFileType = true;
            }
        }
        protected bool _InternalUseOnlyHasSetFileType;

        protected string _BareName;
        public string BareName
        {
            get
            {
                return _BareName;
            }
            set
            {
                _BareName = value;
                _InternalUseOnlyHasSetBareName = true;
            }
        }
        protected bool _InternalUseOnlyHasSetBareName;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // IsDownload must be assigned even when false is meant, because only the setter raises
            // its flag.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsDownload, "IsDownload");
            writer.Write(IsDownload);
            // FileType has no set-flag check before it is written, unlike its neighbours, so an
            // unassigned value is sent as the enum's zero value.
            writer.Write((int)FileType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetBareName, "BareName");
            // The name comes last, and ReadFromAfterRequest relies on this exact order:
            // IsDownload, FileType, BareName.
            writer.Write(BareName);
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal PrepareFileTransferURLRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            IsDownload = reader.ReadBoolean();
            // The Int32 is cast straight to HttpFileType without validation, so a number with no
            // named member still produces a value of that type.
            FileType = (HttpFileType)reader.ReadInt32();
            BareName = reader.ReadString();
            return this;
        }
    }

} 
