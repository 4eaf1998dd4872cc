/*
 * Reads and writes memo messages over the thin bridge: events that announce a general message or
 * its deletion, and memo create and delete requests with their empty responses. Each class writes
 * its fields in a fixed order in SendTo and reads them back in the same order in ReadFrom, so both
 * sides must change together. Required fields must first be assigned through their property
 * setter, which raises a companion flag that AssertFieldSetBeforeWriting checks. Optional trailing
 * fields are written only when set or non-empty, and are read only while bytes remain in the
 * stream. Events and requests let the base class handle its header first, then ReadFromAfter*
 * parses the body.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Event carrying the watch settings and memo data of one message, plus an optional bulk list
    /// of further entries and an optional map of alert set names to booleans.
    /// </summary>
    internal class GeneralMessageEvent : PELMEDEX.IceLib.Internal.Messages.Event
    {
        protected MemoWatchSettings _WatchSettings;
        /// <summary>
        /// Raised by the setter even when null is assigned, so a null value still passes the check
        /// in SendTo and then fails when WatchSettings.SendTo is called on it.
        /// </summary>
        protected bool _InternalUseOnlyHasSetWatchSettings;
        public MemoWatchSettings WatchSettings
        {
            get { return _WatchSettings; }
            set { _WatchSettings = value; _InternalUseOnlyHasSetWatchSettings = true;}
        }
        protected MemoData _MessageData;
        protected bool _InternalUseOnlyHasSetMessageData;
        public MemoData MessageData
        {
            get { return _MessageData; }
            set { _MessageData = value; _InternalUseOnlyHasSetMessageData = true;}
        }
        /// <summary>
        /// The list starts empty and unflagged, so an untouched event omits the field; assigning
        /// any list, even an empty one, makes SendTo write a count of 0.
        /// </summary>
        protected bool _InternalUseOnlyHasSetBulkMessages;
        protected List<GeneralMessageEntry> _BulkMessages = new List<GeneralMessageEntry>();
        public List<GeneralMessageEntry> BulkMessages
        {
            get { return _BulkMessages; }
            set { _BulkMessages = value; _InternalUseOnlyHasSetBulkMessages = true;}
        }
        protected bool _InternalUseOnlyHasSetSendToAlertSetSubscribers;
        protected Dictionary<string,bool> _SendToAlertSetSubscribers = new Dictionary<string,bool>();
        public Dictionary<string,bool> SendToAlertSetSubscribers
        {
            get { return _SendToAlertSetSubscribers; }
            set { _SendToAlertSetSubscribers = value; _InternalUseOnlyHasSetSendToAlertSetSubscribers = true;}
        }
        /// <summary>
        /// Wire identifier of this event; the matching value must be used by whatever dispatches
        /// incoming events to this class.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return InternalThinSessionEventIds.eThinSessionEvt_GeneralMessage; }
        }
        
        
        /// <summary>
        /// Returns false without writing any body when the base header could not be written;
        /// otherwise writes the required fields, then the optional fields in declaration order.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchSettings, "WatchSettings");
            WatchSettings.SendTo(session, writer);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageData, "MessageData");
            MessageData.SendTo(session, writer);
            
            // Once an optional field is skipped, no later optional field may follow, because the
            // reader finds optional fields only by leftover bytes and assigns them by position.
            // For example, with BulkMessages unset and empty but one subscriber entry added, the
            // check for SendToAlertSetSubscribers fails instead of that map being read back as a
            // bulk count.
            bool stillAllowingOptionalFieldsInSend = true;
            
            if (_InternalUseOnlyHasSetBulkMessages || BulkMessages.Count > 0)
            {
                AssertIsAllowedToSendOptionalField(stillAllowingOptionalFieldsInSend, "BulkMessages");
                // Count is written as an int before the items, matching the ReadInt32 in
                // ReadFromAfterEvent.
                writer.Write(_BulkMessages.Count);
                for (int i = 0; i < _BulkMessages.Count; i++)
                {
                    GeneralMessageEntry BulkMessagesItem = _BulkMessages[i];
                    BulkMessagesItem.SendTo(session, writer);
                }
            }
            else
            {
                stillAllowingOptionalFieldsInSend = false;
            }
            
            if (_InternalUseOnlyHasSetSendToAlertSetSubscribers || SendToAlertSetSubscribers.Count > 0)
            {
                AssertIsAllowedToSendOptionalField(stillAllowingOptionalFieldsInSend, "SendToAlertSetSubscribers");
                writer.Write(SendToAlertSetSubscribers.Count);
                // Each pair is written as the key string followed by its bool; dictionary order is
                // whatever enumeration yields, and the reader does not depend on it.
                foreach (var item in SendToAlertSetSubscribers)
                {
                    writer.Write(item.Key);
                    writer.Write(item.Value);
                }
            }
            else
            {
                stillAllowingOptionalFieldsInSend = false;
            }
            return true;
        }

        /// <summary>
        /// The base class consumes the event header first, leaving the reader positioned at
        /// WatchSettings.
        /// </summary>
        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }
        
        /// <summary>
        /// Builds fresh WatchSettings and MessageData objects rather than reusing existing ones,
        /// and assigns through the setters so the flags are raised for any later resend.
        /// </summary>
        internal GeneralMessageEvent ReadFromAfterEvent(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            WatchSettings = new MemoWatchSettings();
            WatchSettings.ReadFrom(session, reader);
            
            MessageData = new MemoData();
            MessageData.ReadFrom(session, reader);
            
            // An optional field exists only if unread bytes remain, so this relies on the stream
            // holding exactly one message and supporting Length; any trailing data would be parsed
            // as a bulk count.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                int BulkMessagesArrayCount = reader.ReadInt32();
                List<GeneralMessageEntry> BulkMessagesNewValue = new List<GeneralMessageEntry>();
                for (int i = 0; i < BulkMessagesArrayCount; i++)
                {
                    GeneralMessageEntry BulkMessagesItem = new GeneralMessageEntry();
                    BulkMessagesItem.ReadFrom(session, reader);
                    BulkMessagesNewValue.Add(BulkMessagesItem);
                }
                BulkMessages = BulkMessagesNewValue;
            }
            
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                int SendToAlertSetSubscribersArrayCount = reader.ReadInt32();
                // The stored count is used only as initial capacity; a repeated key is not an
                // error, since the indexer lets the later value replace the earlier one.
                Dictionary<string,bool> SendToAlertSetSubscribersNewValue = new Dictionary<string,bool>(SendToAlertSetSubscribersArrayCount);
                for (int i = 0; i < SendToAlertSetSubscribersArrayCount; i++)
                {
                    string SendToAlertSetSubscribersKey = reader.ReadString();
                    bool SendToAlertSetSubscribersValue = reader.ReadBoolean();
                    SendToAlertSetSubscribersNewValue[SendToAlertSetSubscribersKey] = SendToAlertSetSubscribersValue;
                }
                // Assigning through the setter raises the flag, so resending a parsed event writes
                // this map even when it arrived empty.
                SendToAlertSetSubscribers = SendToAlertSetSubscribersNewValue;
            }
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Element of the bulk list in GeneralMessageDeleteEvent; it derives from Message directly, so
    /// SendTo and ReadFrom handle no header and both fields are required.
    /// </summary>
    internal class GeneralMessageDeleteEntry : PELMEDEX.IceLib.Internal.Messages.Message
    {
        protected MemoWatchSettings _WatchSettings;
        protected bool _InternalUseOnlyHasSetWatchSettings;
        public MemoWatchSettings WatchSettings
        {
            get { return _WatchSettings; }
            set { _WatchSettings = value; _InternalUseOnlyHasSetWatchSettings = true;}
        }
        protected string _MessageId;
        protected bool _InternalUseOnlyHasSetMessageId;
        public string MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; _InternalUseOnlyHasSetMessageId = true;}
        }

        
        /// <summary>
        /// Writes WatchSettings before MessageId; ReadFrom reads them in the same order.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchSettings, "WatchSettings");
            WatchSettings.SendTo(session, writer);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageId, "MessageId");
            writer.Write(MessageId);
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            WatchSettings = new MemoWatchSettings();
            WatchSettings.ReadFrom(session, reader);
            
            MessageId = reader.ReadString();
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Event announcing that a message was deleted: the watch settings and message id are required,
    /// and a bulk list of further deletions may follow.
    /// </summary>
    internal class GeneralMessageDeleteEvent : PELMEDEX.IceLib.Internal.Messages.Event
    {
        protected MemoWatchSettings _WatchSettings;
        protected bool _InternalUseOnlyHasSetWatchSettings;
        public MemoWatchSettings WatchSettings
        {
            get { return _WatchSettings; }
            set { _WatchSettings = value; _InternalUseOnlyHasSetWatchSettings = true;}
        }
        protected string _MessageId;
        protected bool _InternalUseOnlyHasSetMessageId;
        public string MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; _InternalUseOnlyHasSetMessageId = true;}
        }
        protected bool _InternalUseOnlyHasSetBulkMessages;
        protected List<GeneralMessageDeleteEntry> _BulkMessages = new List<GeneralMessageDeleteEntry>();
        public List<GeneralMessageDeleteEntry> BulkMessages
        {
            get { return _BulkMessages; }
            set { _BulkMessages = value; _InternalUseOnlyHasSetBulkMessages = true;}
        }
        public override int ThinBridgeMessageId
        {
            get { return InternalThinSessionEventIds.eThinSessionEvt_GeneralMessageDelete; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            // Required fields come before the optional bulk list so the reader can read them
            // unconditionally.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchSettings, "WatchSettings");
            WatchSettings.SendTo(session, writer);
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageId, "MessageId");
            writer.Write(MessageId);
            
            bool stillAllowingOptionalFieldsInSend = true;
            
            // Same rule as in GeneralMessageEvent: the list is written when it was assigned or
            // holds items, preceded by its count.
            if (_InternalUseOnlyHasSetBulkMessages || BulkMessages.Count > 0)
            {
                AssertIsAllowedToSendOptionalField(stillAllowingOptionalFieldsInSend, "BulkMessages");
                writer.Write(_BulkMessages.Count);
                for (int i = 0; i < _BulkMessages.Count; i++)
                {
                    GeneralMessageDeleteEntry BulkMessagesItem = _BulkMessages[i];
                    BulkMessagesItem.SendTo(session, writer);
                }
            }
            else
            {
                stillAllowingOptionalFieldsInSend = false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }
        
        internal GeneralMessageDeleteEvent ReadFromAfterEvent(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            WatchSettings = new MemoWatchSettings();
            WatchSettings.ReadFrom(session, reader);
            
            MessageId = reader.ReadString();
            
            // The bulk list is read only when bytes remain, so an event written without it leaves
            // BulkMessages as its initial empty list with the flag unset.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                int BulkMessagesArrayCount = reader.ReadInt32();
                List<GeneralMessageDeleteEntry> BulkMessagesNewValue = new List<GeneralMessageDeleteEntry>();
                for (int i = 0; i < BulkMessagesArrayCount; i++)
                {
                    GeneralMessageDeleteEntry BulkMessagesItem = new GeneralMessageDeleteEntry();
                    BulkMessagesItem.ReadFrom(session, reader);
                    BulkMessagesNewValue.Add(BulkMessagesItem);
                }
                BulkMessages = BulkMessagesNewValue;
            }
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Request asking for a memo to be created; here SendToAlertSetSubscribers is a single bool
    /// rather than the per-alert-set map used by GeneralMessageEvent.
    /// </summary>
    internal class MemoCreateRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        protected MemoData _MessageData;
        protected bool _InternalUseOnlyHasSetMessageData;
        public MemoData MessageData
        {
            get { return _MessageData; }
            set { _MessageData = value; _InternalUseOnlyHasSetMessageData = true;}
        }
        /// <summary>
        /// Defaults to false and stays so when the request is parsed from a peer that did not send
        /// it.
        /// </summary>
        protected bool _SendToAlertSetSubscribers;
        protected bool _InternalUseOnlyHasSetSendToAlertSetSubscribers;
        public bool SendToAlertSetSubscribers
        {
            get { return _SendToAlertSetSubscribers; }
            set { _SendToAlertSetSubscribers = value; _InternalUseOnlyHasSetSendToAlertSetSubscribers = true;}
        }
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_MemoCreate; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageData, "MessageData");
            MessageData.SendTo(session, writer);
            
            if ((!IsMessageVersionSet) || MessageVersion >= new Version(4, 0, 0, 0))
            {
                AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSendToAlertSetSubscribers, "SendToAlertSetSubscribers");
                writer.Write(SendToAlertSetSubscribers);
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        
        internal MemoCreateRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            MessageData = new MemoData();
            MessageData.ReadFrom(session, reader);
            
            // Mirrors the version gate on the send side: an older sender writes nothing after
            // MessageData, so the reader is already at the end and the field keeps its default.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                SendToAlertSetSubscribers = reader.ReadBoolean();
            }
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Response to MemoCreateRequest with no body of its own; it reports the request's identifier
    /// so the reply pairs with that request.
    /// </summary>
    internal class MemoCreateResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_MemoCreate; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        
        /// <summary>
        /// Anything readable here, including the error state, comes from base.ReadFrom; no further
        /// bytes are consumed either way.
        /// </summary>
        internal MemoCreateResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Request asking for the memo with the given MessageId to be deleted; MessageId is its only
    /// field and is required.
    /// </summary>
    internal class MemoDeleteRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        protected string _MessageId;
        protected bool _InternalUseOnlyHasSetMessageId;
        public string MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; _InternalUseOnlyHasSetMessageId = true;}
        }
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_MemoDelete; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageId, "MessageId");
            writer.Write(MessageId);
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        
        /// <summary>
        /// Reads the id unconditionally, since SendTo always writes it after the header.
        /// </summary>
        internal MemoDeleteRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            MessageId = reader.ReadString();
            return this;
        }
    }
}

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Response to MemoDeleteRequest, sharing its identifier and carrying no payload beyond what
    /// the base response reads.
    /// </summary>
    internal class MemoDeleteResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_MemoDelete; }
        }
        
        
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        
        internal MemoDeleteResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
