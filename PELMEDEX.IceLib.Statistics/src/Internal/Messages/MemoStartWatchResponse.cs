using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Version = System.Version;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal MemoStartWatchResponse.  </summary> 
    internal class MemoStartWatchResponse : Response
    {
        /// <summary> Gets or sets the ExistingMessages. </summary> 
        /// <value> ExistingMessages is type List&lt;MemoData&gt;. </value> 
        public List<MemoData> ExistingMessages
        {
            get { return _ExistingMessages; }
            set { _ExistingMessages = value; }
        }

        /// <summary> Gets or sets the SendToAlertSetSubscribers. </summary> 
        /// <value> SendToAlertSetSubscribers is type Dictionary&lt;String, Boolean&gt;. </value> 
        public Dictionary<String, Boolean> SendToAlertSetSubscribers
        {
            get { return _SendToAlertSetSubscribers; }
            set { _SendToAlertSetSubscribers = value; }
        }


        /// <summary> Gets ThinBridgeMessageId. </summary> 
        /// <value> ThinBridgeMessageId is type Int32. </value> 
        public override int ThinBridgeMessageId
        {
            get
            {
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

            writer.Write(_ExistingMessages.Count);
            for (Int32 i = 0; i < _ExistingMessages.Count; i++)
            {
                MemoData item = _ExistingMessages[i];

                item.SendTo(session, writer);
            }

            if (!IsMessageVersionSet || this.MessageVersion >= new Version(4, 0, 0, 0))
            {
                // A null dictionary throws here; the default is an empty dictionary, which writes
                // a count of zero.
                writer.Write(SendToAlertSetSubscribers.Count);
                foreach (KeyValuePair<String, Boolean> dict in SendToAlertSetSubscribers)
                {
                    writer.Write(dict.Key);
                    writer.Write(dict.Value);
                }
            }

            return true;
        }

        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (MemoStartWatchResponse) </returns> 
        internal MemoStartWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // On an error reply no body follows, so ExistingMessages and SendToAlertSetSubscribers
            // keep their defaults.
            if (base.Error.IsInError)
                return this;

            Int32 count = reader.ReadInt32();
            List<MemoData> existingMessages = new List<MemoData>();
            for (Int32 i = 0; i < count; i++)
            {
                MemoData item = new MemoData();
                item.ReadFrom(session, reader);

                existingMessages.Add(item);
            }
            ExistingMessages = existingMessages;

            // Older peers omit the dictionary, so it is read only when bytes remain in the stream.
            // Otherwise the default empty dictionary stays.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                Int32 totalCount = reader.ReadInt32();
                Dictionary<String, Boolean> sendToAlertSetSubscribers = new Dictionary<string, bool>(totalCount);

                for (Int32 i = 0; i < totalCount; i++)
                {
                    string alertSetId = reader.ReadString();
                    bool hasAccess = reader.ReadBoolean();
                    // Indexer assignment means a repeated alert-set id keeps the last flag read
                    // instead of throwing.
                    sendToAlertSetSubscribers[alertSetId] = hasAccess;
                }

                SendToAlertSetSubscribers = sendToAlertSetSubscribers;
            }

            return this;
        }

        /// <summary> ExistingMessages field </summary> 
        protected List<MemoData> _ExistingMessages = new List<MemoData>();
        /// <summary> SendToAlertSetSubscribers field </summary> 
        protected Dictionary<String, Boolean> _SendToAlertSetSubscribers = new Dictionary<string, Boolean>();
    }
}
