/*
 * Provides one statistics manager per session that owns the watcher caches for statistics, alerts,
 * parameter value depots and memos, and routes server messages to them. GetInstance looks the
 * session up in a static cache and constructs a manager only through the factory it passes. The
 * constructor builds every cache before registering one shared handler for each event ID in
 * _SessionEventIds, and HandleChangeNotification then dispatches each incoming message by its
 * event ID to the matching cache or static provider method.
 */
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Statistics.Alerts;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics
{
    //------------------------------------------------------------------------------------
    public class StatisticsManager
    {
        private StatisticsManager(Session session)
        {
            // Both scopes tag trace output from construction with this session; failures are
            // logged and rethrown, so the exception leaves the factory that GetInstance passes.
            using (TraceContext.SessionIdFromSession(session))
            {
                using (var method = TraceTopics.Statistics.scope())
                {
                    try
                    {
                        _Session = session;

                        // Create the watcher caches
                        _StatisticCatalogWatcherCache = new StatisticCatalogWatcherCache(this);
                        // Each cache is given this manager before construction finishes; fields
                        // assigned after it, such as _MemoQueueCache, are still null at that
                        // moment.
                        _StatisticListenerWatcherCache = new StatisticListenerWatcherCache(this);
                        _ParameterValuesDepotWatcherCache = new ParameterValuesDepotWatcherCache(this);

                        // Alert CAEs
                        _AlertCatalogWatcherCache = new AlertCatalogWatcherCache(this);
                        _AlertListenerWatcherCache = new AlertListenerWatcherCache(this);
                        // The memo cache takes the session itself rather than this manager.
                        _MemoQueueCache = new MemoListCacheManager(session);

                        TraceTopics.Statistics.status("Invoked. InstanceId={}{}", _InstanceId);

                        // Registering last means the handler is attached only once every cache
                        // field has been assigned.
                        RegisterEventHandlers();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }

        }

        public static StatisticsManager GetInstance(Session session)
        {
            // Callers reach a manager only through this method, since the constructor is private;
            // the lambda builds one for the session when the cache invokes it.
            return _StatisticsManagerCache.GetOrCreate(session, () => new StatisticsManager(session));
        }

        //------------------------------------------------------------------------------------

        public Session Session
        {
            get { return _Session; }
        }

        internal AlertCatalogWatcherCache AlertCatalogWatcherCache
        {
            get { return _AlertCatalogWatcherCache; }
        }

        internal StatisticCatalogWatcherCache StatisticCatalogWatcherCache
        {
            get { return _StatisticCatalogWatcherCache; }
        }

        internal StatisticListenerWatcherCache StatisticListenerWatcherCache
        {
            get { return _StatisticListenerWatcherCache; }
        }

        internal ParameterValuesDepotWatcherCache ParameterValuesDepotWatcherCache
        {
            get { return _ParameterValuesDepotWatcherCache; }
        }

        internal AlertListenerWatcherCache AlertListenerWatcherCache
        {
            get { return _AlertListenerWatcherCache; }
        }

        internal MemoListCacheManager MemoQueueCache
        {
            get { return _MemoQueueCache; }
        }

        internal IAlertListenerWatcher AlertWatcher { get; set; }

        //------------------------------------------------------------------------------------

        private void RegisterEventHandlers()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (var method = TraceTopics.Statistics.scope())
                {
                    try
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        // A single delegate instance is registered for every ID, so all listed
                        // events land in HandleChangeNotification.
                        var messageHandler = new EventHandler<MessageReceivedEventArgs>(HandleChangeNotification);
                        foreach (var id in _SessionEventIds)
                        {
                            TraceTopics.Statistics.status("Adding handler - {}", id);
                            // An exception from registration stops the loop, leaving the earlier
                            // IDs registered, and is rethrown out of the constructor.
                            _Session.RegisterMessageHandler(id, messageHandler);
                        }
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        //------------------------------------------------------------------------------------

        private void HandleChangeNotification(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (var method = TraceTopics.Statistics.scope("StatisticsManager.HandleChangeNotification"))
                {
                    try
                    {
                        // The event ID is compared as uint against the message type values, while
                        // registration used int casts of the same values.
                        var eventId = e.Message.EventID;

                        //Catalog notifications.
                        switch (eventId)
                        {
                            // Alert Catalog Notifications
                            case (uint)GeneralMessageType.AlertSetsAdded:
                                {
                                    // Catalog changes go to the alert catalog cache with the raw
                                    // message; statistic, alert and parameter updates go to static
                                    // provider methods instead.
                                    AlertCatalogWatcherCache.HandleAlertSetsAdded(this, e.Message);
                                    break;
                                }
                            case (uint)GeneralMessageType.AlertSetsUpdated:
                                {
                                    AlertCatalogWatcherCache.HandleAlertSetsUpdated(this, e.Message);
                                    break;
                                }
                            case (uint)GeneralMessageType.AlertSetsRemoved:
                                {
                                    AlertCatalogWatcherCache.HandleAlertSetsRemoved(this, e.Message);
                                    break;
                                }

                            // StatisticWatch Notifications
                            case (uint)GeneralMessageType.StatisticValueUpdated:
                                {
                                    StatisticListenerProvider.HandleStatisticWatchUpdate(this, e.Message);
                                    break;
                                }
                            // Alert Watch Notifications
                            case (uint)GeneralMessageType.StatisticAlertValueUpdated:
                                {
                                    AlertListenerProvider.HandleStatisticAlertWatchUpdate(this, e.Message);
                                    break;
                                }
                            // Memo Notification
                            case (uint)GeneralMessageType.Memo:
                                {
                                    // Memo payloads are decoded here, reading a session-aware
                                    // event from the payload's reader before the memo cache sees
                                    // it.
                                    var memoEvent = new GeneralMessageEvent();
                                    memoEvent.ReadFrom(Session, e.Message.Payload.Reader);
                                    MemoQueueCache.HandleMemo(memoEvent);
                                    break;
                                }
                            case (uint)GeneralMessageType.MemoDeleted:
                                {
                                    // Deletions are decoded into their own event type and passed
                                    // to a separate memo cache handler.
                                    var memoDeleteEvent = new GeneralMessageDeleteEvent();
                                    memoDeleteEvent.ReadFrom(Session, e.Message.Payload.Reader);
                                    MemoQueueCache.HandleMemoDeleted(memoDeleteEvent);
                                    break;
                                }

                            // ParameterValuesDepotListener Notification
                            case (uint)GeneralMessageType.ParameterQueryResultsChanged:
                                {
                                    ParameterValuesDepotProvider.HandleParameterQueryResultsChanged(this, e.Message);
                                    break;
                                }

                            // Events that need no handling here
                            case (uint)GeneralMessageType.AlertSetsApproved: //Fallthrough
                            // These IDs are acknowledged with no action; AlertSetRejected, though
                            // registered, has no case and reaches the default branch.
                            case (uint)GeneralMessageType.AlertSetApproved:
                                break;

                            default:
                                {
                                    // Any unlisted ID is only logged as a warning; no exception is
                                    // raised for it.
                                    TraceTopics.Statistics.warning("Critical message received EventID={}", e.Message.EventID);
                                    break;
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Handler failures are logged under this session and rethrown to the code
                        // that raised the message event.
                        TraceTopics.Statistics.exception(ex);
                        throw;
                    }
                }
            }
        }

        //------------------------------------------------------------------------------------

        private readonly Session _Session;
        private readonly StatisticCatalogWatcherCache _StatisticCatalogWatcherCache;
        private readonly StatisticListenerWatcherCache _StatisticListenerWatcherCache;
        private readonly AlertListenerWatcherCache _AlertListenerWatcherCache;
        private readonly AlertCatalogWatcherCache _AlertCatalogWatcherCache;
        private readonly ParameterValuesDepotWatcherCache _ParameterValuesDepotWatcherCache;
        private readonly MemoListCacheManager _MemoQueueCache;
        /// <summary>
        /// Created per manager before the constructor body runs, so its value is ready for the
        /// constructor's trace line.
        /// </summary>
        private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("StatisticsManager");

        /// <summary>
        /// Static, so one cache serves every session; GetInstance keys it by session.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, StatisticsManager> _StatisticsManagerCache
            = new ManagedWeakReferenceCache<Session, StatisticsManager>(TraceTopics.Statistics);

        /// <summary>
        /// Every ID here gets the change handler at registration; an event added here also needs a
        /// case in HandleChangeNotification, or it is only logged as a warning.
        /// </summary>
        private static readonly int[] _SessionEventIds = new[]
            {
                (int)GeneralMessageType.AlertSetsAdded,
                (int)GeneralMessageType.AlertSetsUpdated,
                (int)GeneralMessageType.AlertSetsRemoved,

                (int)GeneralMessageType.StatisticValueUpdated,
                (int)GeneralMessageType.StatisticAlertValueUpdated,

                // These are the events used by the WorkgroupQueueInfoStatusProvider to implement support for
                // flicker-free updates of the provider's ListContentsChanged event's DataReader result.
                // This was derived from the Alert model implemented for WorkgroupQueueInfo.AlertStates
                // DataReader updating. Since ScriptAttachedUsers and ServiceSkillRequirmentsMet use the
                // same command object as for AlertStates, these are also covered by the following events.
                (int)GeneralMessageType.AlertSetApproved,
                (int)GeneralMessageType.AlertSetRejected,
                (int)GeneralMessageType.AlertSetsApproved,
                (int)GeneralMessageType.ParameterQueryResultsChanged,

                // Memo Event
                (int)GeneralMessageType.Memo,

                // Memo Deleted
                (int)GeneralMessageType.MemoDeleted
            };
    }

    //------------------------------------------------------------------------------------
}
