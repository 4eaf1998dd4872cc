/*
 * Keeps a local cache of one interaction's attributes and relays server events about that
 * interaction to its Interaction watchers. Watch, unwatch and fetch requests go out as messages
 * through InteractionsManager.Session. Incoming string values are parsed into typed fields by
 * UpdateAttributeCacheImpl, and each field or group of fields has its own lock. The public getters
 * throw NotCachedException unless the matching key is watched, and they return copies of the
 * cached values. The raw Capabilities value is stored as received, and UpdateEffectiveCapabilities
 * then turns it into EffectiveCapabilities, masking it when the session has no effective station.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Attributes;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Supplies the wire calls, parsing and event dispatch for the inherited watch machinery:
    /// IsAttributeWatched, UpdateAttributeCache, GetInterestedWatchers and GetManagedWatchersCopy
    /// are called here but defined in WatchedAttributeCache.
    /// </summary>
    internal class InteractionCache : WatchedAttributeCache
    {
        #region Private Members

        /// <summary>
        /// Passes Interaction and InteractionQueueCache as the types the base class works with. The
        /// two nested trace scopes attach the session and the interaction wire id to the status
        /// trace, and both are closed before the constructor returns.
        /// </summary>
        public InteractionCache(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, typeof(Interaction), typeof(InteractionQueueCache))
        {
            using (TraceContext.SessionIdFromSession(interactionsManager.Session))
            {
                using (TraceContext.InteractionId.create(interactionId.WireId))
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                    _InteractionId = interactionId;
                }
            }
        }
        /// <summary>
        /// Server capabilities after conversion and, when there is no effective station, after
        /// masking. In this file it is written only by UpdateEffectiveCapabilities, and it keeps
        /// its last value when an update is skipped.
        /// </summary>
        internal InteractionCapabilities EffectiveCapabilities { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Complement of 0x100, so ANDing with it clears that one bit and leaves every other bit as
        /// it was.
        /// </summary>
        private const InteractionCapabilities _DefaultMaskedCapabilities = ~(InteractionCapabilities)0x100;

        /// <summary>
        /// Complement of 0xBA109, so ANDing with it clears each bit set in that value.
        /// </summary>
        private const InteractionCapabilities _MaskedCallCapabilities = ~(InteractionCapabilities)0xBA109;
        private readonly InteractionId _InteractionId;
        /// <summary>
        /// Interaction types whose capabilities update is skipped entirely when the session has no
        /// effective station.
        /// </summary>
        private static readonly List<InteractionType> _IgnoreCapabilitiesForInteractionTypes = new List<InteractionType> { InteractionType.WorkItem };
        /// <summary>
        /// Per-type mask applied when there is no effective station. A type missing from this table
        /// falls back to _DefaultMaskedCapabilities.
        /// </summary>
        private static readonly Dictionary<InteractionType, InteractionCapabilities> _StationlessMaskedCapabilities = new Dictionary<InteractionType, InteractionCapabilities> { { InteractionType.Call, _MaskedCallCapabilities } };

        // local cache values that are not stored on the server.
        private List<InteractionMonitor> _Monitors = new List<InteractionMonitor>();
        /// <summary>
        /// Each list object is also the lock its getter takes while copying it. An update replaces
        /// the whole list with a freshly parsed one instead of editing it in place.
        /// </summary>
        private List<InteractionMonitor> _SupervisorMonitors = new List<InteractionMonitor>();
        private List<InteractionRecord> _Recorders = new List<InteractionRecord>();
        private List<InteractionRecord> _SupervisorRecorders = new List<InteractionRecord>();
        private List<RelatedSnippetRecording> _RelatedSnippetRecordings = new List<RelatedSnippetRecording>();
        /// <summary>
        /// Both time fields share _ConcreteTimeLock. Each holds default(DateTime) until a non-empty
        /// value that can be parsed arrives.
        /// </summary>
        private DateTime _InitiationTime;
        private DateTime _DisconnectionTime;
        /// <summary>
        /// Raw bit field exactly as the server sent it. It is 0 when defaults are applied, and it
        /// is never masked; masking happens only when EffectiveCapabilities is derived.
        /// </summary>
        private long _Capabilities;
        private InteractionType _InteractionType;
        /// <summary>
        /// Separate lock objects, so readers of times, capabilities and type do not block one
        /// another.
        /// </summary>
        private readonly object _ConcreteTimeLock = new object();
        private readonly object _ConcreteCapabilitiesLock = new object();
        private readonly object _ConcreteObjectTypeLock = new object();
        #endregion

        #region Public Properties

        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }

        /// <summary>
        /// Returns a new array on every call. Callers cannot change the cache through it, and later
        /// updates do not change an array already handed out.
        /// </summary>
        public InteractionMonitor[] Monitors
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.Monitors) == false)
                {
                    throw new NotCachedException("Monitors");
                }

                lock (_Monitors)
                {
                    return _Monitors.ToArray();
                }
            }
        }

        public InteractionMonitor[] SupervisorMonitors
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.MonitorsSupv) == false)
                {
                    throw new NotCachedException("SupervisorMonitors");
                }

                lock (_SupervisorMonitors)
                {
                    return _SupervisorMonitors.ToArray();
                }
            }
        }

        public InteractionRecord[] Recorders
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.Recorders) == false)
                {
                    throw new NotCachedException("Recorders");
                }

                lock (_Recorders)
                {
                    return _Recorders.ToArray();
                }
            }
        }

        public InteractionRecord[] SupervisorRecorders
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.RecordersSupv) == false)
                {
                    throw new NotCachedException("SupervisorRecorders");
                }

                lock (_SupervisorRecorders)
                {
                    return _SupervisorRecorders.ToArray();
                }
            }
        }

        public RelatedSnippetRecording[] RelatedSnippetRecordings
        {
            get
            {
                // Looks up its key by name with AttributeKey.GetKey. UpdateAttributeCacheImpl
                // likewise matches this attribute by Name rather than by a static key instance.
                if (IsAttributeWatched(AttributeKey.GetKey(InteractionAttributeName.RelatedSnippetRecordings)) == false)
                {
                    throw new NotCachedException("RelatedSnippetRecordings");
                }

                lock (_RelatedSnippetRecordings)
                {
                    return _RelatedSnippetRecordings.ToArray();
                }
            }
        }

        /// <summary>
        /// Yields default(DateTime) when the server value was empty or could not be converted (see
        /// ParseDateTime).
        /// </summary>
        public DateTime InitiationTime
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.InitiationTime) == false)
                {
                    throw new NotCachedException("InitiationTime");
                }

                lock (_ConcreteTimeLock)
                {
                    return _InitiationTime;
                }
            }
        }

        /// <summary>
        /// Backed by the TerminationTime key, which is why the watch check uses that key and not a
        /// key named after this property.
        /// </summary>
        public DateTime DisconnectionTime
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.TerminationTime) == false)
                {
                    throw new NotCachedException("DisconnectionTime");
                }

                lock (_ConcreteTimeLock)
                {
                    return _DisconnectionTime;
                }
            }
        }

        /// <summary>
        /// Exposes the raw server value, not EffectiveCapabilities.
        /// </summary>
        public Int64 Capabilities
        {
            get
            {
                if (IsAttributeWatched(AttributeKey.Capabilities) == false)
                {
                    throw new NotCachedException("Capabilities");
                }

                lock (_ConcreteCapabilitiesLock)
                {
                    return _Capabilities;
                }
            }
        }

        public InteractionType InteractionType
        {
            get
            {
                // Backed by the ObjectType key, which is also the name given to the thrown
                // exception.
                if (IsAttributeWatched(AttributeKey.ObjectType) == false)
                {
                    throw new NotCachedException("ObjectType");
                }

                lock (_ConcreteObjectTypeLock)
                {
                    return _InteractionType;
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sends a WatchInteractionAttributes request made of the value 1, the interaction wire id
        /// and the keys. The response holds one error block followed by an error list, and both are
        /// read in that order; an error in either throws. Returning null means there is no
        /// follow-up action. Any exception is traced with the instance id and rethrown.
        /// </summary>
        protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    TraceTopics.Interactions.status("[{}], InstanceId={}", StreamHelpers.TraceArray("attributeKeys=", attributeKeys), _InstanceId);

                    InteractionsManager.Session.CheckSession();

                    Message msg = InteractionsManager.Session.CreateMessage(InteractionsMethod.WatchInteractionAttributes);
                    // The value 1 followed by the wire id is the same prefix used by
                    // ChangeWatchedAttributesImpl and StopWatchingImpl, but not by
                    // FetchAttributeValuesImpl.
                    msg.Payload.Writer.Write(1).Write(_InteractionId.WireId);
                    AttributeKey.WriteKeys(msg.Payload.Writer, attributeKeys);

                    Message response = InteractionsManager.Session.SendMessage(msg);
                    StreamErrorInformation.ReadAndThrowIfError(InteractionsManager.Session.CultureInfo, response.Payload.Reader);
                    StreamErrorInformation.ReadListAndThrowIfError(InteractionsManager.Session.CultureInfo, response.Payload.Reader);
                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses the same WatchInteractionAttributes request as StartWatchingImpl, with the new key
        /// set.
        /// </summary>
        protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
        {
            using (TraceTopics.Interactions.scope())
            {
                // A change that only removes keys is dropped without a message while the
                // connection is not Up. A change that adds keys still goes on to CheckSession and
                // the send.
                if ((removeOnly) && (InteractionsManager.Session.ConnectionState != Connection.ConnectionState.Up))
                {
                    TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}", _InstanceId);
                    return null;
                }

                try
                {
                    TraceTopics.Interactions.status("[{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", attributeKeys), _InstanceId);
                    InteractionsManager.Session.CheckSession();

                    Message msg = InteractionsManager.Session.CreateMessage(InteractionsMethod.WatchInteractionAttributes);
                    msg.Payload.Writer.Write(1).Write(_InteractionId.WireId);
                    AttributeKey.WriteKeys(msg.Payload.Writer, attributeKeys);
                    // Unlike StartWatchingImpl, this path does not read the error list. It relies
                    // on the single-call error check.
                    InteractionsManager.Session.SendMessageAndThrowIfError(msg);
                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends UnwatchInteractionAttributes carrying only the wire id, with no keys. When the
        /// connection is not Up, nothing is sent and no error is raised.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            using (TraceTopics.Interactions.scope())
            {
                if (InteractionsManager.Session.ConnectionState != Connection.ConnectionState.Up)
                {
                    TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}", _InstanceId);
                    return;
                }

                try
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    Message msg = InteractionsManager.Session.CreateMessage(InteractionsMethod.UnwatchInteractionAttributes);
                    msg.Payload.Writer.Write(1).Write(_InteractionId.WireId);

                    InteractionsManager.Session.SendMessageAndThrowIfError(msg);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Only watchers that are Interaction objects are notified; any other watcher object is
        /// ignored. The event args carry the names of the updated keys.
        /// </summary>
        protected override void NotifyAttributesUpdatedImpl(object watcher, IEnumerable<AttributeKey> attributeKeys)
        {
            Interaction interaction = watcher as Interaction;
            if (interaction != null)
            {
                var args = new AttributesEventArgs(attributeKeys.Select(attr => attr.Name).ToList());
                interaction.OnAttributesChanged(args);
            }
        }

        /// <summary>
        /// The request is the wire id followed directly by the keys, without the leading 1 used by
        /// the watch requests. The names and values returned from ReadAttributes are index-aligned
        /// parallel arrays.
        /// </summary>
        protected override void FetchAttributeValuesImpl(AttributeKey[] requestedAttributeNames, out AttributeKey[] retrievedAttributeNames, out string[] retrievedAttributeValues)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    TraceTopics.Interactions.status("[{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", requestedAttributeNames), _InstanceId);

                    InteractionsManager.Session.CheckSession();

                    Message msg = InteractionsManager.Session.CreateMessage(InteractionsMethod.GetInteractionAttributes);
                    msg.Payload.Writer.Write(_InteractionId.WireId);
                    AttributeKey.WriteKeys(msg.Payload.Writer, requestedAttributeNames);

                    Message response = InteractionsManager.Session.SendMessageAndThrowIfError(msg);
                    AttributeKey.ReadAttributes(response.Payload.Reader, out retrievedAttributeNames, out retrievedAttributeValues);

                    // Trace values are built only when note-level tracing is on. They go through
                    // SensitiveAttributeDataContext before being logged.
                    if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                    {
                        var traceAttributeValues = AttributeKey.ToTraceValues(InteractionsManager.SensitiveAttributeDataContext, retrievedAttributeNames, retrievedAttributeValues);
                        TraceTopics.Interactions.note("Names=>Values=({})", traceAttributeValues);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Chooses the field to update by key; a key not listed here is ignored. isSettingDefaults
        /// matters only for Capabilities, which becomes 0, and ObjectType, which becomes None.
        /// Every other key parses attributeValue as given, so the list keys need a non-null string
        /// because their parsers read its Length.
        /// </summary>
        protected override void UpdateAttributeCacheImpl(AttributeKey attributeKey, string attributeValue, bool isSettingDefaults)
        {
            if (attributeKey.Equals(AttributeKey.Monitors))
            {
                lock (_Monitors)
                {
                    _Monitors = ParseMonitors(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.MonitorsSupv))
            {
                lock (_SupervisorMonitors)
                {
                    _SupervisorMonitors = ParseMonitors(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.Recorders))
            {
                lock (_Recorders)
                {
                    _Recorders = ParseRecorders(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.RecordersSupv))
            {
                lock (_SupervisorRecorders)
                {
                    _SupervisorRecorders = ParseRecorders(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.InitiationTime))
            {
                lock (_ConcreteTimeLock)
                {
                    _InitiationTime = ParseDateTime(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.TerminationTime))
            {
                lock (_ConcreteTimeLock)
                {
                    _DisconnectionTime = ParseDateTime(attributeValue);
                }
            }
            else if (attributeKey.Equals(AttributeKey.Capabilities))
            {
                lock (_ConcreteCapabilitiesLock)
                {
                    _Capabilities = isSettingDefaults ? 0 : ParseInt64(attributeValue);
                }
                // Called after the capabilities lock is released. It reads _InteractionType as it
                // stands now, so if ObjectType arrives later in the same batch, the mask chosen
                // here reflects the previous type.
                UpdateEffectiveCapabilities(InteractionsManager.Session.HasEffectiveStation);
            }
            else if (attributeKey.Equals(AttributeKey.ObjectType))
            {
                lock (_ConcreteObjectTypeLock)
                {
                    _InteractionType = isSettingDefaults ? InteractionType.None : Interaction.ToInteractionType(attributeValue);
                }
            }
            else if (attributeKey.Name == InteractionAttributeName.RelatedSnippetRecordings)
            {
                lock (_RelatedSnippetRecordings)
                {
                    _RelatedSnippetRecordings = ParseRelatedSnippetRecordings(attributeValue);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends a typed InitiateSecureInputRequest and returns the TransactionId from the
        /// response. FormFields is cast with "as", so any form-field collection that is not a
        /// Dictionary&lt;string, string&gt; is sent as null.
        /// </summary>
        public string InitiateSecureInputImpl(SecureInputParameters secureInputParameters)
        {
            InteractionsManager.Session.CheckSession();

            InitiateSecureInputRequest request = new InitiateSecureInputRequest()
            {
                InteractionId = _InteractionId.WireId,
                IvrHandlerName = secureInputParameters.IvrHandlerName,
                FormFields = secureInputParameters.FormFields as Dictionary<string, string>
            };

            InitiateSecureInputResponse response = InteractionsManager.Session
                .SendMessageAndThrowIfError<InitiateSecureInputRequest, InitiateSecureInputResponse>(request);
            return response.TransactionId;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Fetches values straight from the server and stores only the Capabilities value, without
        /// going through UpdateAttributeCache. That means EffectiveCapabilities is not recomputed
        /// here and no watcher is notified.
        /// </summary>
        internal void FetchCabapibilityValueImpl(AttributeKey[] requestedAttributeNames)
        {
            using (TraceTopics.Interactions.scope())
            {
                AttributeKey[] retrievedAttributeNames;
                string[] retrievedAttributeValues;
                FetchAttributeValuesImpl(requestedAttributeNames, out retrievedAttributeNames, out retrievedAttributeValues);

                // The names and values must be index-aligned. If the counts differ, an error is
                // traced and nothing is stored.
                if (retrievedAttributeNames.Length == retrievedAttributeValues.Length)
                {
                    for (int i = 0; i < retrievedAttributeNames.Length; ++i)
                    {
                        var retrievedAttribute = retrievedAttributeNames[i];
                        var value = retrievedAttributeValues[i];

                        if (retrievedAttribute.Equals(AttributeKey.Capabilities))
                        {
                            lock (_ConcreteCapabilitiesLock)
                            {
                                _Capabilities = ParseInt64(value);
                            }
                        }
                    }
                }
                else
                {
                    TraceTopics.Interactions.error("something must have got corrupted while receiving response from session manager");
                }
            }
        }

        /// <summary>
        /// Applies a server push of changed attributes. The cache is updated before any handler
        /// runs, so handlers already read the new values through the getters.
        /// </summary>
        internal void HandleInteractionUpdated(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                AttributeKey[] attributeKeys;
                string[] attributeValues;

                AttributeKey.ReadAttributes(message.Payload.Reader, out attributeKeys, out attributeValues);
                if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    var traceAttributeValues = AttributeKey.ToTraceValues(InteractionsManager.SensitiveAttributeDataContext, attributeKeys, attributeValues);
                    TraceTopics.Interactions.note("Names=>Values=({})", traceAttributeValues);
                }
                UpdateAttributeCache(attributeKeys, attributeValues);

                try
                {
                    // One args object lists every key in the message and is shared by all notified
                    // watchers, even a watcher interested in only some of those keys.
                    var args = new AttributesEventArgs(attributeKeys.Select(key => key.Name).ToList());

                    var changedKeys = new HashSet<AttributeKey>(attributeKeys);
                    // Only watchers interested in at least one changed key are selected. A null
                    // result means there is no one to notify, and null keys are skipped.
                    var interestedWatchers = GetInterestedWatchers(changedKeys);

                    if (interestedWatchers != null)
                    {
                        foreach (Interaction interaction in interestedWatchers.Keys)
                        {
                            if (interaction != null)
                            {
                                interaction.OnAttributesChanged(args);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Parses a '|'-separated list of entries of the form user[:suffix...]. For example,
        /// "u1:&lt;coached&gt;|u2" yields u1 as Coach and u2 as Monitor. An empty string gives an
        /// empty list, and an empty entry, as in "u1||u2", still adds a monitor with an empty user.
        /// </summary>
        private static List<InteractionMonitor> ParseMonitors(string attributeValue)
        {
            var monitors = new List<InteractionMonitor>();

            if (attributeValue.Length > 0)
            {
                string[] split = attributeValue.Split('|');

                foreach (var monitor in split)
                {
                    bool blending = false;

                    string user;
                    var suffixes = ParseSuffix(monitor, out user);

                    // The suffix is compared to MonitorCoached ignoring case. Any other suffix is
                    // traced as a warning and otherwise ignored.
                    foreach (var suffix in suffixes)
                    {
                        var unknown = true;
                        if (string.Compare(suffix, InteractionAttributeValue.MonitorCoached, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            blending = true;
                            unknown = false;
                        }

                        if (unknown)
                        {
                            TraceTopics.Interactions.warning("Unknown recorder suffix '{0}' encountered.", suffix);
                        }
                    }

                    var type = blending ? InteractionMonitorType.Coach : InteractionMonitorType.Monitor;

                    var newMonitor = new InteractionMonitor(user, type);
                    monitors.Add(newMonitor);
                }
            }

            return monitors;
        }

        /// <summary>
        /// Same entry format as ParseMonitors. Here the paused and intercom suffixes set two
        /// independent flags, so "u1:&lt;paused&gt;:&lt;intercom&gt;" yields a record with both
        /// flags true, and a bare "u1" yields both false.
        /// </summary>
        private static List<InteractionRecord> ParseRecorders(string attributeValue)
        {
            var recorders = new List<InteractionRecord>();

            if (attributeValue.Length > 0)
            {
                string[] split = attributeValue.Split('|');

                foreach (var recorder in split)
                {
                    bool paused = false;
                    bool intercom = false;

                    string user;
                    var suffixes = ParseSuffix(recorder, out user);

                    foreach (var suffix in suffixes)
                    {
                        var unknown = true;
                        if (string.Compare(suffix, InteractionAttributeValue.RecorderPaused, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            paused = true;
                            unknown = false;
                        }
                        if (string.Compare(suffix, InteractionAttributeValue.RecorderIntercom, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            intercom = true;
                            unknown = false;
                        }

                        if (unknown)
                        {
                            TraceTopics.Interactions.warning("Unknown recorder suffix '{0}' encountered.", suffix);
                        }
                    }

                    var newRecorder = new InteractionRecord(user, paused, intercom);
                    recorders.Add(newRecorder);
                }
            }

            return recorders;
        }

        /// <summary>
        /// Reads the '|'-separated fields as consecutive triples of id, user and display name. For
        /// example, "a|b|c|d" yields (a, b, c) and then (d, "", ""), so a short final group is
        /// padded with empty strings.
        /// </summary>
        private static List<RelatedSnippetRecording> ParseRelatedSnippetRecordings(string attributeValue)
        {
            var retList = new List<RelatedSnippetRecording>();

            if (attributeValue.Length > 0)
            {
                string[] split = attributeValue.Split('|');
                var iterations = split.GetLength(0); 

                for (uint i = 0; i < iterations; i++)
                {
                    var id = split[i];
                    var user = String.Empty;
                    var displayName = String.Empty;

                    // Together with the loop's own increment, these two increments move i forward
                    // by three per record.
                    i++;
                    if (i < iterations)
                    {
                        user = split[i];
                    }

                    i++;
                    if (i < iterations)
                    {
                        displayName = split[i];
                    }

                    retList.Add(new RelatedSnippetRecording(id, user, displayName));
                }
            }

            return retList;
        }

        /// <summary>
        /// Splits on ':' and drops empty pieces. The first piece, trimmed, is the user; the
        /// remaining pieces are returned untrimmed as suffixes. For example, " u1 :p" gives user
        /// "u1" and suffixes ["p"], while "::" gives an empty user and no suffixes. A suffix with
        /// surrounding spaces will not match the constants it is compared with.
        /// </summary>
        private static IEnumerable<string> ParseSuffix(string text, out string user)
        {
            user = string.Empty;
            var suffixes = new List<string>();

            if (string.IsNullOrEmpty(text))
            {
                return suffixes;
            }

            string[] entries = text.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

            if (entries.Length == 1)
            {
                user = entries[0].Trim();
            }
            else if (entries.Length > 1)
            {
                user = entries[0].Trim();

                string[] otherSuffixes = new string[entries.Length - 1];
                Array.Copy(entries, 1, otherSuffixes, 0, otherSuffixes.Length);
                suffixes.AddRange(otherSuffixes);
            }

            return suffixes;
        }

        /// <summary>
        /// Converts a UTC string to local time through the session. A null or empty value, or a
        /// failed conversion, gives default(DateTime); a failure is also traced.
        /// </summary>
        private DateTime ParseDateTime(string attributeValue)
        {
            if (String.IsNullOrEmpty(attributeValue))
            {
                return new DateTime();
            }

            DateTime time;
            try
            {
                time = InteractionsManager.Session.UtcStringToLocalTime(attributeValue);
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e, "Error converting date [{}] to DateTime, defaulting to new DateTime()", attributeValue);
                time = new DateTime();
            }

            return time;
        }

        /// <summary>
        /// TryParse leaves result at 0 when the text is null, is not numeric or overflows Int64, so
        /// each of those cases yields 0 without an exception.
        /// </summary>
        private Int64 ParseInt64(string attributeValue)
        {
            Int64 result = 0;

            try
            {
                Int64.TryParse(attributeValue, out result);
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e, "Error converting value [{}] to Int64", attributeValue);
            }

            return result;
        }

        /// <summary>
        /// The message payload is not read. Each non-null watcher in the copy returned by
        /// GetManagedWatchersCopy receives OnDeallocated.
        /// </summary>
        internal void HandleInteractionDeallocated(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                var watcherCopy = GetManagedWatchersCopy<Interaction>();

                foreach (var interaction in watcherCopy)
                {
                    if (interaction != null)
                    {
                        interaction.OnDeallocated(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as deallocation, but raises OnLostRights.
        /// </summary>
        internal void HandleInteractionLostRights(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                var watcherCopy = GetManagedWatchersCopy<Interaction>();

                foreach (var interaction in watcherCopy)
                {
                    if (interaction != null)
                    {
                        interaction.OnLostRights(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The payload carries the new interaction id as a UInt32. Each non-null watcher is told
        /// about the morph with args built from the result of its own CreateInteraction call for
        /// that id. Any failure, including a failure to read the payload, is traced and rethrown.
        /// </summary>
        internal void HandleInteractionMorphed(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    var intId = message.Payload.Reader.ReadUInt32();
                    TraceTopics.Interactions.status("New intId={}, InstanceId={}", intId, _InstanceId);

                    var watcherCopy = GetManagedWatchersCopy<Interaction>();

                    foreach(var interaction in watcherCopy)
                    {
                        if (interaction != null)
                        {
                            // We need to create a whole new Interaction for this interaction id.
                            var newInteraction = InteractionsManager.CreateInteraction(new InteractionId(intId));
                            var args = new InteractionEventArgs(newInteraction);

                            interaction.OnMorphed(args);
                        }
                    }


                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The payload carries the remote file name. Only watchers that are CallInteraction objects
        /// are notified; others, and null entries, are skipped.
        /// </summary>
        internal void HandleInteractionPlayWaveResult(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    var remoteFileName = message.Payload.Reader.ReadString();
                    TraceTopics.Interactions.status("remoteFileName={}, InstanceId={}", remoteFileName, _InstanceId);

                    var watcherCopy = GetManagedWatchersCopy<Interaction>();

                    foreach (var interaction in watcherCopy)
                    {
                        var callInteraction = interaction as CallInteraction;
                        if (callInteraction != null)
                        {
                            callInteraction.OnPlayWaveAudioComplete(remoteFileName);
                        }
                    }

                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// A new BinaryReader is built over the payload's base stream. It reads a start marker, a
        /// GUID snippet id and an end marker, in that order, before any watcher is called, so a
        /// malformed payload throws before anyone is notified. Each watcher gets its own args
        /// object.
        /// </summary>
        internal void HandleRecordingSnippetCreated(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    var reader = new BinaryReader(message.Payload.Reader.BaseStream);
                    reader.ReadMarkerStart();
                    var snippetId = reader.ReadGuid();
                    reader.ReadMarkerEnd();

                    var watcherCopy = GetManagedWatchersCopy<Interaction>();

                    foreach (var interaction in watcherCopy)
                    {
                        if (interaction != null)
                        {
                            interaction.OnRecordingSnippetCreated(new RecordingSnippetCreatedEventArgs(snippetId));
                        }
                    }

                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true only when EffectiveCapabilities actually changed. Without an effective
        /// station, a type listed in _IgnoreCapabilitiesForInteractionTypes returns false and keeps
        /// its old value. Otherwise the raw bits are converted using the session's feature version
        /// settings and, only when there is no station, ANDed with the type's mask. For example, a
        /// Call with no station loses every bit set in 0xBA109, while any call with a station keeps
        /// all converted bits.
        /// </summary>
        internal bool UpdateEffectiveCapabilities(bool hasEffectiveStation)
        {
            TraceTopics.Interactions.note("Invoked. InstanceId={}", _InstanceId);

            if (!hasEffectiveStation
                && _IgnoreCapabilitiesForInteractionTypes.Contains(_InteractionType))
            {
                TraceTopics.Interactions.verbose("Ignoring capabilities update for '{0}'.",
                    _InteractionType);
                return false;
            }

            bool isUpdated = false;
            InteractionCapabilities maskedCapabilities;
            if (!_StationlessMaskedCapabilities.TryGetValue(_InteractionType, out maskedCapabilities))
            {
                // Default mask
                maskedCapabilities = _DefaultMaskedCapabilities;
            }

            try
            {
                InteractionCapabilities prevCapabilities = EffectiveCapabilities;
                InteractionCapabilities serverCapabilities = Interaction.ToInteractionCapability(_Capabilities, this.InteractionsManager.Session.FeatureVersionSettings);
                InteractionCapabilities newCapabilities = serverCapabilities;
                
                if (!hasEffectiveStation)
                {
                    newCapabilities &= maskedCapabilities;
                }
                if (newCapabilities != prevCapabilities)
                {
                    EffectiveCapabilities = newCapabilities;
                    isUpdated = true;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }

            return isUpdated;
        }

        /// <summary>
        /// Collects the watchers interested in Capabilities, keeps only those that are Interaction
        /// objects, and raises OnAttributesChanged on each with the caller's args passed through
        /// unchanged.
        /// </summary>
        internal void RaiseCapabilitiesOnAttributesChanged(AttributesEventArgs attributesEventArgs)
        {
            TraceTopics.Interactions.note("Invoked. InstanceId={}", _InstanceId);
            // raise OnAttributesChanged for dependent attributes

            var capabilitiesAttr = new HashSet<AttributeKey>();
            capabilitiesAttr.Add(AttributeKey.Capabilities);

            foreach (var interaction in GetInterestedWatchers(capabilitiesAttr).Where((interestedWatcher) => interestedWatcher.Key is Interaction).Select((interestedWatcher) => interestedWatcher.Key as Interaction))
            {
                interaction.OnAttributesChanged(attributesEventArgs);
            }
        }
        #endregion
    }
}
