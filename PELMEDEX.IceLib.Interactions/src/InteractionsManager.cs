/*
 * Gives out shared cache objects for one session, keyed by interaction wire id, scoped queue name,
 * user id, assistance item id or attribute monitor id, so that callers asking for the same key get
 * the same instance while it is still reachable. The constructor subscribes to the session's
 * connection-state, effective-station and queue-notifications-suspended events. When the
 * connection goes down, the suspended state is cleared on every live queue cache; a
 * suspended-changed message is parsed and sent to the matching queue cache if one exists. A timer
 * path raises a stored effective-station change again, but only if the session id still matches.
 * Each accessor locks the collection it uses, so the lookup and the creation happen as one step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using Timers = System.Timers;

namespace PELMEDEX.IceLib.Interactions
{
    public partial class InteractionsManager
    {
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so the timer fires half a second after
        /// it is started.
        /// </summary>
        private const double _HasEffectiveStationChangedTimerInterval = 500;

        private readonly Session _Session;
        /// <summary>
        /// Weak references let an interaction cache be collected once no caller holds it; a later
        /// lookup then builds a new one.
        /// </summary>
        private readonly ManagedWeakReferenceCache<uint, InteractionCache> _InteractionCaches = new ManagedWeakReferenceCache<uint, InteractionCache>(TraceTopics.Interactions);
        /// <summary>
        /// Queue names are compared ignoring case under the current culture, so "Support" and
        /// "support" resolve to the same queue cache.
        /// </summary>
        private readonly ManagedWeakReferenceCache<string, InteractionQueueCache> _InteractionQueueCaches = new ManagedWeakReferenceCache<string, InteractionQueueCache>(ManagedWeakReferenceCacheContainer.Dictionary, (IEqualityComparer<string>)StringComparer.CurrentCultureIgnoreCase, TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<uint, ChatInteractionCache> _ChatInteractionCaches = new ManagedWeakReferenceCache<uint, ChatInteractionCache>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<uint, EmailInteractionCache> _EmailInteractionCaches = new ManagedWeakReferenceCache<uint, EmailInteractionCache>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<string, AssistanceItemCache> _AssistanceItemCaches = new ManagedWeakReferenceCache<string, AssistanceItemCache>(TraceTopics.Interactions);
        /// <summary>
        /// Keyed by user id, ignoring case in the same way as the queue caches.
        /// </summary>
        private readonly ManagedWeakReferenceCache<string, InteractionAlertingCache> _AlertingCaches = new ManagedWeakReferenceCache<string, InteractionAlertingCache>(ManagedWeakReferenceCacheContainer.Dictionary, (IEqualityComparer<string>)StringComparer.CurrentCultureIgnoreCase, TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<AttributeMonitorId, InteractionAttributeMonitorCache> _InteractionAttributeMonitorCaches = new ManagedWeakReferenceCache<AttributeMonitorId, InteractionAttributeMonitorCache>(TraceTopics.Interactions);
        /// <summary>
        /// Filled by GetMonitoredInteractionAttributeCache, which also merges any supplied
        /// attribute values into the cached entry.
        /// </summary>
        private readonly ManagedWeakReferenceCache<uint, MonitoredInteractionAttributesCache> _SharedInteractionAttributes = new ManagedWeakReferenceCache<uint, MonitoredInteractionAttributesCache>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<uint, Interaction> _SharedInteractions = new ManagedWeakReferenceCache<uint, Interaction>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<uint, Interaction> _SharedAttributeMonitorInteractions = new ManagedWeakReferenceCache<uint, Interaction>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<uint, EmailResolver> _EmailResolvers = new ManagedWeakReferenceCache<uint, EmailResolver>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<AgentHelpResponse> _AgentHelpResponses = new ManagedWeakReferenceCache<AgentHelpResponse>(TraceTopics.Interactions);
        private readonly ManagedWeakReferenceCache<InteractionType, IInteractionProvider> _InteractionProviders = new ManagedWeakReferenceCache<InteractionType, IInteractionProvider>(TraceTopics.Interactions);
        /// <summary>
        /// Holds at most one history cache weakly; the WeakReference object itself is also the lock
        /// used by GetInteractionsHistoryCache.
        /// </summary>
        private readonly WeakReference _InteractionsHistoryCache = new WeakReference(null);
        private readonly WeakReference _EFaqServerCache = new WeakReference(null);
        private readonly WeakReference _ScreenPopCache = new WeakReference(null);
        private readonly WeakReference _AssistanceListCache = new WeakReference(null);

        private uint _NextEmailResolverID;
        private bool _SuccessfullyLoadedProcessManager;
        /// <summary>
        /// Snapshot of the session's HasEffectiveStation, taken at construction and taken again
        /// each time the connection comes up.
        /// </summary>
        private bool _HasEffectiveStationLastValue;
        private bool _WaitingOnHasEffectiveStationChangedTimer;
        /// <summary>
        /// Single-shot in practice: its Elapsed handler stops it before doing anything else.
        /// </summary>
        private readonly Timers.Timer _HasEffectiveStationChangedTimer;
        /// <summary>
        /// Sender, event args and session id captured for the deferred effective-station change;
        /// the Elapsed handler compares this session id with the current one.
        /// </summary>
        private EffectiveStationChangedTimerInfo _EffectiveStationChangedTimerInfo;

        /// <summary>
        /// Wraps the session's own sensitive data context.
        /// </summary>
        private SensitiveAttributeDataContext _SensitiveAttributeDataContext;

        private readonly AsyncTaskTracker<AsyncInteractionsManagerState> _AsyncTaskTracker;

        #region Constructors

        /// <summary>
        /// Private so that instances come only through GetInstance; handlers are registered with
        /// the session before the timer and the other fields are set up.
        /// </summary>
        private InteractionsManager(Session session)
        {
            this._Session = session;
            this._Session.RegisterInternalConnectionStateChangedHandler(this.SessionInternalConnectionStateChanged);
            this._Session.RegisterInternalEffectiveStationChangedHandler(this.InternalSessionEffectiveStationChanged);
            this._Session.RegisterInternalQueueNotificationsSuspendedChangedHandler(this.InternalQueueNotificationsSuspendedChanged);

            // Created but not started here; Elapsed fires only after something calls Start.
            this._HasEffectiveStationChangedTimer = new Timers.Timer(_HasEffectiveStationChangedTimerInterval);
            this._HasEffectiveStationChangedTimer.Elapsed += this.HasEffectiveStationChangedTimerElapsed;

            this._AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionsManagerState>(session);

            // Seeds the last-known value so that later comparisons start from the state at
            // construction.
            this._HasEffectiveStationLastValue = this._Session.HasEffectiveStation;

            this._SensitiveAttributeDataContext = new SensitiveAttributeDataContext(this._Session.SensitiveDataContext);

            this.RegisterEventHandlers();
        }

        /// <summary>
        /// Reads the payload in wire order: start marker, version, scoped queue name, reason, end
        /// marker. The reads must keep this order to stay aligned with the stream. IsBusy comes
        /// from the event args, not from the payload.
        /// </summary>
        private void InternalQueueNotificationsSuspendedChanged(object sender, InternalSessionManagerTooBusyChangedEventArgs e)
        {
            using (var traceScope = TraceTopics.Interactions.scope())
            {
                e.Reader.ReadMarkerStart();
                // The version is read only to advance the reader; its value is not checked.
                e.Reader.ReadInt32();   // Version
                string scopedQueueName = e.Reader.ReadString();
                string reason = e.Reader.ReadString();
                e.Reader.ReadMarkerEnd();

                TraceTopics.Interactions.status("Received Queue Notifications Suspended Changed for '{}', IsBusy='{}'.", scopedQueueName, e.IsBusy);

                // Passes false so that a message for a queue no one holds a cache for is only
                // traced and does not create an empty cache.
                var cache = this.GetInteractionQueueCache(scopedQueueName, false);
                if (cache != null)
                {
                    var args = new NotificationsSuspendedEventArgs(e.IsBusy, reason);
                    cache.HandleNotificationsSuspendedChanged(args);
                }
                else
                {
                    TraceTopics.Interactions.note("Queue not found:  '{}'.", scopedQueueName);
                }
            }
        }

        /// <summary>
        /// Only Up and Down are acted on; any other state is ignored.
        /// </summary>
        private void SessionInternalConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e.State == ConnectionState.Up)
            {
                // Takes the station snapshot again after reconnecting, so a comparison never uses
                // the value from before the outage.
                this._HasEffectiveStationLastValue = this._Session.HasEffectiveStation;
            }
            else if (e.State == ConnectionState.Down)
            {
                // When the connection drops, no queue should still report notifications as
                // suspended.
                this.ClearInteractionQueueSuspendedState();
            }
        }

        /// <summary>
        /// Copies the live queue caches under the lock, then clears each one outside it. Per-cache
        /// work therefore never holds the collection lock, and caches created during the loop are
        /// not visited.
        /// </summary>
        private void ClearInteractionQueueSuspendedState()
        {
            TraceTopics.Interactions.status("Invoked.");

            List<InteractionQueueCache> validItems;
            lock (this._InteractionQueueCaches)
            {
                validItems = this._InteractionQueueCaches.GetValidItems();
            }

            TraceTopics.Interactions.verbose("Found {} Interaction caches to clear the suspended state.", validItems.Count);
            foreach (var cache in validItems)
            {
                cache.ClearSuspendedState();
            }
        }

        private void HasEffectiveStationChangedTimerElapsed(object sender, Timers.ElapsedEventArgs e)
        {
            // Stopping first keeps the timer from firing again before the event is handled.
            this._HasEffectiveStationChangedTimer.Stop();

            // If the session id has changed since the change was captured, the stored args
            // describe an earlier session and are dropped.
            if (this._Session.SessionId != this._EffectiveStationChangedTimerInfo.SessionId)
            {
                TraceTopics.Interactions.note("Cancelling EffectiveStationChanged event.  Session is different, or a second event was fired while in the wait period.");
            }
            else
            {
                // Passes the stored sender and args back to
                // InternalSessionEffectiveStationChanged, the same handler that was registered
                // with the session, through EventHelper.SafeRaise.
                EventHelper.SafeRaise(this.InternalSessionEffectiveStationChanged,
                                      this._EffectiveStationChangedTimerInfo.Sender,
                                      this._EffectiveStationChangedTimerInfo.EffectiveStationChangedEventArgs,
                                      TraceTopics.Session);
            }
        }

        /// <summary>
        /// Returns the manager already cached for this session, or builds one with the private
        /// constructor.
        /// </summary>
        public static InteractionsManager GetInstance(Session session)
        {
            return _InteractionsManagerCache.GetOrCreate(session, () => new InteractionsManager(session));
        }

        #endregion

        #region Public Properties

        public Session Session
        {
            get { return this._Session; }
        }

        public SensitiveAttributeDataContext SensitiveAttributeDataContext
        {
            get { return this._SensitiveAttributeDataContext; }
        }

        #endregion

        #region Public Events

        public event EventHandler<CallMadeEventArgs> CallMade;

        public event EventHandler<InteractionEventArgs> InteractionAutoAnswered;

        /// <summary>
        /// Event raised when a an interaction is going to perform a workflow action.
        /// </summary>
        public event EventHandler<PerformingActionEventArgs> PerformingAction;

        /// <summary>
        /// Event raised when a an interaction has performed a workflow action.
        /// </summary>
        public event EventHandler<PerformedActionEventArgs> PerformedAction;

        #endregion

        #region Internal Accessors (Getters)

        /// <summary>
        /// With createIfMissing false, only a cache that is still alive is returned; callers such
        /// as the suspended-changed handler test the result for null.
        /// </summary>
        internal InteractionCache GetInteractionCache(uint wireId, bool createIfMissing)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

                InteractionCache cache;
                lock (this._InteractionCaches)
                {
                    if (createIfMissing)
                    {
                        // A new cache gets an InteractionId built from the wire id alone.
                        cache = this._InteractionCaches.GetOrCreate(wireId, () => new InteractionCache(this, new InteractionId(wireId)));
                    }
                    else
                    {
                        this._InteractionCaches.TryGet(wireId, out cache);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// Always creates a cache if none is alive. The given interactionId is used only when a new
        /// cache is built; an existing cache for the same wire id keeps the id it was created with.
        /// </summary>
        internal InteractionCache GetInteractionCache(InteractionId interactionId)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.note("Invoked.");

                InteractionCache cache;
                lock (this._InteractionCaches)
                {
                    cache = this._InteractionCaches.GetOrCreate(interactionId.WireId, () => new InteractionCache(this, interactionId));
                }
                return cache;
            }
        }

        /// <summary>
        /// Same pattern as the interaction caches, but keyed by scoped queue name without regard to
        /// case; a null name is rejected by Guard.
        /// </summary>
        internal InteractionQueueCache GetInteractionQueueCache(string scopedQueueName, bool createIfMissing)
        {
            using (TraceContext.ScopedQueueName.create(scopedQueueName))
            {
                Guard.ArgumentNotNull(scopedQueueName, "scopedQueueName");

                TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

                InteractionQueueCache cache;
                lock (this._InteractionQueueCaches)
                {
                    if (createIfMissing)
                    {
                        // Because the key ignores case, a later call with "Sales" returns a cache
                        // created under "SALES", which still holds the QueueId built from "SALES".
                        cache = this._InteractionQueueCaches.GetOrCreate(scopedQueueName, () => new InteractionQueueCache(this, new QueueId(scopedQueueName)));
                    }
                    else
                    {
                        this._InteractionQueueCaches.TryGet(scopedQueueName, out cache);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// Keys on queueId.ScopedName, so this overload and the string overload share entries.
        /// </summary>
        internal InteractionQueueCache GetInteractionQueueCache(QueueId queueId)
        {
            using (TraceContext.ScopedQueueName.create(queueId))
            {
                Guard.ArgumentNotNull(queueId, "queueId");

                TraceTopics.Interactions.note("Invoked.");

                InteractionQueueCache cache;
                lock (this._InteractionQueueCaches)
                {
                    // The supplied QueueId is stored only if no live cache exists for its scoped
                    // name.
                    cache = this._InteractionQueueCaches.GetOrCreate(queueId.ScopedName, () => new InteractionQueueCache(this, queueId));
                }
                return cache;
            }
        }

        /// <summary>
        /// Chat caches are kept in a collection of their own, separate from general interaction
        /// caches, so the same wire id can have both a chat cache and an interaction cache.
        /// </summary>
        internal ChatInteractionCache GetChatInteractionCache(uint wireId, bool createIfMissing)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

                ChatInteractionCache cache;
                lock (this._ChatInteractionCaches)
                {
                    if (createIfMissing)
                    {
                        cache = this._ChatInteractionCaches.GetOrCreate(wireId, () => new ChatInteractionCache(this, new InteractionId(wireId)));
                    }
                    else
                    {
                        this._ChatInteractionCaches.TryGet(wireId, out cache);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// Always creates, like the InteractionId overload for general interaction caches.
        /// </summary>
        internal ChatInteractionCache GetChatInteractionCache(InteractionId interactionId)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.note("Invoked.");

                ChatInteractionCache cache;
                lock (this._ChatInteractionCaches)
                {
                    cache = this._ChatInteractionCaches.GetOrCreate(interactionId.WireId, () => new ChatInteractionCache(this, interactionId));
                }
                return cache;
            }
        }

        /// <summary>
        /// Email caches follow the same get-or-try pattern, keyed by wire id in their own
        /// collection.
        /// </summary>
        internal EmailInteractionCache GetEmailInteractionCache(uint wireId, bool createIfMissing)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

                EmailInteractionCache cache;
                lock (this._EmailInteractionCaches)
                {
                    if (createIfMissing)
                    {
                        cache = this._EmailInteractionCaches.GetOrCreate(wireId, () => new EmailInteractionCache(this, new InteractionId(wireId)));
                    }
                    else
                    {
                        this._EmailInteractionCaches.TryGet(wireId, out cache);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// Always creates; an existing cache keeps its original InteractionId.
        /// </summary>
        internal EmailInteractionCache GetEmailInteractionCache(InteractionId interactionId)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.note("Invoked.");

                EmailInteractionCache cache;
                lock (this._EmailInteractionCaches)
                {
                    cache = this._EmailInteractionCaches.GetOrCreate(interactionId.WireId, () => new EmailInteractionCache(this, interactionId));
                }
                return cache;
            }
        }

        /// <summary>
        /// The trace context here is the session id, not a per-item id. The new cache is not given
        /// userId, so the user it belongs to is known only from its key in the collection.
        /// </summary>
        internal InteractionAlertingCache GetAlertingCache(string userId)
        {
            using (TraceContext.SessionIdFromSession(this.Session))
            {
                TraceTopics.Interactions.note("Invoked.");

                InteractionAlertingCache cache;
                lock (this._AlertingCaches)
                {
                    // The user id is matched without regard to case, so differently cased ids
                    // share one alerting cache.
                    cache = this._AlertingCaches.GetOrCreate(userId, () => new InteractionAlertingCache(this));
                }
                return cache;
            }
        }

        /// <summary>
        /// Unlike the other accessors, this one sets up no trace context; it returns null when
        /// createIfMissing is false and no live cache exists.
        /// </summary>
        internal AssistanceItemCache GetAssistanceItemCache(string assistanceItemId, bool createIfMissing)
        {
            TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

            AssistanceItemCache cache = null;
            lock (this._AssistanceItemCaches)
            {
                if (createIfMissing)
                {
                    cache = this._AssistanceItemCaches.GetOrCreate(assistanceItemId, () => new AssistanceItemCache(this, assistanceItemId));
                }
                else
                {
                    this._AssistanceItemCaches.TryGet(assistanceItemId, out cache);
                }
            }
            return cache;
        }

        /// <summary>
        /// Keyed by AttributeMonitorId; equality of that type decides whether two monitor ids share
        /// a cache.
        /// </summary>
        internal InteractionAttributeMonitorCache GetInteractionAttributeMonitorCache(AttributeMonitorId monitorId, bool createIfMissing)
        {
            using (TraceContext.AttributeMonitorId.create(monitorId))
            {
                TraceTopics.Interactions.note("Invoked. createIfMissing={}", createIfMissing);

                InteractionAttributeMonitorCache cache;
                lock (this._InteractionAttributeMonitorCaches)
                {
                    if (createIfMissing)
                    {
                        cache = this._InteractionAttributeMonitorCaches.GetOrCreate(monitorId, () => new InteractionAttributeMonitorCache(this, monitorId));
                    }
                    else
                    {
                        this._InteractionAttributeMonitorCaches.TryGet(monitorId, out cache);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// Same as calling the two-argument overload with createIfMissing true.
        /// </summary>
        internal InteractionAttributeMonitorCache GetInteractionAttributeMonitorCache(AttributeMonitorId monitorId)
        {
            using (TraceContext.AttributeMonitorId.create(monitorId))
            {
                TraceTopics.Interactions.note("Invoked.");

                InteractionAttributeMonitorCache cache;
                lock (this._InteractionAttributeMonitorCaches)
                {
                    cache = this._InteractionAttributeMonitorCaches.GetOrCreate(monitorId, () => new InteractionAttributeMonitorCache(this, monitorId));
                }
                return cache;
            }
        }

        /// <summary>
        /// Gets or creates the shared cache for the wire id, then merges any non-null attributes
        /// into it. Both steps happen under the lock, so concurrent updates for one interaction do
        /// not interleave.
        /// </summary>
        internal MonitoredInteractionAttributesCache GetMonitoredInteractionAttributeCache(uint wireId, Dictionary<AttributeKey, string> attributes)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.note("Invoked.");

                MonitoredInteractionAttributesCache cache;
                lock (this._SharedInteractionAttributes)
                {
                    cache = this._SharedInteractionAttributes.GetOrCreate(
                                    wireId,
                                    () => new MonitoredInteractionAttributesCache(this, new InteractionId(wireId)));

                    // A null dictionary means lookup only: the cache is returned unchanged.
                    if (attributes != null)
                    {
                        cache.UpdateAttributeCache(attributes);
                    }
                }
                return cache;
            }
        }

        /// <summary>
        /// The flag applies only when a new cache is built. If the first call passes true and a
        /// later call passes false while that cache is alive, the later caller gets the cache
        /// created with true.
        /// </summary>
        internal InteractionsHistoryCache GetInteractionsHistoryCache(bool applyClockSkewAndAdditionalUtcOffset)
        {
            InteractionsHistoryCache cache;
            lock (this._InteractionsHistoryCache)
            {
                // Target is null both before the first call and after the earlier cache has been
                // collected, and both cases lead to a new cache.
                cache = this._InteractionsHistoryCache.Target as InteractionsHistoryCache;
                if (cache == null)
                {
                    cache = new InteractionsHistoryCache(this, applyClockSkewAndAdditionalUtcOffset);
                    this._InteractionsHistoryCache.Target = cache;
                }
            }
            return cache;
        }

        #endregion
    }
}
