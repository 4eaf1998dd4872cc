using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal GeneralMessageEntry.  </summary> 
    internal class GeneralMessageEntry : Message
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
        /// <summary> Gets or sets the MessageData. </summary> 
        /// <value> MessageData is type MemoData. </value> 
        public MemoData MessageData
        {
            get { return _MessageData; }
            set
            {
                _MessageData = value;
                _InternalUseOnlyHasSetMessageData = true;
            }
        }

        /// <summary> SendTo method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='writer' > (NotifierWriter) </param> 
        /// <returns> (Boolean) </returns> 
        public override Boolean SendTo(Session session, NotifierWriter writer)
        {
            // No base header is written: settings then memo data, the same order ReadFrom uses.
            // Both must be non-null.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchSettings, "WatchSettings");
            WatchSettings.SendTo(session, writer);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageData, "MessageData");
            MessageData.SendTo(session, writer);

            return true;
        }
        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // New objects are made for both parts, so nothing from an earlier read is reused.
            WatchSettings = new MemoWatchSettings();
            WatchSettings.ReadFrom(session, reader);

            MessageData = new MemoData();
            MessageData.ReadFrom(session, reader);

            return this;
        }

        /// <summary> WatchSettings field </summary> 
        protected MemoWatchSettings _WatchSettings;
        /// <summary> WatchSettings field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetWatchSettings;
        /// <summary> MessageData field </summary> 
        protected MemoData _MessageData;
        /// <summary> MessageData field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetMessageData;
    }
}
