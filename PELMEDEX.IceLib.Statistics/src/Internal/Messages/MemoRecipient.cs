using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal MemoRecipient.  </summary> 
    internal class MemoRecipient : Message
    {
        /// <summary> Gets or sets the RecipientType. </summary> 
        /// <value> RecipientType is type MemoRecipientTypeEnum. </value> 
        public MemoRecipientTypeEnum RecipientType
        {
            get { return _RecipientType; }
            set
            {
                _RecipientType = value;
                _InternalUseOnlyHasSetRecipientType = true;
            }
        }
        /// <summary> Gets or sets the RecipientId. </summary> 
        /// <value> RecipientId is type String. </value> 
        public String RecipientId
        {
            get { return _RecipientId; }
            set
            {
                _RecipientId = value;
                _InternalUseOnlyHasSetRecipientId = true;
            }
        }
        /// <summary> Gets or sets the DisplayName. </summary> 
        /// <value> DisplayName is type String. </value> 
        public String DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                _InternalUseOnlyHasSetDisplayName = true;
            }
        }

        /// <summary> SendTo method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='writer' > (NotifierWriter) </param> 
        /// <returns> (Boolean) </returns> 
        public override Boolean SendTo(Session session, NotifierWriter writer)
        {
            // RecipientType is written as Int32 without the set-flag check, so an unassigned type
            // goes out as the enum's zero value.
            writer.Write((Int32)RecipientType);

            // RecipientId, then DisplayName, must each be assigned before sending; the order here
            // is the order ReadFrom expects.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRecipientId, "RecipientId");
            writer.Write(RecipientId);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
            writer.Write(DisplayName);

            return true;
        }
        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // The cast accepts any integer, including values with no named enum member.
            RecipientType = (MemoRecipientTypeEnum)reader.ReadInt32();

            RecipientId = reader.ReadString();

            DisplayName = reader.ReadString();

            return this;
        }

        /// <summary> RecipientType field </summary> 
        protected MemoRecipientTypeEnum _RecipientType;
        /// <summary> RecipientType field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetRecipientType;
        /// <summary> RecipientId field </summary> 
        protected String _RecipientId;
        /// <summary> RecipientId field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetRecipientId;
        /// <summary> DisplayName field </summary> 
        protected String _DisplayName;
        /// <summary> DisplayName field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetDisplayName;
    }
}
