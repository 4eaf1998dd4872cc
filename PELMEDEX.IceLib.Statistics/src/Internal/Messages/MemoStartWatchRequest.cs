using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal MemoStartWatchRequest.  </summary> 
    internal class MemoStartWatchRequest : Request
    {
        /// <summary> Gets or sets the WatchSettings. </summary> 
        /// <value> WatchSettings is type MemoWatchSettings. </value> 
        public MemoWatchSettings WatchSettings
        {
            get { return _WatchSettings; }
            set
            {
                _WatchSettings = value;
                _InternalUseOnlyHasSetWatchSettings = true;
            }
        }

        /// <summary> Gets ThinBridgeMessageId. </summary> 
        /// <value> ThinBridgeMessageId is type Int32. </value> 
        public override int ThinBridgeMessageId
        {
            get
            {
                // Start and stop watches use neighbouring ids, 693 and 694, and each response
                // reuses its request's id.
                return InternalThinManagerEventIds.eThinManagerReq_MemoStartWatch;
            }
        }

        /// <summary> SendTo method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='writer' > (NotifierWriter) </param> 
        /// <returns> (Boolean) </returns> 
        public override Boolean SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;

            // WatchSettings must be assigned and non-null, since it serializes itself after the
            // base header.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchSettings, "WatchSettings");
            WatchSettings.SendTo(session, writer);

            return true;
        }

        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (MemoStartWatchRequest) </returns> 
        internal MemoStartWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // A new settings object is made before reading, so an instance is never shared across
            // reads.
            WatchSettings = new MemoWatchSettings();
            WatchSettings.ReadFrom(session, reader);

            return this;
        }

        /// <summary> WatchSettings field </summary> 
        protected MemoWatchSettings _WatchSettings;
        /// <summary> WatchSettings field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetWatchSettings;
    }
}
