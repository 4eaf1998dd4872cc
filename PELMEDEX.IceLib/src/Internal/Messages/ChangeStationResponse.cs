/*
 * Carries the reply for message id 4: after the Response header come a station record and two
 * trailing booleans. SendTo drops the booleans when the message version is set and below 3.0.0.4.
 * ReadFromAfterResponse reads them only if bytes remain, so both sides agree on the shorter
 * layout. When the reply is marked in error, reading stops after the header.
 */
using System;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class ChangeStationResponse : Response {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 4;
            }
        }

        private const bool DefaultValueForServerUsingIceLibLicense = false;

        protected StationInfo _StationInfo;
        public StationInfo StationInfo
        {
            get
            {
                return _StationInfo;
            }
            set
            {
                _StationInfo = value;
                _InternalUseOnlyHasSetStationInfo = true;
            }
        }
        protected bool _InternalUseOnlyHasSetStationInfo;

        protected bool _DndStatusSyncAvailable;
        public bool DndStatusSyncAvailable
        {
            get
            {
                return _DndStatusSyncAvailable;
            }
            set
            {
                _DndStatusSyncAvailable = value;
                _InternalUseOnlyHasSetDndStatusSyncAvailable = true;
            }
        }
        protected bool _InternalUseOnlyHasSetDndStatusSyncAvailable;

        protected bool _ServerUsingIceLibLicense;
        public bool ServerUsingIceLibLicense
        {
            get
            {
                return _ServerUsingIceLibLicense;
            }
            set
            {
                _ServerUsingIceLibLicense = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // The base Response writes its header first, and a false result from it aborts the
            // message before any field is written.
            if(!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStationInfo, "StationInfo");
            // The station record serializes itself inline, with no count or length prefix.
            this.StationInfo.SendTo(session, writer);
            if(!IsMessageVersionSet ||
                MessageVersion >= new System.Version(3, 0, 0, 4)) {
                AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDndStatusSyncAvailable, "DndStatusSyncAvailable");
                writer.Write(DndStatusSyncAvailable);
                // ServerUsingIceLibLicense has no set flag and goes out as false unless it was
                // assigned.
                writer.Write(ServerUsingIceLibLicense);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterResponse(session, reader);
    }

        internal ChangeStationResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }

            this.StationInfo = new StationInfo();
            this.StationInfo.ReadFrom(session, reader);
            // Only the remaining bytes show whether the trailing booleans are present, so both are
            // read together. If they are absent, both stay false and the DndStatusSyncAvailable
            // set flag stays unset.
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                DndStatusSyncAvailable = reader.ReadBoolean();
                ServerUsingIceLibLicense = reader.ReadBoolean();
            }
            return this;
        }
    }

} 
