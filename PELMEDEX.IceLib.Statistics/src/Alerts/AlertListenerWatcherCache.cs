using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// This class provides a way to specify which alerts to receive notifications
    /// for, facilitates the storage of alerts in a cache and provides a method to update
    /// the client-side when alerts change.
    /// </summary>
    internal class AlertListenerWatcherCache
    {
        private readonly StatisticsManager _Manager;

        private IAlertListenerProvider _Provider;

        // Cache for watchers that track alerts.
        private readonly SimpleWatcherCacheStore<AlertFilterKey, AlertItem, IAlertListenerWatcher> _Cache;

        // Cache for storing the latest AlertNotifications.
        private readonly AlertNotificationCache _NotificationCache;

        private AlertCatalog _AlertCatalog;

        // Tracks which filter is interested in what alert change information.
        private Dictionary<IAlertListenerWatcher, AlertListenerFilter> _WatchFilters = new Dictionary<IAlertListenerWatcher, AlertListenerFilter>();

        internal AlertListenerWatcherCache(StatisticsManager manager)
        {
            _Manager = manager;
            _Cache = new SimpleWatcherCacheStore<AlertFilterKey, AlertItem, IAlertListenerWatcher>(manager.Session);
            _NotificationCache = new AlertNotificationCache(manager);
            _Provider = new AlertListenerProvider(this);
        }

        internal StatisticsManager StatisticsManager
        {
            get { return _Manager; }
        }

        internal bool ReserveForWatching(IAlertListenerWatcher watcher)
        {
            return _Cache.ReserveForWatching(watcher);
        }

        internal bool IsWatching(IAlertListenerWatcher watcher)
        {
            return _Cache.ContainsWatcher(watcher);
        }

        internal IAlertListenerProvider Provider
        {
            get
            {
                return _Provider;
            }
        }

        internal ReadOnlyCollection<AlertFilterKey> GetFilterKeys(IAlertListenerWatcher watcher)
        {
            return _Cache.GetWatchedKeys(watcher).AsReadOnly();
        }

        internal void ChangeWatchedValues(IAlertListenerWatcher watcher, AlertFilterKey[] keysToAdd, AlertFilterKey[] keysToRemove, bool replaceExisting, AlertListenerFilter filter)
        {
            using (TraceTopics.Statistics.scope("AlertListenerWatcherCache.ChangedWatchedValues"))
            {
                try
                {
                    lock (_WatchFilters)
                    {
                        // Calling again for the same watcher overwrites its filter, so only the
                        // most recent filter applies to catalog rule changes.
                        _WatchFilters[watcher] = filter;
                        if (_AlertCatalog == null)
                        {
                            // Start watching for AlertCatalog events.
                            _AlertCatalog = new AlertCatalog(_Manager);
                            _AlertCatalog.AlertCatalogChanged += HandleAlertCatalogChanged;
                            // The catalog is created once, when the first watcher registers, and
                            // is shared by every watcher; StopWatching tears it down only after
                            // the last filter is removed.
                            _AlertCatalog.StartWatching(AlertSetCategories.Subscribed | AlertSetCategories.OwnerDefault, new[] { AlertSet.Property.AlertDefinitions, AlertSet.Property.Id });
                        }
                    }

                    _Cache.ChangedWatchedValues(watcher, keysToAdd, keysToRemove, replaceExisting, k => new AlertItem(k), (itemsToWatch, itemsToNotWatch) =>
                    {
                        // Get alert data by first initializing the alert set to get baseline data and to get updateable 
                        // notifications before.
                        foreach (var item in itemsToWatch)
                        {
                            // Each newly watched alert set is initialized before the watch request
                            // goes out, so baseline notifications are in the cache before updates
                            // for that set can arrive.
                            _NotificationCache.InitializeAlertSet(item.Key.AlertSet);
                        }

                        // The third argument is false here, unlike StopWatching, which passes true
                        // when it drops every key of a watcher.
                        _Provider.SendAlertWatchRequest(itemsToWatch, itemsToNotWatch, false);
                    }, 
                    items =>
                    {
                        if (items.Count > 0)
                        {
                            var alertSets = items.Select(obj => obj.Key.AlertSet);
                            if (alertSets.Count() > 0)
                            {
                                // For each alert found, run the notification event handlers for any notifications.
                                var distinctAlertSet = alertSets.Distinct().ToList();
                                foreach (var alertSet in distinctAlertSet)
                                {
                                    watcher.RaiseAlertNotification(new AlertNotificationEventArgs(_NotificationCache.Get(alertSet)));
                                }
                            }
                        }
                    });
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        internal void StopWatching(IAlertListenerWatcher watcher)
        {
            using (TraceTopics.Statistics.scope("AlertListenerWatcherCache.StopWatching"))
            {
                try
                {
                    lock (_WatchFilters)
                    {
                        _WatchFilters.Remove(watcher);
                        // Once no filters remain, catalog events are unhooked and the catalog is
                        // dropped, so the next ChangeWatchedValues builds a new one.
                        if (_WatchFilters.Count == 0 && _AlertCatalog != null)
                        {
                            // Stop watching for AlertCatalog events.
                            _AlertCatalog.AlertCatalogChanged -= HandleAlertCatalogChanged;
                            if (_AlertCatalog.IsWatching())
                            {
                                _AlertCatalog.StopWatching();
                            }
                            _AlertCatalog = null;
                        }
                    }
                    _Cache.StopWatching(watcher, itemsToNotWatch => _Provider.SendAlertWatchRequest(null, itemsToNotWatch, true));
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
                finally
                {
                    // Runs in finally, so cached notifications are pruned even when the watch
                    // request fails.
                    CleanUpAlertNotifications();
                }
            }
        }

        // <summary>
        // Gets rid of the AlertNotifications for AlertSets that there is no longer
        // any watchers for.
        // </summary>
        private void CleanUpAlertNotifications()
        {
            using (TraceTopics.Statistics.scope("AlertListenerWatcherCache.CleanUpAlertNotifications"))
            {
                try
                {
                    // Clean up _NotificationCache by gettting rid of AlertNotifications with no watchers.
                    var alertItems = _Cache.GetAllKeys();
                    var hashAlertSets = _NotificationCache.GetAlertSets();
                    // With an empty cache there are no sets to check against the watched keys, so
                    // the notification cache is only cleaned up.
                    if (hashAlertSets.Count == 0)
                    {
                        // We didn't have any notifications in our cache to begin with.
                        _NotificationCache.CleanUp();
                    }
                    else
                    {
                        // Loop through the AlertSets in the notification cache.
                        foreach (var alertSet in hashAlertSets)
                        {
                            // Matching is by reference, so an alert set that is equal but is a
                            // different instance still counts as unwatched and its notifications
                            // are removed.
                            var notFound = alertItems.Find(k => ReferenceEquals(k.AlertSet, alertSet)) == null;
                            if (notFound)
                            {
                                _NotificationCache.Remove(alertSet);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get a notification for the provided AlertSet.
        /// </summary>
        /// <returns>An item or null if one wasn't found.</returns>
        internal List<AlertNotification> GetNotifications(IAlertListenerWatcher watcher, AlertSet alertSet)
        {
            var watchedKeys = _Cache.GetWatchedKeys(watcher);
            watchedKeys.Find(k => ReferenceEquals(k.AlertSet, alertSet));
            // The result comes from the notification cache whether or not this watcher watches the
            // set; the Find result is not used.
            return _NotificationCache.Get(alertSet);
        }

        /// <summary>
        /// Gets all notifications for a specific statistic key.
        /// </summary>
        internal List<AlertNotification> GetNotifications(IAlertListenerWatcher watcher, StatisticKey statisticKey)
        {
            var returnList = new List<AlertNotification>();
            var watchedKeys = _Cache.GetWatchedKeys(watcher);
            // Every cached notification is scanned, and a notification is kept only if this
            // watcher watches its alert set (the same set, by Id, whichever instance holds it) and
            // its statistic key matches. An unwatched set gives an empty list, never null.
            var allNotifications = GetAllNotificationsForAllWatchers();
            foreach (var anItem in allNotifications)
            {
                var foundNotification = watchedKeys.Find(k => k.AlertSet.Equals(anItem.Alert.AlertSet) &&
                    anItem.Alert.StatisticKey == statisticKey);
                if (foundNotification != null)
                {
                    returnList.Add(anItem);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Gets all notifications for all watchers.
        /// </summary>
        internal List<AlertNotification> GetAllNotificationsForAllWatchers()
        {
            return _NotificationCache.GetAll();
        }

        internal AlertNotification ApplyAlertNotification(string alertDefinitionId, string alertRuleId, string statisticDefinitionId, DateTime timestamp, bool cleared, BinaryReader reader)
        {
            TraceTopics.Statistics.status("Got alert notification: definitionId={}, ruleId={}", alertDefinitionId, alertRuleId);

            // The first watched value whose alert set contains the definition id wins, so when
            // several watched sets share a definition id only the first is used.
            var keys = _Cache.FindValue(v => AlertSetContainsAlertDefinition(v.Key.AlertSet, alertDefinitionId));
            if (keys == null)
            {
                TraceTopics.Statistics.status("Not watching alert set, ignoring the notification.");
                return null;
            }

            var alertSet = keys.Key.AlertSet;
            var definition = alertSet.GetDefinition(alertDefinitionId);
            if (definition == null)
            {
                TraceTopics.Statistics.status("Alert definition does not exist, ignoring the notification.");
                return null;
            }

            // Get the specific rule instead of just first one, 
            var rule = definition.AlertRules.FirstOrDefault(r => r.Id == alertRuleId);
            if (rule == null)
            {
                TraceTopics.Statistics.status("Alert rule does not exist, ignoring notification");
                return null;
            }

            // Notify the cache and get the notification to continue on to cached watchers.
            var notification = _NotificationCache.Update(definition, rule, timestamp, cleared, statisticDefinitionId, reader, false);
            // Update can return several notifications, but only the first is passed back to
            // callers; null or empty means nothing is forwarded.
            return notification != null && notification.Count > 0 ? notification[0] : null;
        }

        internal void UpdateWatch(string alertDefinitionId, string alertRuleId, string statisticDefinitionId, DateTime timestamp, bool cleared, BinaryReader reader)
        {
            var notification = ApplyAlertNotification(alertDefinitionId, alertRuleId, statisticDefinitionId, timestamp, cleared, reader);

            // Pass along to all watchers of this alert set
            if (notification != null)
            {
                NotifyWatchersForAlert(new List<AlertNotification> { notification}, null);
            }
        }

        /// <summary>
        /// Performs a bulk update of alert values by reading items from the provided reader.
        /// </summary>
        /// <param name="reader">The reader to read in information from.</param>
        internal void BulkUpdateWatch(BinaryReader reader)
        {
            var notification = new List<AlertNotification>();
            reader.ReadMarkerStart();
            var remaining = reader.ReadUInt32();            // number of alert updates
            for (uint nn = 0; nn < remaining; nn++)
            {
                reader.ReadMarkerStart();                   // start alert updates marker

                var alertDefinitionId = reader.ReadString();
                var alertRuleId = reader.ReadString();
                var statisticDefinitionId = reader.ReadString();
                var timestampString = reader.ReadString();
                DateTime timestamp;
                // An empty timestamp gives default(DateTime) instead of a parse failure, so the
                // update is still applied.
                if (String.IsNullOrEmpty(timestampString))
                {
                    timestamp = new DateTime();
                }
                else
                {
                    timestamp = Conversions.ConvertToDateTime(timestampString);
                }
                var cleared = reader.ReadBool();

                TraceTopics.Statistics.note("Got alert update: DefinitionId={}, RuleId={}; Cleared={}, Timestamp={}",
                    alertDefinitionId, alertRuleId, cleared, timestamp);
                // The reader is passed on, so ApplyAlertNotification may read the value payload
                // from this entry before the end marker is read below.
                var updatedNotification = ApplyAlertNotification(alertDefinitionId, alertRuleId, statisticDefinitionId, timestamp, cleared, reader);
                if (updatedNotification != null)
                {
                    notification.Add(updatedNotification);
                }
                // Each entry's end marker is read even when the notification was ignored, which
                // keeps the reader aligned for the next entry.
                reader.ReadMarkerEnd();
            }
            reader.ReadMarkerEnd();
            // All updates in the batch go to the watchers in one call; an empty batch sends
            // nothing, because NotifyWatchersForAlert returns early.
            NotifyWatchersForAlert(notification, null);
        }

        /// <summary>
        /// This method finds the interested watchers and handles notifying them of the change.
        /// </summary>
        /// <param name="notifications">The notifications that are to be sent.</param>
        /// <param name="alertSet">The alert set that is changing or null to notify watchers.</param>
        private void NotifyWatchersForAlert(IEnumerable<AlertNotification> notifications, AlertSet alertSet)
        {
            if (notifications != null && notifications.Any())
            {
                // Collect the target IDs of the actions of the changed alerts.
                var targetIds = new List<string>();
                foreach(var itm in notifications)
                {
                    foreach (var action in itm.Rule.AlertActions)
                    {
                        targetIds.Add(action.TargetId);
                    }
                }

                // Watchers are chosen by the action target ids of the changed rules, so a watcher
                // whose keys target none of those ids gets nothing, even if it watches the set.
                var interestedWatchers = _Cache.GetWatchersByValue(a => targetIds.Any(b => b == a.Key.TargetId));
                foreach (var watcher in interestedWatchers)
                {
                    var alertsWatched = _Cache.GetValues(watcher);
                    // With no alert set, each watcher gets only notifications whose definition is
                    // in a set it watches. With an alert set, every notification for that set id
                    // is sent unfiltered, and the list may be empty.
                    var notificationsToSend = alertSet == null ?
                        notifications.Where(not => alertsWatched.Any(alert => AlertSetContainsAlertDefinition(alert.Key.AlertSet, not.Alert.Id))).ToList() :
                        notifications.Where(not => not.Alert.AlertSet.Id == alertSet.Id).ToList();
                    
                    watcher.RaiseAlertNotification(new AlertNotificationEventArgs(notificationsToSend));
                }
            }
        }

        private static bool AlertSetContainsAlertDefinition(AlertSet alertSet, string alertDefinitionId)
        {
            foreach (var adef in alertSet.AlertDefinitions)
            {
                if (adef.Id == alertDefinitionId)
                {
                    return true;
                }
            }
            return false;
        }

        internal void UpdateWatchedAlertSet(AlertSet alertSet, IEnumerable<AlertRule> rulesToAdd, IEnumerable<AlertRule> rulesToRemove)
        {
            // For all no longer watched rules, send the alert as being cleared
            foreach (var rulesR in rulesToRemove)
            {
                var removedDef = rulesR.AlertDefinition;
                // A removed rule is reported as a cleared notification stamped with the local time
                // before the cache drops the rule, so watchers see it end rather than just
                // disappear.
                UpdateWatch(removedDef.Id, rulesR.Id, null, DateTime.Now, true, null);
            }

            // Pass along to have notifications updated
            _NotificationCache.UpdateRules(rulesToAdd, rulesToRemove);
        }

        private  void HandleAlertCatalogChanged(object sender, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> e)
        {
            foreach (var alertSet in e.Changed)
            {
                var theseWatchers = _Cache.GetWatchersByValue(a => a.Key.AlertSet.Id == alertSet.Id);
                var rules = e.GetChangedRuleDeltas(alertSet);
                Dictionary<IAlertListenerWatcher, AlertListenerFilter> watchFilter;
                lock (_WatchFilters)
                {
                    // The filters are copied under the lock so watcher callbacks run without
                    // holding it; a watcher missing from the copy is skipped below.
                    watchFilter = new Dictionary<IAlertListenerWatcher, AlertListenerFilter>(_WatchFilters);
                }
                foreach (var w in theseWatchers)
                {
                    if (!watchFilter.ContainsKey(w))
                    {
                        continue;
                    }
                    var filteredRules = new List<AlertRuleDelta>();
                    if ((watchFilter[w] & AlertListenerFilter.Severity) != 0)
                    {
                        // A new rule matches every filter, so it can be added up to three times;
                        // the Distinct call further down removes the repeats.
                        filteredRules.AddRange(rules.Where(obj => ((obj.Changes & AlertRuleChange.ChangeSeverity) != 0) || ((obj.Changes & AlertRuleChange.New) != 0)).Select(obj => obj));
                    }

                    if ((watchFilter[w] & AlertListenerFilter.Condition) != 0)
                    {
                        filteredRules.AddRange(rules.Where(obj => ((obj.Changes & AlertRuleChange.ChangeCondition) != 0) || ((obj.Changes & AlertRuleChange.New) != 0)).Select(obj => obj));
                    }

                    if ((watchFilter[w] & AlertListenerFilter.Action) != 0)
                    {
                        filteredRules.AddRange(rules.Where(obj => ((obj.Changes & AlertRuleChange.ChangeAction) != 0) || ((obj.Changes & AlertRuleChange.New) != 0)).Select(obj => obj));
                    }

                    filteredRules = filteredRules.Distinct().ToList();
                    if (filteredRules.Count > 0)
                    {
                        TraceTopics.Statistics.note("Alerting watcher of {} rule changes", filteredRules.Count);
                        w.RaiseAlertChanged(new AlertListenerChangedEventArgs(filteredRules));
                    }
                    else
                    {
                        TraceTopics.Statistics.note("No rule changes of interest");
                    }
                }

                var notificationsSent = new List<AlertNotification>();
                // Only deltas whose change is exactly Removed are cleared here; a Removed flag
                // combined with other flags does not match.
                foreach (var r in rules.Where(obj => obj.Changes == AlertRuleChange.Removed))
                {
                    notificationsSent.AddRange(_NotificationCache.Update(r.Rule.AlertDefinition, r.Rule, DateTime.Now, true, String.Empty, null, includeAllExpandedDefinitions: true));
                }
                if (notificationsSent.Count > 0)
                {
                    // Passing the alert set makes the send filter by set id instead of by the
                    // watcher's watched definitions.
                    NotifyWatchersForAlert(notificationsSent, alertSet);
                }
            }
        }

        /// <summary>
        /// Cache value that wraps a filter key; the cache creates one for each newly watched key.
        /// </summary>
        internal class AlertItem
        {
            private readonly AlertFilterKey _Key;

            internal AlertItem(AlertFilterKey key)
            {
                _Key = key;
            }

            internal AlertFilterKey Key
            {
                get { return _Key; }
            }
        }
    }
}
