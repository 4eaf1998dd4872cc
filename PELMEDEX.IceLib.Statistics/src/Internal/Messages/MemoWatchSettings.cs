using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal MemoWatchSettings.  </summary> 
    internal class MemoWatchSettings : Message
    {
        /// <summary> Gets or sets the WatchType. </summary> 
        /// <value> WatchType is type MemoMessageWatchTypeEnum. </value> 
        public MemoMessageWatchTypeEnum WatchType
        {
            get { return _WatchType; }
            set
            {
                _WatchType = value;
                _InternalUseOnlyHasSetWatchType = true;
            }
        }
        /// <summary> Gets or sets the AlertSetId. </summary> 
        /// <value> AlertSetId is type String. </value> 
        public String AlertSetId
        {
            get { return _AlertSetId; }
            set
            {
                _AlertSetId = value;
                _InternalUseOnlyHasSetAlertSetId = true;
            }
        }

        /// <summary> SendTo method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='writer' > (NotifierWriter) </param> 
        /// <returns> (Boolean) </returns> 
        public override Boolean SendTo(Session session, NotifierWriter writer)
        {
            // WatchType is written as Int32 without the set-flag check, so an unassigned type goes
            // out as the enum's zero value.
            writer.Write((Int32)WatchType);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
            writer.Write(AlertSetId);

            return true;
        }
        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // The cast accepts any integer, including values with no named enum member.
            WatchType = (MemoMessageWatchTypeEnum)reader.ReadInt32();

            AlertSetId = reader.ReadString();

            return this;
        }

        /// <summary> WatchType field </summary> 
        protected MemoMessageWatchTypeEnum _WatchType;
        /// <summary> WatchType field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetWatchType;
        /// <summary> AlertSetId field </summary> 
        protected String _AlertSetId;
        /// <summary> AlertSetId field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetAlertSetId;
    }
}
