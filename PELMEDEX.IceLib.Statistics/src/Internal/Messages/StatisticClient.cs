/*
 * Serializes and parses the statistics and alert-set watch messages that travel over the
 * ThinBridge notifier: requests, their matching responses, one update event, and small element
 * messages nested inside them. Each request, response and event writes its base header in SendTo
 * before its own fields. Its ReadFrom reads the same header through the base class and then calls
 * a ReadFromAfter... helper that reads the body in exactly the same order. Lists and dictionaries
 * go out as an Int32 count followed by their items or key/value pairs. Responses stop parsing when
 * the header reports an error. Optional trailing fields are written only when set and read only
 * while bytes remain in the stream.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.IceLib.Statistics;
using System.Collections.Concurrent;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// StatisticParameterValuesUpdateEvent
    /// </summary>
    /// <exclude/>
    internal class StatisticParameterValuesUpdateEvent : Event
    {
        /// <summary>
        /// The setter swaps in a whole list; ReadFromAfterEvent relies on this to install a freshly
        /// parsed list instead of appending to the old one.
        /// </summary>
        public List<ParameterValueItemUpdate> UpdatedParameterValues { get { return _UpdatedParameterValues; } set { _UpdatedParameterValues = value; } }
        /// <summary>
        /// Starts empty, so sending a new event without adding items writes a count of 0 rather
        /// than failing on a null list.
        /// </summary>
        protected List<ParameterValueItemUpdate> _UpdatedParameterValues = new List<ParameterValueItemUpdate>();
        // TB request/response/etc. message ID methods.
        ///<summary>
        /// ThinBridge message ID
        ///</summary>
        public override int ThinBridgeMessageId { get { return InternalThinSessionEventIds.eThinSessionEvt_StatisticParameterValuesUpdate; } }
        // Serialization methods.
        /// <summary>
        /// Send to ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // If the base Event header reports failure, none of this body is written and the false
            // result is passed up unchanged.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The count prefix is the only framing, because items follow with no separators. For
            // example, 3 updates go out as Int32 3 followed by three item bodies back to back.
            writer.Write(_UpdatedParameterValues.Count);
            for(int i = 0; i < _UpdatedParameterValues.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.ParameterValueItemUpdate t = _UpdatedParameterValues[i];
                // Each item writes its fields inline, so its layout must match
                // ParameterValueItemUpdate.ReadFrom field for field or every later item is
                // misread.
                t.SendTo(session, writer);
            }
            return true;
        }
        /// <summary>
        /// Receive from ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The base call consumes the common Event header and leaves the reader at the body.
            // Its return value is ignored, and this instance is what the caller gets back.
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }
        /// <summary>
        /// Parses only the body. It assumes the reader is already past the Event header, which
        /// ReadFrom arranges.
        /// </summary>
        internal StatisticParameterValuesUpdateEvent ReadFromAfterEvent(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // A count of zero, or a negative count, skips the loop and leaves an empty list.
            int UpdatedParameterValuesCount = reader.ReadInt32();
            List<ParameterValueItemUpdate> UpdatedParameterValuesNew = new List<ParameterValueItemUpdate>();
            for(int i = 0; i < UpdatedParameterValuesCount; ++i)
            {
                ParameterValueItemUpdate UpdatedParameterValuesResult = new ParameterValueItemUpdate();
                UpdatedParameterValuesResult.ReadFrom(session, reader);
                UpdatedParameterValuesNew.Add(UpdatedParameterValuesResult);
            }
            // The property is assigned only after every item has been parsed, so an exception
            // partway through leaves the previous list in place.
            UpdatedParameterValues = UpdatedParameterValuesNew;
            return this;
        }
    }

    /// <summary>
    /// Pairs a statistic definition id with its value as an element message. It has no header of
    /// its own: it writes just two strings back to back, in the order ReadFrom reads them.
    /// </summary>
    internal class StatisticValue : Message
    {
        public string StatisticDefinitionId
        {
            get { return _StatisticDefinitionId; }
            set
            {
                // Assigning marks the field as set even when the value is null; SendTo checks only
                // this flag, not the value.
                _StatisticDefinitionId = value;
                // SendTo passes this flag to AssertFieldSetBeforeWriting before writing the id.
                _InternalUseOnlyHasSetStatisticDefinitionId = true;
            }
        }

        public string Value
        {
            get { return _Value; }
            set
            {
                // Same set-tracking as StatisticDefinitionId. The flag is the only record that
                // Value was assigned at all.
                _Value = value;
                _InternalUseOnlyHasSetValue = true;
            }
        }
        protected string _StatisticDefinitionId;
        /// <summary>
        /// False until the property setter runs. Writing the backing field directly bypasses the
        /// tracking.
        /// </summary>
        protected bool _InternalUseOnlyHasSetStatisticDefinitionId = false;
        protected string _Value;
        protected bool _InternalUseOnlyHasSetValue = false;
        // Serialization methods.
        /// <summary>
        /// Send to ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Each field's has-set flag is checked just before that field is written, so the check
            // and the write stay in the same order ReadFrom uses.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStatisticDefinitionId, "StatisticDefinitionId");
            writer.Write(StatisticDefinitionId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
            writer.Write(Value);
            return true;
        }
        /// <summary>
        /// Receive from ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Parsing goes through the property setters, so both has-set flags become true and a
            // received instance can be sent again as is.
            StatisticDefinitionId = reader.ReadString();
            Value = reader.ReadString();
            return this;
        }
    }

    /// <summary>
    /// A start-catalog-watch request with no body. Only the base Request header and its
    /// StatisticCatalogStartWatch message id go on the wire.
    /// </summary>
    internal class StatisticCatalogStartWatchRequest : Request
    {
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatch; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // With no fields of its own, the result is just whatever the base header write
            // returned.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Nothing follows the header, so the reader is left where base.ReadFrom put it.
        /// </summary>
        internal StatisticCatalogStartWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            return this;
        }
    }

    /// <summary>
    /// The reply to StatisticCatalogStartWatchRequest; it carries the same message id constant. The
    /// body is a list of strings, one per statistic category, in the order the sender listed them.
    /// </summary>
    internal class StatisticCatalogStartWatchResponse : Response
    {
        /// <summary>
        /// Replaced wholesale by ReadFromAfterResponse, so references to the old list do not see
        /// newly parsed entries.
        /// </summary>
        public List<string> StatisticCategoriesXml { get { return _StatisticCategoriesXml; } set { _StatisticCategoriesXml = value; } }
        protected List<string> _StatisticCategoriesXml = new List<string>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatch; } }
        // Serialization methods.
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // SendTo writes the count and strings without looking at the error state; only the
            // read side checks it.
            writer.Write(_StatisticCategoriesXml.Count);
            for(int i = 0; i < _StatisticCategoriesXml.Count; ++i)
            {
                String t = _StatisticCategoriesXml[i];
                writer.Write(t);
            }
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal StatisticCatalogStartWatchResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // When the base header reports an error, the body is not read and
            // StatisticCategoriesXml keeps whatever it held before, initially an empty list.
            if (Error.IsInError)
            {
                return this;
            }
            // The count decides how many length-prefixed strings follow. For example, 2 means two
            // ReadString calls, then the list is installed.
            int StatisticCategoriesXmlCount = reader.ReadInt32();
            List<String> StatisticCategoriesXmlNew = new List<String>();
            for(int i = 0; i < StatisticCategoriesXmlCount; ++i)
            {
                string StatisticCategoriesXmlResult = reader.ReadString();
                StatisticCategoriesXmlNew.Add(StatisticCategoriesXmlResult);
            }
            StatisticCategoriesXml = StatisticCategoriesXmlNew;
            return this;
        }
    }

    /// <summary>
    /// Asks to start a catalog watch while sending along the client's cache keys, mapping each key
    /// to a tag string, under the StatisticCatalogStartWatchETags message id.
    /// </summary>
    internal class StatisticCatalogStartWatchETagsRequest : Request
    {
        /// <summary>
        /// Must not be null when sending, because SendTo reads Count through this property.
        /// </summary>
        public Dictionary<string, string> ClientCacheKeys { get { return _ClientCacheKeys; } set { _ClientCacheKeys = value; } }
        protected Dictionary<string, string> _ClientCacheKeys = new Dictionary<string, string>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatchETags; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Pairs are written in dictionary enumeration order. Order carries no meaning here,
            // since the reader rebuilds a dictionary.
            writer.Write(ClientCacheKeys.Count);
            foreach (System.Collections.Generic.KeyValuePair<string, string> kvpClientCacheKeysKeyValuePair in ClientCacheKeys)
            {
                // Key then value for each pair. The reader reads two strings per entry in the same
                // order.
                writer.Write(kvpClientCacheKeysKeyValuePair.Key);
                writer.Write(kvpClientCacheKeysKeyValuePair.Value);
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal StatisticCatalogStartWatchETagsRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            int ClientCacheKeysCount = reader.ReadInt32();
            // Presized from the received count. A negative count makes the Dictionary constructor
            // throw ArgumentOutOfRangeException before any pair is read.
            Dictionary<string, string> ClientCacheKeysNew = new Dictionary<string, string>(ClientCacheKeysCount);
            for(int i = 0; i < ClientCacheKeysCount; ++i)
            {
                string ClientCacheKeysKey = reader.ReadString();
                string ClientCacheKeysValue = reader.ReadString();
                // Indexer assignment rather than Add: a duplicate key does not throw. The later
                // value replaces the earlier one, so a map with two entries for the same key ends
                // up with one.
                ClientCacheKeysNew[ClientCacheKeysKey] = ClientCacheKeysValue;
            }
            ClientCacheKeys = ClientCacheKeysNew;
            return this;
        }
    }

    /// <summary>
    /// The reply to the ETags start request; it carries the same message id. It maps category keys
    /// to changed content.
    /// </summary>
    internal class StatisticCatalogStartWatchETagsResponse : Response
    {
        public Dictionary<string, string> StatisticCategoryChanges { get { return _StatisticCategoryChanges; } set { _StatisticCategoryChanges = value; } }
        protected Dictionary<string, string> _StatisticCategoryChanges = new Dictionary<string, string>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStartWatchETags; } }
        // Serialization methods.
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Written even when the header carries an error. The reader skips these bytes in that
            // case.
            writer.Write(StatisticCategoryChanges.Count);
            foreach (System.Collections.Generic.KeyValuePair<string, string> kvpStatisticCategoryChangesKeyValuePair in StatisticCategoryChanges)
            {
                writer.Write(kvpStatisticCategoryChangesKeyValuePair.Key);
                writer.Write(kvpStatisticCategoryChangesKeyValuePair.Value);
            }
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal StatisticCatalogStartWatchETagsResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // On an error header, StatisticCategoryChanges keeps its prior contents and nothing
            // further is consumed from the reader.
            if (Error.IsInError)
            {
                return this;
            }
            int StatisticCategoryChangesCount = reader.ReadInt32();
            // Same presizing as the request side: a negative count throws from the Dictionary
            // constructor.
            Dictionary<string, string> StatisticCategoryChangesNew = new Dictionary<string, string>(StatisticCategoryChangesCount);
            for(int i = 0; i < StatisticCategoryChangesCount; ++i)
            {
                string StatisticCategoryChangesKey = reader.ReadString();
                string StatisticCategoryChangesValue = reader.ReadString();
                // Duplicate keys collapse into one entry, with the last one read winning.
                StatisticCategoryChangesNew[StatisticCategoryChangesKey] = StatisticCategoryChangesValue;
            }
            StatisticCategoryChanges = StatisticCategoryChangesNew;
            return this;
        }
    }

    /// <summary>
    /// Ends a catalog watch. Like the start request, it is header-only and differs only in message
    /// id.
    /// </summary>
    internal class StatisticCatalogStopWatchRequest : Request
    {
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticCatalogStopWatch; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Header-only, so success or failure comes entirely from the base Request.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Nothing follows the header.
        /// </summary>
        internal StatisticCatalogStopWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            return this;
        }
    }

    /// <summary>
    /// Changes which statistics are watched. The body holds a list of keys to start watching and a
    /// list to stop watching, then up to two optional trailing fields. Those fields are positional,
    /// so the second can appear only if the first does.
    /// </summary>
    internal class StatisticWatchReqRequest : Request
    {
        /// <summary>
        /// Both key lists start empty and are always written, even when empty, as a count of 0.
        /// </summary>
        public List<string> KeysToStartWatching { get { return _KeysToStartWatching; } set { _KeysToStartWatching = value; } }
        public List<string> KeysToStopWatching { get { return _KeysToStopWatching; } set { _KeysToStopWatching = value; } }
        private const int DefaultValueForExplicitMessageVersion = 0;
        /// <summary>
        /// Optional: it goes on the wire only after the setter has run. Assigning 0 explicitly
        /// still counts as set.
        /// </summary>
        public int ExplicitMessageVersion
        {
            get { return _ExplicitMessageVersion; }
            set
            {
                _ExplicitMessageVersion = value;
                _InternalUseOnlyHasSetExplicitMessageVersion = true;
            }
        }

        private const bool DefaultValueForNeedNullValuesForUncachedStats = false;
        /// <summary>
        /// Optional and positional after ExplicitMessageVersion, so setting this alone leaves a gap
        /// that the writer tracks through lastOptionalFieldWritten.
        /// </summary>
        public bool NeedNullValuesForUncachedStats
        {
            get { return _NeedNullValuesForUncachedStats; }
            set
            {
                _NeedNullValuesForUncachedStats = value;
                _InternalUseOnlyHasSetNeedNullValuesForUncachedStats = true;
            }
        }

        protected List<string> _KeysToStartWatching = new List<string>();
        protected List<string> _KeysToStopWatching = new List<string>();
        protected int _ExplicitMessageVersion;
        /// <summary>
        /// These flags are the only signal SendTo uses to decide whether an optional field is sent;
        /// a value equal to the default is still sent once its flag is true.
        /// </summary>
        protected bool _InternalUseOnlyHasSetExplicitMessageVersion = false;
        protected bool _NeedNullValuesForUncachedStats;
        protected bool _InternalUseOnlyHasSetNeedNullValuesForUncachedStats = false;
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticWatchReq; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The start list always precedes the stop list; the reader depends on that order to
            // tell them apart.
            writer.Write(_KeysToStartWatching.Count);
            for(int i = 0; i < _KeysToStartWatching.Count; ++i)
            {
                String t = _KeysToStartWatching[i];
                writer.Write(t);
            }
            writer.Write(_KeysToStopWatching.Count);
            for(int i = 0; i < _KeysToStopWatching.Count; ++i)
            {
                String t = _KeysToStopWatching[i];
                writer.Write(t);
            }
            // Tracks whether every earlier optional field was written. Optional fields are
            // detected on read only by bytes remaining, so a later one after a skipped one would
            // be read into the wrong slot.
            bool lastOptionalFieldWritten = true;
            if (_InternalUseOnlyHasSetExplicitMessageVersion)
            {
                // For the first optional field the flag is still true, so this check is always
                // given true here.
                AssertIsAllowedToSendOptionalField(lastOptionalFieldWritten, "ExplicitMessageVersion");
                writer.Write(ExplicitMessageVersion);
            }
            else
            {
                // Once a field is skipped, any later optional field reaches
                // AssertIsAllowedToSendOptionalField with false.
                lastOptionalFieldWritten = false;
            }
            if (_InternalUseOnlyHasSetNeedNullValuesForUncachedStats)
            {
                // Example: NeedNullValuesForUncachedStats set but ExplicitMessageVersion not. The
                // flag became false above, so this call receives false.
                AssertIsAllowedToSendOptionalField(lastOptionalFieldWritten, "NeedNullValuesForUncachedStats");
                writer.Write(NeedNullValuesForUncachedStats);
            }
            else
            {
                lastOptionalFieldWritten = false;
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal StatisticWatchReqRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The start list is parsed fully before the stop list count is read, mirroring SendTo.
            int KeysToStartWatchingCount = reader.ReadInt32();
            List<String> KeysToStartWatchingNew = new List<String>();
            for(int i = 0; i < KeysToStartWatchingCount; ++i)
            {
                string KeysToStartWatchingResult = reader.ReadString();
                KeysToStartWatchingNew.Add(KeysToStartWatchingResult);
            }
            KeysToStartWatching = KeysToStartWatchingNew;
            int KeysToStopWatchingCount = reader.ReadInt32();
            List<String> KeysToStopWatchingNew = new List<String>();
            for(int i = 0; i < KeysToStopWatchingCount; ++i)
            {
                string KeysToStopWatchingResult = reader.ReadString();
                KeysToStopWatchingNew.Add(KeysToStopWatchingResult);
            }
            KeysToStopWatching = KeysToStopWatchingNew;
            // An optional field counts as present only if unread bytes remain, so this relies on
            // the stream ending where this message ends. If only the version was sent, 4 bytes
            // remain here, and after reading them the next check finds none.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                // Assigned through the setter, so the has-set flag turns on and re-sending this
                // instance includes the field.
                ExplicitMessageVersion = reader.ReadInt32();
            }
            // When absent, NeedNullValuesForUncachedStats stays false with its has-set flag off,
            // so re-sending omits it too.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                NeedNullValuesForUncachedStats = reader.ReadBoolean();
            }
            return this;
        }
    }

    /// <summary>
    /// The reply to StatisticWatchReqRequest; it carries the same message id. It maps statistic
    /// keys to their initial value strings.
    /// </summary>
    internal class StatisticWatchReqResponse : Response
    {
        public Dictionary<string, string> InitialStatisticValues { get { return _InitialStatisticValues; } set { _InitialStatisticValues = value; } }
        protected Dictionary<string, string> _InitialStatisticValues = new Dictionary<string, string>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticWatchReq; } }
        // Serialization methods.
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Pair order follows dictionary enumeration; only the pairing matters to the reader.
            writer.Write(InitialStatisticValues.Count);
            foreach (System.Collections.Generic.KeyValuePair<string, string> kvpInitialStatisticValuesKeyValuePair in InitialStatisticValues)
            {
                writer.Write(kvpInitialStatisticValuesKeyValuePair.Key);
                writer.Write(kvpInitialStatisticValuesKeyValuePair.Value);
            }
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal StatisticWatchReqResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // An error response leaves InitialStatisticValues untouched and reads no further
            // bytes.
            if (Error.IsInError)
            {
                return this;
            }
            int InitialStatisticValuesCount = reader.ReadInt32();
            // Presized by the received count; a negative count throws here.
            Dictionary<string, string> InitialStatisticValuesNew = new Dictionary<string, string>(InitialStatisticValuesCount);
            for(int i = 0; i < InitialStatisticValuesCount; ++i)
            {
                string InitialStatisticValuesKey = reader.ReadString();
                string InitialStatisticValuesValue = reader.ReadString();
                // A repeated key keeps only the value read last.
                InitialStatisticValuesNew[InitialStatisticValuesKey] = InitialStatisticValuesValue;
            }
            InitialStatisticValues = InitialStatisticValuesNew;
            return this;
        }
    }

    /// <summary>
    /// An element message naming an alert set id and an action type. It is used as an entry in the
    /// add and remove lists of StatisticAlertWatchReqRequest.
    /// </summary>
    internal class StatisticAlertWatchFilterKey : Message
    {
        public string AlertSetId
        {
            get { return _AlertSetId; }
            set
            {
                // Setting the id marks it as set, even to null; SendTo asserts on this flag.
                _AlertSetId = value;
                _InternalUseOnlyHasSetAlertSetId = true;
            }
        }

        public string ActionType
        {
            get { return _ActionType; }
            set
            {
                // Same set-tracking as AlertSetId.
                _ActionType = value;
                _InternalUseOnlyHasSetActionType = true;
            }
        }
        protected string _AlertSetId;
        protected bool _InternalUseOnlyHasSetAlertSetId = false;
        protected string _ActionType;
        protected bool _InternalUseOnlyHasSetActionType = false;
        // Serialization methods.
        /// <summary>
        /// Send to ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Both fields are checked and written in the same order ReadFrom reads them: id first,
            // then action type.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
            writer.Write(AlertSetId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetActionType, "ActionType");
            writer.Write(ActionType);
            return true;
        }
        /// <summary>
        /// Receive from ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Reading through the setters marks both fields as set.
            AlertSetId = reader.ReadString();
            ActionType = reader.ReadString();
            return this;
        }
    }

    /// <summary>
    /// A watch on alert categories
    /// </summary>
    /// <exclude/>
    internal class AlertCategoryWatch : Message
    {
        /// <summary>
        /// The alert set categories that should be watched
        /// </summary>
        public AlertSetCategories WatchedCategories
        {
            // Returns the enum value even if it was never assigned; the has-set flag is not
            // consulted anywhere in this class.
            get { return _WatchedCategories; }
            set
            {
                // The setter records assignment, but SendTo writes WatchedCategories without
                // checking this flag.
                _WatchedCategories = value;
                _InternalUseOnlyHasSetWatchedCategories = true;
            }
        }
        /// <summary>
        /// The alert set properties to watch
        /// </summary>
        public List<AlertSetProperty> WatchedProperties { get { return _WatchedProperties; } set { _WatchedProperties = value; } }
        protected AlertSetCategories _WatchedCategories;
        protected bool _InternalUseOnlyHasSetWatchedCategories = false;
        /// <summary>
        /// Starts empty, so an unfilled watch sends a property count of 0.
        /// </summary>
        protected List<AlertSetProperty> _WatchedProperties = new List<AlertSetProperty>();
        // Serialization methods.
        /// <summary>
        /// Send to ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // The enum goes out as its Int32 value. An unassigned value goes out as the default,
            // numeric 0.
            writer.Write((int)WatchedCategories);
            writer.Write(_WatchedProperties.Count);
            for(int i = 0; i < _WatchedProperties.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty t = _WatchedProperties[i];
                // Each property is sent as its Int32 value, one per entry, after the count.
                writer.Write((int)t);
            }
            return true;
        }
        /// <summary>
        /// Receive from ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The cast from Int32 accepts any integer, including values with no named member of
            // AlertSetCategories; no range check happens here.
            WatchedCategories = (PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories)reader.ReadInt32();
            int WatchedPropertiesCount = reader.ReadInt32();
            List<AlertSetProperty> WatchedPropertiesNew = new List<AlertSetProperty>();
            for(int i = 0; i < WatchedPropertiesCount; ++i)
            {
                // Same unchecked cast for each property, so unknown numbers survive as enum
                // values.
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty WatchedPropertiesResult = (PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty)reader.ReadInt32();
                WatchedPropertiesNew.Add(WatchedPropertiesResult);
            }
            // Installed only after all properties are read, replacing the previous list.
            WatchedProperties = WatchedPropertiesNew;
            return this;
        }
    }


    /// <summary>
    /// A watch for the properties of a particular alert set
    /// </summary>
    /// <exclude/>
    internal class AlertSetWatch : Message
    {
        /// <summary>
        /// The ID of the alert set affected by the watch.
        /// </summary>
        public string AlertSetId
        {
            // Returns null until set, since string fields default to null.
            get { return _AlertSetId; }
            set
            {
                // Marks the id as assigned, which the assert in SendTo requires before writing.
                _AlertSetId = value;
                _InternalUseOnlyHasSetAlertSetId = true;
            }
        }
        /// <summary>
        /// The alert set properties to watch
        /// </summary>
        public List<AlertSetProperty> WatchedProperties { get { return _WatchedProperties; } set { _WatchedProperties = value; } }
        protected string _AlertSetId;
        protected bool _InternalUseOnlyHasSetAlertSetId = false;
        /// <summary>
        /// The property list is not tracked by a has-set flag; it is always written, empty or not.
        /// </summary>
        protected List<AlertSetProperty> _WatchedProperties = new List<AlertSetProperty>();
        // Serialization methods.
        /// <summary>
        /// Send to ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Only the id is asserted; the property list has no such check.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
            writer.Write(AlertSetId);
            writer.Write(_WatchedProperties.Count);
            for(int i = 0; i < _WatchedProperties.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty t = _WatchedProperties[i];
                // Properties are written as Int32 values after their count, matching the unchecked
                // casts in ReadFrom.
                writer.Write((int)t);
            }
            return true;
        }
        /// <summary>
        /// Receive from ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // The id is read first, then the count, then that many Int32 property values.
            AlertSetId = reader.ReadString();
            int WatchedPropertiesCount = reader.ReadInt32();
            List<AlertSetProperty> WatchedPropertiesNew = new List<AlertSetProperty>();
            for(int i = 0; i < WatchedPropertiesCount; ++i)
            {
                // Any Int32 becomes an AlertSetProperty value, named or not.
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty WatchedPropertiesResult = (PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty)reader.ReadInt32();
                WatchedPropertiesNew.Add(WatchedPropertiesResult);
            }
            // Replaces the list in one step after the loop.
            WatchedProperties = WatchedPropertiesNew;
            return this;
        }
    }

    /// <summary>
    /// Adds and removes alert-watch filters. Each filter is a StatisticAlertWatchFilterKey written
    /// inline, and one optional trailing ExplicitMessageVersion follows.
    /// </summary>
    internal class StatisticAlertWatchReqRequest : Request
    {
        /// <summary>
        /// Both lists start empty and are always written, even with no entries.
        /// </summary>
        public List<StatisticAlertWatchFilterKey> FilterKeysToAdd { get { return _FilterKeysToAdd; } set { _FilterKeysToAdd = value; } }
        public List<StatisticAlertWatchFilterKey> FilterKeysToRemove { get { return _FilterKeysToRemove; } set { _FilterKeysToRemove = value; } }
        private const int DefaultValueForExplicitMessageVersion = 0;
        /// <summary>
        /// Optional: written only after the setter runs, and read back only if bytes remain.
        /// </summary>
        public int ExplicitMessageVersion
        {
            get { return _ExplicitMessageVersion; }
            set
            {
                _ExplicitMessageVersion = value;
                _InternalUseOnlyHasSetExplicitMessageVersion = true;
            }
        }

        protected List<StatisticAlertWatchFilterKey> _FilterKeysToAdd = new List<StatisticAlertWatchFilterKey>();
        protected List<StatisticAlertWatchFilterKey> _FilterKeysToRemove = new List<StatisticAlertWatchFilterKey>();
        protected int _ExplicitMessageVersion;
        protected bool _InternalUseOnlyHasSetExplicitMessageVersion = false;
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticAlertWatchReq; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The adds list precedes the removes list; each is count-prefixed.
            writer.Write(_FilterKeysToAdd.Count);
            for(int i = 0; i < _FilterKeysToAdd.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.StatisticAlertWatchFilterKey t = _FilterKeysToAdd[i];
                // Each key checks its own fields are set before writing them.
                t.SendTo(session, writer);
            }
            writer.Write(_FilterKeysToRemove.Count);
            for(int i = 0; i < _FilterKeysToRemove.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.StatisticAlertWatchFilterKey t = _FilterKeysToRemove[i];
                t.SendTo(session, writer);
            }
            // With only one optional field, the flag is still true when checked, so the assert is
            // always given true here.
            bool lastOptionalFieldWritten = true;
            if (_InternalUseOnlyHasSetExplicitMessageVersion)
            {
                AssertIsAllowedToSendOptionalField(lastOptionalFieldWritten, "ExplicitMessageVersion");
                writer.Write(ExplicitMessageVersion);
            }
            else
            {
                lastOptionalFieldWritten = false;
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal StatisticAlertWatchReqRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Each filter key is parsed by its own ReadFrom, consuming exactly two strings per
            // key.
            int FilterKeysToAddCount = reader.ReadInt32();
            List<StatisticAlertWatchFilterKey> FilterKeysToAddNew = new List<StatisticAlertWatchFilterKey>();
            for(int i = 0; i < FilterKeysToAddCount; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.StatisticAlertWatchFilterKey FilterKeysToAddResult = new StatisticAlertWatchFilterKey();
                FilterKeysToAddResult.ReadFrom(session, reader);
                FilterKeysToAddNew.Add(FilterKeysToAddResult);
            }
            FilterKeysToAdd = FilterKeysToAddNew;
            // The remove count is read only after all added keys are consumed, so a miscounted add
            // list shifts everything that follows.
            int FilterKeysToRemoveCount = reader.ReadInt32();
            List<StatisticAlertWatchFilterKey> FilterKeysToRemoveNew = new List<StatisticAlertWatchFilterKey>();
            for(int i = 0; i < FilterKeysToRemoveCount; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.StatisticAlertWatchFilterKey FilterKeysToRemoveResult = new StatisticAlertWatchFilterKey();
                FilterKeysToRemoveResult.ReadFrom(session, reader);
                FilterKeysToRemoveNew.Add(FilterKeysToRemoveResult);
            }
            FilterKeysToRemove = FilterKeysToRemoveNew;
            // Presence is decided by bytes remaining: if the stream ends after the remove list,
            // the version stays 0 with its flag off.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                ExplicitMessageVersion = reader.ReadInt32();
            }
            return this;
        }
    }

    /// <summary>
    /// The reply to StatisticAlertWatchReqRequest, with the same message id. It carries nothing
    /// beyond the base Response header.
    /// </summary>
    internal class StatisticAlertWatchReqResponse : Response
    {
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_StatisticAlertWatchReq; } }
        // Serialization methods.
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Header only; the result is the base write's outcome.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal StatisticAlertWatchReqResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Both branches return this instance unchanged, since there is no body to read with or
            // without an error.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }

    /// <summary>
    /// Starts watches on specific alert sets, each one an AlertSetWatch with an id and its list of
    /// properties. It uses the AlertSetStartWatch message id.
    /// </summary>
    internal class AlertSetStartWatchRequest : Request
    {
        public List<AlertSetWatch> AlertSetWatches { get { return _AlertSetWatches; } set { _AlertSetWatches = value; } }
        protected List<AlertSetWatch> _AlertSetWatches = new List<AlertSetWatch>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Count first, then each watch writes its id, its own property count and its
            // properties inline.
            writer.Write(_AlertSetWatches.Count);
            for(int i = 0; i < _AlertSetWatches.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetWatch t = _AlertSetWatches[i];
                // Each watch asserts its AlertSetId is set before writing it.
                t.SendTo(session, writer);
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal AlertSetStartWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Each watch is rebuilt by AlertSetWatch.ReadFrom, which consumes one string plus a
            // count-prefixed run of Int32 values.
            int AlertSetWatchesCount = reader.ReadInt32();
            List<AlertSetWatch> AlertSetWatchesNew = new List<AlertSetWatch>();
            for(int i = 0; i < AlertSetWatchesCount; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetWatch AlertSetWatchesResult = new AlertSetWatch();
                AlertSetWatchesResult.ReadFrom(session, reader);
                AlertSetWatchesNew.Add(AlertSetWatchesResult);
            }
            // Replaces the list only after every watch has been parsed.
            AlertSetWatches = AlertSetWatchesNew;
            return this;
        }
    }

    /// <summary>
    /// The reply to AlertSetStartWatchRequest; it carries the same message id. The body is a list
    /// of strings, one per alert set.
    /// </summary>
    internal class AlertSetStartWatchResponse : Response
    {
        public List<string> AlertSetXml { get { return _AlertSetXml; } set { _AlertSetXml = value; } }
        protected List<string> _AlertSetXml = new List<string>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_AlertSetStartWatch; } }
        // Serialization methods.
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Written regardless of the error state in the header.
            writer.Write(_AlertSetXml.Count);
            for(int i = 0; i < _AlertSetXml.Count; ++i)
            {
                String t = _AlertSetXml[i];
                writer.Write(t);
            }
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal AlertSetStartWatchResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // On an error header, AlertSetXml keeps its previous contents, initially empty.
            if (Error.IsInError)
            {
                return this;
            }
            // Zero or a negative count leaves an empty list.
            int AlertSetXmlCount = reader.ReadInt32();
            List<String> AlertSetXmlNew = new List<String>();
            for(int i = 0; i < AlertSetXmlCount; ++i)
            {
                string AlertSetXmlResult = reader.ReadString();
                AlertSetXmlNew.Add(AlertSetXmlResult);
            }
            AlertSetXml = AlertSetXmlNew;
            return this;
        }
    }
    /// <summary>
    /// Changes existing alert-set watches under the AlertSetChangeWatch message id. Its body layout
    /// matches AlertSetStartWatchRequest exactly.
    /// </summary>
    internal class AlertSetChangeWatchRequest : Request
    {
        public List<AlertSetWatch> AlertSetWatches { get { return _AlertSetWatches; } set { _AlertSetWatches = value; } }
        protected List<AlertSetWatch> _AlertSetWatches = new List<AlertSetWatch>();
        // TB request/response/etc. message ID methods.
        /// <summary>
        /// ThinBridge message id
        /// </summary>
        public override int ThinBridgeMessageId { get { return InternalThinManagerEventIds.eThinManagerReq_AlertSetChangeWatch; } }
        // Serialization methods.
        /// <summary>
        /// Sends the request to the ThinBridge notifier.
        /// </summary>
        public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // Same count-prefixed run of inline AlertSetWatch bodies as the start request.
            writer.Write(_AlertSetWatches.Count);
            for(int i = 0; i < _AlertSetWatches.Count; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetWatch t = _AlertSetWatches[i];
                t.SendTo(session, writer);
            }
            return true;
        }
        /// <summary>
        /// Receives the request from the ThinBridge notifier.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal AlertSetChangeWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Parsing mirrors SendTo: the count, then one AlertSetWatch per entry.
            int AlertSetWatchesCount = reader.ReadInt32();
            List<AlertSetWatch> AlertSetWatchesNew = new List<AlertSetWatch>();
            for(int i = 0; i < AlertSetWatchesCount; ++i)
            {
                PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetWatch AlertSetWatchesResult = new AlertSetWatch();
                AlertSetWatchesResult.ReadFrom(session, reader);
                AlertSetWatchesNew.Add(AlertSetWatchesResult);
            }
            // Installed in one step after the loop, replacing any earlier list.
            AlertSetWatches = AlertSetWatchesNew;
            return this;
        }
    }


}
