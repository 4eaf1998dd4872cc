/*
 * Ties one session's configuration API together. A session gets its manager through a
 * weak-reference cache. The manager builds its providers and legacy report list cache, then
 * registers handlers for admin object, prompt and legacy report list events. Configuration caches
 * are created lazily per object type by reflection and filed under an admin object type, so an
 * admin objects event reaches only the caches already created for its type. Prompt lists and
 * prompts register as watchers, the server is told to start or stop sending a prompt type's
 * changes as watchers come and go, and incoming prompt events are fanned out to them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Entry point of the configuration API for one session. It owns the configuration caches
    /// (one per configuration object type), the providers that talk to the server, the legacy
    /// report list and the prompt watches, and hands the server's configuration events to them.
    /// </summary>
    public class ConfigurationManager
    {
        #region Private Members

        /// <summary>
        /// These are the server event ids this manager handles. The admin objects handler tells
        /// found, added, updated and removed apart by comparing the message's event id with these
        /// four.
        /// </summary>
        private const int AdminObjectsFoundEventId = InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsFound;
        private const int AdminObjectsAddedEventId = InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded;
        private const int AdminObjectsUpdatedEventId = InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsUpdated;
        private const int AdminObjectsRemovedEventId = InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsRemoved;
        /// <summary>
        /// The prompt events share one handler, which reads a completed-action payload differently
        /// from the added, updated and deleted ones.
        /// </summary>
        private const int PromptActionCompletedEventId = InternalThinSessionEventIds.eThinSessionEvt_PromptActionCompleted;
        private const int PromptsAddedEventId = InternalThinSessionEventIds.eThinSessionEvt_PromptsAdded;
        private const int PromptsUpdatedEventId = InternalThinSessionEventIds.eThinSessionEvt_PromptsUpdated;
        private const int PromptsDeletedEventId = InternalThinSessionEventIds.eThinSessionEvt_PromptsDeleted;
        private const int LegacyReportListEventId = InternalThinSessionEventIds.eThinSessionEvt_LegacyReportList;

        /// <summary>
        /// These are the execute function name, its parameter names and the result attribute that
        /// PublishClientTemplate uses. They are sent to the server and read back as they stand.
        /// </summary>
        private const string _PublishClientTemplateFunctionName = "PublishClientTemplate";
        private const string _ClientTemplateIdParameter = "ClientTemplateId";
        private const string _ObjectTypeParameter = "ObjectType";
        private const string _ObjectIdsParameter = "ObjectIds";
        private const string _ApplicationIdParameter = "ApplicationId";
        private const string _ResultErrorAttribute = "error";

        /// <summary>
        /// GetInstance looks the session up here and creates a manager only when none is found for
        /// it.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, ConfigurationManager> _ConfigurationManagerCache
            = new ManagedWeakReferenceCache<Session, ConfigurationManager>(TraceTopics.Configuration);

        /// <summary>
        /// Maps each configuration object type to the cache class written for it, found once in
        /// this assembly.
        /// </summary>
        private static readonly Lazy<Dictionary<Type, Type>> _CacheTypes = new Lazy<Dictionary<Type, Type>>(FindCacheTypes);

        /// <summary>
        /// This id is traced with the manager's status and exception messages, so one manager's log
        /// lines can be told apart from another's.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly Session _Session;
        private readonly SessionConfigurationProvider _SessionConfigurationProvider;
        private readonly ParameterizedConfigurationProvider _ParameterizedConfigurationProvider;
        private readonly LegacyReportListCache _LegacyReportListCache;

        /// <summary>
        /// _Caches maps each configuration object type to its one cache instance.
        /// _CachesByAdminObjectType lists the same instances under the admin object type they were
        /// created for, which is how events find them. Both are guarded by locking _Caches.
        /// </summary>
        private readonly Dictionary<Type, object> _Caches = new Dictionary<Type, object>();
        private readonly Dictionary<InternalAdminObjectType, List<IConfigurationWatchedObjectsCache>> _CachesByAdminObjectType =
            new Dictionary<InternalAdminObjectType, List<IConfigurationWatchedObjectsCache>>();

        /// <summary>
        /// This holds the prompt lists watching for prompt changes, and several lists may share one
        /// prompt type. Access is guarded by locking the list itself.
        /// </summary>
        private readonly List<PromptList> _PromptListWatchers = new List<PromptList>();
        /// <summary>
        /// This holds the prompts waiting for action-completed events, with no duplicates. Access
        /// is guarded by locking the list itself.
        /// </summary>
        private readonly List<Prompt> _PromptActionWatchers = new List<Prompt>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a configuration manager for the session and starts listening for the server's
        /// configuration events.
        /// </summary>
        public ConfigurationManager(Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            using (TraceContext.SessionIdFromSession(session))
            using (TraceTopics.Configuration.scope())
            {
                _Session = session;
                _SessionConfigurationProvider = new SessionConfigurationProvider(this);
                _ParameterizedConfigurationProvider = new ParameterizedConfigurationProvider(this);
                _LegacyReportListCache = new LegacyReportListCache(this);

                TraceTopics.Configuration.status("Created ConfigurationManager. InstanceId={}", _InstanceId);

                // Registering the handlers last means none of them can run before the providers
                // and caches above exist. The legacy report list handler is bound to
                // _LegacyReportListCache here, which needs that cache to be set already.
                RegisterEventHandlers();
            }
        }

        /// <summary>
        /// Gets the configuration manager of the session, creating it on first use.
        /// </summary>
        public static ConfigurationManager GetInstance(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            // The factory runs only when the cache holds no manager for the session. It goes
            // through the public constructor, which registers the event handlers.
            return _ConfigurationManagerCache.GetOrCreate(session, () => new ConfigurationManager(session));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The session this manager reads and changes configuration through.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }

        #endregion

        #region Internal Properties

        internal InstanceId InstanceId
        {
            get { return _InstanceId; }
        }

        internal SessionConfigurationProvider SessionConfigurationProvider
        {
            get { return _SessionConfigurationProvider; }
        }

        internal ParameterizedConfigurationProvider ParameterizedConfigurationProvider
        {
            get { return _ParameterizedConfigurationProvider; }
        }

        internal LegacyReportListCache LegacyReportListCache
        {
            get { return _LegacyReportListCache; }
        }

        #endregion

        #region Server features

        /// <summary>
        /// Asks the session whether it supports version 1 of the given server feature. Each check
        /// below maps onto one such feature.
        /// </summary>
        private bool SupportsServerFeature(InternalSupportedServerFeature feature)
        {
            return _Session.FeatureVersionSettings.SupportsFeatureVersion(feature, 1);
        }

        /// <summary>
        /// Whether the server can send the results of gets, defaults, validators and modifies of
        /// this object type compressed.
        /// </summary>
        internal bool SupportsResultCompression(InternalAdminObjectType objectType)
        {
            return SupportsServerFeature(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationResults);
        }

        /// <summary>
        /// Whether the server takes the delete request that carries explicit references.
        /// </summary>
        internal bool SupportsNewDeleteFormat(InternalAdminObjectType objectType)
        {
            return SupportsServerFeature(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationDeletes);
        }

        /// <summary>
        /// Whether the server filters value lists the way the value list filter asks.
        /// </summary>
        internal bool SupportsValueListFiltering(InternalAdminObjectType objectType)
        {
            return SupportsServerFeature(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationValueListFiltering);
        }

        /// <summary>
        /// Whether the server accepts a defaults request without the attributes element.
        /// </summary>
        internal bool SupportsDefaultsXmlWithoutAttributes(InternalAdminObjectType objectType)
        {
            return SupportsServerFeature(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationDefaults);
        }

        /// <summary>
        /// Whether the server can send the result of an execute function compressed.
        /// </summary>
        internal bool SupportsExecuteFunctionResultCompression(string executeFunctionName)
        {
            // This uses the same server feature as SupportsResultCompression, so the two answers
            // go together.
            return SupportsServerFeature(InternalSupportedServerFeature.SupportedServerFeature_ConfigurationResults);
        }

        #endregion

        #region Caches

        /// <summary>
        /// Gets this manager's cache of the configuration object type, creating it on first use.
        /// Events of the admin object type are handed to it from then on.
        /// </summary>
        internal ConfigurationWatchedObjectsCache<TConfigurationObject, TPropertyEnum> GetConfigurationListCache<TConfigurationObject, TPropertyEnum>(
            InternalAdminObjectType adminObjectType)
            where TConfigurationObject : ConfigurationObject
            where TPropertyEnum : struct
        {
            // One lock covers lookup, creation and registration. Two threads asking for the same
            // type therefore get one cache instance, and the by-type list never holds that
            // instance twice.
            lock (_Caches)
            {
                object cache;
                if (!_Caches.TryGetValue(typeof(TConfigurationObject), out cache))
                {
                    Type cacheType;
                    // _CacheTypes.Value runs FindCacheTypes on first use only. A configuration
                    // type with no cache class ends here with InvalidOperationException.
                    if (!_CacheTypes.Value.TryGetValue(typeof(TConfigurationObject), out cacheType))
                    {
                        throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                            "No configuration cache is defined for '{0}'.", typeof(TConfigurationObject).FullName));
                    }

                    // The cache class is built through its constructor that takes this manager,
                    // which may be non-public. CreateInstance throws if the class has no such
                    // constructor.
                    cache = Activator.CreateInstance(cacheType,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
                    _Caches[typeof(TConfigurationObject)] = cache;

                    List<IConfigurationWatchedObjectsCache> caches;
                    // The cache is filed under the adminObjectType of the call that created it.
                    // Later calls for the same configuration type return the existing cache
                    // without filing it again, whatever adminObjectType they pass.
                    if (!_CachesByAdminObjectType.TryGetValue(adminObjectType, out caches))
                    {
                        caches = new List<IConfigurationWatchedObjectsCache>();
                        _CachesByAdminObjectType[adminObjectType] = caches;
                    }
                    caches.Add((IConfigurationWatchedObjectsCache)cache);

                    TraceTopics.Configuration.verbose("Created cache {} for admin object type {}. InstanceId={}", cacheType.Name, adminObjectType, _InstanceId);
                }

                // The cast throws InvalidCastException if TPropertyEnum differs from the property
                // enum the cache class was written for.
                return (ConfigurationWatchedObjectsCache<TConfigurationObject, TPropertyEnum>)cache;
            }
        }

        /// <summary>
        /// Scans the assembly once. For each type it walks up the base classes to the first
        /// constructed ConfigurationWatchedObjectsCache&lt;,&gt; and maps that base's first type
        /// argument to the type. For a class deriving from
        /// ConfigurationWatchedObjectsCache&lt;ClientTemplateConfiguration,
        /// ClientTemplateConfiguration.Property&gt;, the key is ClientTemplateConfiguration. If two
        /// classes match one configuration type, the one GetTypes returns last wins.
        /// </summary>
        private static Dictionary<Type, Type> FindCacheTypes()
        {
            var cacheTypes = new Dictionary<Type, Type>();
            foreach (Type type in typeof(ConfigurationManager).Assembly.GetTypes())
            {
                // Abstract classes and open generic definitions cannot be instantiated by
                // GetConfigurationListCache, so they are never mapped.
                if (type.IsAbstract || type.IsGenericTypeDefinition)
                {
                    continue;
                }

                for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(ConfigurationWatchedObjectsCache<,>))
                    {
                        cacheTypes[baseType.GetGenericArguments()[0]] = type;
                        break;
                    }
                }
            }
            return cacheTypes;
        }

        #endregion

        #region Event handling

        private void RegisterEventHandlers()
        {
            // One delegate serves all four admin object events, and the handler tells them apart
            // by event id.
            EventHandler<MessageReceivedEventArgs> adminObjectsHandler = HandleAdminObjectsEvent;
            _Session.RegisterMessageHandler(AdminObjectsFoundEventId, adminObjectsHandler);
            _Session.RegisterMessageHandler(AdminObjectsAddedEventId, adminObjectsHandler);
            _Session.RegisterMessageHandler(AdminObjectsUpdatedEventId, adminObjectsHandler);
            _Session.RegisterMessageHandler(AdminObjectsRemovedEventId, adminObjectsHandler);

            EventHandler<MessageReceivedEventArgs> promptHandler = HandlePromptEvent;
            _Session.RegisterMessageHandler(PromptActionCompletedEventId, promptHandler);
            _Session.RegisterMessageHandler(PromptsAddedEventId, promptHandler);
            _Session.RegisterMessageHandler(PromptsUpdatedEventId, promptHandler);
            _Session.RegisterMessageHandler(PromptsDeletedEventId, promptHandler);

            _Session.RegisterMessageHandler(LegacyReportListEventId, _LegacyReportListCache.HandleLegacyReportListChanged);
        }

        /// <summary>
        /// Reads an admin objects event and hands its XML to the caches of its object type:
        /// found, added and updated objects are merged into them, removed ones taken out.
        /// </summary>
        private void HandleAdminObjectsEvent(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    long eventId = e.Message.EventID;
                    InternalAdminObjectType objectType;
                    string eventXml;
                    // The found event has its own reader class. The other three share
                    // AdminObjectsEvent and differ only in the class that reads them.
                    if (eventId == AdminObjectsFoundEventId)
                    {
                        var foundEvent = new AdminObjectsFoundEvent();
                        foundEvent.ReadFrom(_Session, e.Message.Payload.Reader);
                        objectType = foundEvent.ObjectType;
                        eventXml = foundEvent.EventXml;
                    }
                    else
                    {
                        AdminObjectsEvent adminEvent;
                        if (eventId == AdminObjectsAddedEventId)
                        {
                            adminEvent = new AdminObjectsAddedEvent();
                        }
                        else if (eventId == AdminObjectsUpdatedEventId)
                        {
                            adminEvent = new AdminObjectsUpdatedEvent();
                        }
                        else
                        {
                            // Only the four admin object ids are registered with this handler, so
                            // an id that is neither found, added nor updated is the removed event.
                            adminEvent = new AdminObjectsRemovedEvent();
                        }
                        adminEvent.ReadFrom(_Session, e.Message.Payload.Reader);
                        objectType = adminEvent.ObjectType;
                        eventXml = adminEvent.EventXml;
                    }

                    TraceTopics.Configuration.status("Admin objects event {} for {}. InstanceId={}", eventId, objectType, _InstanceId);

                    List<IConfigurationWatchedObjectsCache> caches;
                    // The list is copied under the lock and the caches are called outside it. A
                    // cache created meanwhile by GetConfigurationListCache then cannot change the
                    // list being iterated, and slow cache handling does not hold _Caches.
                    lock (_Caches)
                    {
                        if (!_CachesByAdminObjectType.TryGetValue(objectType, out caches))
                        {
                            // An event for a type that has no cache yet is dropped. Nothing is
                            // kept for caches created later.
                            TraceTopics.Configuration.note("No cache for admin object type {}.", objectType);
                            return;
                        }
                        caches = new List<IConfigurationWatchedObjectsCache>(caches);
                    }

                    foreach (IConfigurationWatchedObjectsCache cache in caches)
                    {
                        // Found, added and updated events all merge through
                        // HandleObjectsUpdatedMessage; only removal takes its own path.
                        if (eventId == AdminObjectsRemovedEventId)
                        {
                            cache.HandleObjectsRemovedMessage(eventXml);
                        }
                        else
                        {
                            cache.HandleObjectsUpdatedMessage(eventXml);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is traced and stops here, so it does not leave the handler. If
                    // one cache throws, the caches after it in the copy are not handed this event.
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                }
            }
        }

        /// <summary>
        /// Prompt events start with the internal prompt type. A completed action then carries the
        /// prompt id, the action and the correlation id of the request that started it; added,
        /// updated and deleted prompts carry a prompt list.
        /// </summary>
        private void HandlePromptEvent(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Configuration.scope())
            {
                try
                {
                    long eventId = e.Message.EventID;
                    NotifierReader reader = e.Message.Payload.Reader;
                    // The prompt type is the first field of every prompt event, so it is read
                    // before the event id is checked. The reads that follow must keep the
                    // payload's order.
                    PromptType promptType = Prompt.FromInternalPromptType(reader.ReadUInt32());

                    if (eventId == PromptActionCompletedEventId)
                    {
                        string promptId = reader.ReadString();
                        PromptAction action = Prompt.FromInternalPromptAction(reader.ReadUInt32());
                        string correlationId = reader.ReadString();
                        TraceTopics.Configuration.status("Prompt action {} completed. ID={}, Correlation Id={}", action, promptId, correlationId);

                        List<Prompt> prompts;
                        lock (_PromptActionWatchers)
                        {
                            // Prompts are matched by id with an ordinal, case-sensitive
                            // comparison. They are called back after the lock is released, so the
                            // lock is not held while callbacks run.
                            prompts = _PromptActionWatchers.Where(p => string.Equals(p.Id, promptId, StringComparison.Ordinal)).ToList();
                        }
                        foreach (Prompt prompt in prompts)
                        {
                            prompt.OnActionCompleted(action, correlationId);
                        }
                        return;
                    }

                    // For added, updated and deleted events the prompts are read from the message
                    // into a new list. Only the watchers of the event's prompt type receive them.
                    var changedPrompts = new PromptList(this, promptType, e.Message);
                    List<PromptList> watchers;
                    lock (_PromptListWatchers)
                    {
                        watchers = _PromptListWatchers.Where(l => l.PromptType == promptType).ToList();
                    }
                    foreach (PromptList watcher in watchers)
                    {
                        foreach (Prompt prompt in changedPrompts.GetList())
                        {
                            // Deleted prompts are removed from each watcher by id. Added and
                            // updated prompts are given the event's prompt type and stored in the
                            // watcher under their id.
                            if (eventId == PromptsDeletedEventId)
                            {
                                watcher.RemovePrompt(prompt.Id);
                            }
                            else
                            {
                                prompt.PromptType = promptType;
                                watcher[prompt.Id] = prompt;
                            }
                        }
                        // Each watcher is told once per event, after all its prompts have been
                        // applied, even when the event carried no prompts.
                        watcher.OnListContentsChanged();
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                }
            }
        }

        #endregion

        #region Prompt watches

        /// <summary>
        /// Adds the list to the watched prompt lists; the first list of a prompt type asks the
        /// server to start sending that type's prompt changes.
        /// </summary>
        internal void StartWatchingPromptList(PromptList promptList, PromptType promptType)
        {
            lock (_PromptListWatchers)
            {
                // The start request is sent under the lock and before the list is added, so if the
                // send throws the list is never added. For example, with one list of type A
                // already watching, adding a second list of type A sends nothing.
                if (!_PromptListWatchers.Any(l => l.PromptType == promptType))
                {
                    SendWatchPromptList(promptType, true);
                }
                _PromptListWatchers.Add(promptList);
            }
        }

        /// <summary>
        /// Removes the list from the watched prompt lists; when the last list of the prompt type
        /// goes, the server is asked to stop.
        /// </summary>
        internal void StopWatchingPromptList(PromptList promptList, PromptType promptType)
        {
            lock (_PromptListWatchers)
            {
                // The list is removed first so the check counts only the lists that remain. The
                // stop request is skipped when the connection is not up.
                _PromptListWatchers.Remove(promptList);
                if (!_PromptListWatchers.Any(l => l.PromptType == promptType)
                    && _Session.ConnectionState == ConnectionState.Up)
                {
                    SendWatchPromptList(promptType, false);
                }
            }
        }

        private void SendWatchPromptList(PromptType promptType, bool start)
        {
            Message msg = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchPromptList);
            // The payload is the internal prompt type, then the change database service as an int,
            // then the start flag, in that order.
            msg.Payload.Writer.Write(Prompt.ToInternalPromptType(promptType))
                              .Write((int)AcdDbService.Change)
                              .Write(start);
            // This throws when the server reports an error, and the exception reaches the caller
            // of StartWatchingPromptList or StopWatchingPromptList.
            _Session.SendMessageAndThrowIfError(msg);
        }

        internal void StartWatchingPromptActionCompleted(Prompt prompt)
        {
            lock (_PromptActionWatchers)
            {
                // A prompt is held at most once, so a single Stop call takes it out whatever
                // number of Start calls came before.
                if (!_PromptActionWatchers.Contains(prompt))
                {
                    _PromptActionWatchers.Add(prompt);
                }
            }
        }

        internal void StopWatchingPromptActionCompleted(Prompt prompt)
        {
            lock (_PromptActionWatchers)
            {
                _PromptActionWatchers.Remove(prompt);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Gets the processor that formats secret values (passwords) for the wire and reads them
        /// back.
        /// </summary>
        internal static StringProcessor GetStringProcessor()
        {
            // A new processor is made on each call, so nothing is shared between callers.
            return new StringProcessor();
        }

        /// <summary>
        /// Publishes a client template to the users of the given objects (users, workgroups or
        /// roles, as objectType says). The server answers with one result per object, named by its
        /// id and carrying an error attribute when the publish to it failed.
        /// </summary>
        internal static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(
            ConfigurationManager configurationManager, ConfigurationId clientTemplateId, string objectType,
            List<string> objectIds, string applicationId)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            Guard.ArgumentNotNull(clientTemplateId, "clientTemplateId");
            // objectType and applicationId are not checked here. A null applicationId is sent as
            // an empty string.
            Guard.ArgumentNotNull(objectIds, "objectIds");

            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Publishing client template {} to {} {} objects.", clientTemplateId.Id, objectIds.Count, objectType);

                var parameters = new ExecuteFunctionParameters();
                parameters.AddParameterValues(_ClientTemplateIdParameter, clientTemplateId.Id);
                parameters.AddParameterValues(_ObjectTypeParameter, objectType);
                // All the object ids go as one multi-valued parameter, copied into an array.
                parameters.AddParameterValues(_ObjectIdsParameter, objectIds.ToArray());
                parameters.AddParameterValues(_ApplicationIdParameter, applicationId ?? string.Empty);

                var helper = new ExecuteFunctionHelper<ClientTemplateConfiguration.Property>(
                    configurationManager, _PublishClientTemplateFunctionName, null);
                // The results come back keyed by the id of each object the template was published
                // to.
                IDictionary<string, ExecuteFunctionResult> results = helper.Execute(parameters);

                var publishResults = new List<ClientTemplatePublishResult>();
                foreach (KeyValuePair<string, ExecuteFunctionResult> result in results)
                {
                    // An object counts as succeeded when its result has no attributes, no error
                    // attribute or an empty one. For example, attributes {error: "denied"} give
                    // Succeeded false with ErrorMessage "denied"; with no error attribute,
                    // Succeeded is true and ErrorMessage is empty.
                    string error = null;
                    if (result.Value.Attributes != null)
                    {
                        result.Value.Attributes.TryGetValue(_ResultErrorAttribute, out error);
                    }
                    publishResults.Add(new ClientTemplatePublishResult(result.Key, string.IsNullOrEmpty(error), error ?? string.Empty));
                }
                // The caller gets a read-only view. Results follow the order in which the
                // dictionary enumerates, not the order of objectIds.
                return publishResults.AsReadOnly();
            }
        }

        #endregion
    }
}
