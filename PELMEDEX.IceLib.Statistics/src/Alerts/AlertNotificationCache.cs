using System;
using System.Collections.Generic;
using PELMEDEX.Ion.Serialization;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Alert Notification Cache.
    /// </summary>
    internal class AlertNotificationCache
    {
        /// <summary>
        /// _ SyncRoot.
        /// </summary>
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// _Alert Set Map.
        /// </summary>
        private readonly Dictionary<AlertSet, List<AlertNotification>> _AlertSetMap = new Dictionary<AlertSet, List<AlertNotification>>();

        /// <summary>
        /// _Statistic Catalog.
        /// </summary>
        private StatisticCatalog _StatisticCatalog;

        /// <summary>
        /// Statistic Manager.
        /// </summary>
        private readonly StatisticsManager _StatisticManager;

        /// <summary>
        /// _Watching Status Messages.
        /// </summary>
        private bool _WatchingStatusMessages;

        /// <summary>
        /// Creates a new instance of an <code>AlertNotificationCache</code>
        /// with the specified statistics manager.
        /// </summary>
        /// <param name="statisticsManager"></param>
        public AlertNotificationCache(StatisticsManager statisticsManager)
        {
            _StatisticManager = statisticsManager;
        }

        /// <summary>
        /// Gets.
        /// </summary>
        /// <param name="alertSet"></param>
        /// <returns></returns>
        internal List<AlertNotification> Get(AlertSet alertSet)
        {
            // Returns the cached list itself when the set is known, so callers see later updates
            // and must not modify it; an unknown set gets a fresh empty list that is not stored.
            lock (_SyncRoot)
            {
                List<AlertNotification> notifications;
                if (!_AlertSetMap.TryGetValue(alertSet, out notifications))
                {
                    notifications = new List<AlertNotification>();
                }
                return notifications;
            }
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        internal List<AlertNotification> GetAll()
        {
            // Builds a new flattened list on each call, so callers may keep or modify it without
            // touching the cache.
            lock (_SyncRoot)
            {
                List<AlertNotification> notifications = new List<AlertNotification>();
                foreach (KeyValuePair<AlertSet, List<AlertNotification>> kvp in _AlertSetMap)
                {
                    notifications.AddRange(kvp.Value);
                }
                return notifications;
            }
        }

        /// <summary>
        /// Initialize alert set.
        /// </summary>
        /// <param name="alertSet"></param>
        internal void InitializeAlertSet(AlertSet alertSet)
        {
            // The catalogue is created and started on the first set initialised, and CleanUp stops
            // it once the last set is removed.
            lock (_SyncRoot)
            {
                // Initialize the statistic catalog.
                if (_StatisticCatalog == null)
                {
                    _StatisticCatalog = new StatisticCatalog(_StatisticManager);
                    _StatisticCatalog.StartWatching();
                }

                // Only need to initialize and alert set once.
                if (!_AlertSetMap.ContainsKey(alertSet))
                {
                    // Initialize cache to empty values (checked values).
                    // Loop through all the alert definitions in the alert set.
                    foreach (AlertDefinition def in alertSet.AlertDefinitions)
                    {
                        // Loop through all the rules in the alert definition.
                        foreach (AlertRule rule in def.AlertRules)
                        {
                            // Seeds one cleared notification per rule with no reader, so each rule
                            // has an entry before any real data arrives.
                            Update(def, rule, DateTime.Now, true, null, null, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update.
        /// </summary>
        /// <param name="def"></param>
        /// <param name="rule"></param>
        /// <param name="received"></param>
        /// <param name="cleared"></param>
        /// <param name="statisticDefinitionId"></param>
        /// <param name="reader"></param>
        /// <param name="includeAllExpandedDefinitions"></param>
        /// <returns></returns>
        public List<AlertNotification> Update(AlertDefinition def, AlertRule rule, DateTime received, bool cleared, String statisticDefinitionId,
            BinaryReader reader, bool includeAllExpandedDefinitions)
        {
            // Returns the notifications touched by this call: the existing matches if any,
            // otherwise one new notification, or an empty list when the statistic is unknown to
            // the catalogue.
            lock (_SyncRoot)
            {
                // Expanded definition only if different than the one specified.
                string expandedStatisticDefinitionId = string.Empty;
                // An empty id means the notification is for the rule's own statistic; only a
                // different id is recorded, so for example id "A" on a rule keyed "A" is stored as
                // empty.
                if (
                        !string.IsNullOrEmpty(statisticDefinitionId) &&
                        rule.AlertDefinition.StatisticKey.Identifier.Uri != statisticDefinitionId)
                {
                    expandedStatisticDefinitionId = statisticDefinitionId;
                }

                List<AlertNotification> notifications;
                // Update also creates the set's entry, so callers that skip InitializeAlertSet
                // still get their notifications cached.
                if (!_AlertSetMap.TryGetValue(def.AlertSet, out notifications))
                {
                    notifications = new List<AlertNotification>();
                    _AlertSetMap.Add(def.AlertSet, notifications);
                }

                // Find existing notification with given rule and stat.
                var alertNotifications = notifications.FindAll(an => an.Rule == rule &&
                    (includeAllExpandedDefinitions || an.ExpandedStatisticDefinitionId == expandedStatisticDefinitionId));
                // With includeAllExpandedDefinitions set, every notification of the rule is
                // updated whatever its expanded id; otherwise only the one matching this id.
                if (alertNotifications.Count != 0)
                {
                    foreach (AlertNotification a in alertNotifications)
                    {
                        // Update the value.
                        if (reader == null)
                        {
                            // Mark that the value is unavailable.
                            a.Value.SetValue(string.Empty);
                        }
                        else
                        {
                            // Existing values are refreshed in place, so references handed out
                            // earlier see the new data.
                            a.Value.SetValue(reader);
                        }

                        // Update the metadata.
                        a.Received = received;
                        a.Cleared = cleared;
                        // The expanded id is left alone when all expansions are updated together,
                        // so each one keeps its own id.
                        if (!includeAllExpandedDefinitions)
                        {
                            a.ExpandedStatisticDefinitionId = expandedStatisticDefinitionId;
                        }
                    }
                    return alertNotifications;
                }

                // Build a new alert notification.
                StatisticDefinition statisticDefinition = _StatisticCatalog.GetStatisticDefinition(def.StatisticKey.Identifier);
                // The catalogue must exist here, so InitializeAlertSet has to run before the first
                // new notification is built.
                if (statisticDefinition == null)
                {
                    // Skip unknown stat data.
                    StatisticValue.ReadUnknownStatisticValue(reader);
                    return new List<AlertNotification>();
                }

                // Is the type a status?
                if (statisticDefinition.ValueType == StatisticValueType.StatusMessageKey && !_WatchingStatusMessages)
                {
                    // Reference count the status messages cache.
                    StatisticDefinition.ReferenceStatusMessageList(statisticDefinition.Session);
                    _WatchingStatusMessages = true;
                }

                // Create the value.
                StatisticValue statisticValue = StatisticValueFactory.CreateValue(statisticDefinition.ValueType, statisticDefinition);
                // With no reader the new value keeps whatever CreateValue set it to.
                if (reader != null)
                {
                    statisticValue.SetValue(reader);
                }

                // Add the new alert notification.
                AlertNotification newAn = new AlertNotification(def, rule, statisticValue, received, cleared)
                {
                    ExpandedStatisticDefinitionId = expandedStatisticDefinitionId
                };
                notifications.Add(newAn);
                return new List<AlertNotification> {newAn};
            }
        }

        /// <summary>
        /// Update rules.
        /// </summary>
        /// <param name="rulesToAdd"></param>
        /// <param name="rulesToRemove"></param>
        internal void UpdateRules(IEnumerable<AlertRule> rulesToAdd, IEnumerable<AlertRule> rulesToRemove)
        {
            // Removals run before additions, so a rule in both lists ends up with one fresh
            // cleared notification. Both removals and additions run under the cache lock.
            lock (_SyncRoot)
            {
                foreach (AlertRule rule in rulesToRemove)
                {
                    List<AlertNotification> notifications;
                    if (_AlertSetMap.TryGetValue(rule.AlertDefinition.AlertSet, out notifications))
                    {
                        notifications.RemoveAll(notification => notification.Rule == rule);
                    }
                }

                // All added rules share one timestamp.
                var notificationTime = DateTime.Now;
                foreach (AlertRule rule in rulesToAdd)
                {
                    Update(rule.AlertDefinition, rule, notificationTime, true, null, null, false);
                }
            }
        }

        /// <summary>
        /// Removes the alert set from the cache.
        /// </summary>
        /// <param name="set">The alert set to remove.</param>
        public void Remove(AlertSet set)
        {
            lock (_SyncRoot)
            {
                if (_AlertSetMap.ContainsKey(set))
                {
                    _AlertSetMap.Remove(set);
                    // Removing the last set stops the catalogue and releases the status message
                    // reference.
                    CleanUp();
                }
            }
        }


        /// <summary>
        /// Clean up.
        /// </summary>
        public void CleanUp()
        {
            lock (_SyncRoot)
            {
                // Shared resources are released only when no alert set is cached.
                if (_AlertSetMap.Count == 0)
                {
                    if (_StatisticCatalog != null)
                    {
                        if (_StatisticCatalog.IsWatching())
                        {
                            _StatisticCatalog.StopWatching();
                        }
                        _StatisticCatalog = null;
                    }

                    if (_WatchingStatusMessages)
                    {
                        StatisticDefinition.DereferenceStatusMessageList();
                        _WatchingStatusMessages = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current alert sets for which we are receiving notifications.
        /// </summary>
        /// <returns>The currently watched alert sets.</returns>
        public HashSet<AlertSet> GetAlertSets()
        {
            lock (_SyncRoot)
            {
                // Returns a copy of the keys, so callers may enumerate it while the cache changes.
                HashSet<AlertSet> alertSets = new HashSet<AlertSet>();
                foreach (KeyValuePair<AlertSet, List<AlertNotification>> kvp in _AlertSetMap)
                {
                    alertSets.Add(kvp.Key);
                }
                return alertSets;
            }
        }
    }

    /// <summary>
    /// Alert Notification Event Args.
    /// </summary>
    public class AlertNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// _Alert Notifications.
        /// </summary>
        private readonly List<AlertNotification> _AlertNotifications;

        /// <summary>
        /// Creates a new instance of <code>AlertNotificationEventArgs</code> containing the specified
        /// <code>alertNotifications</code>.
        /// </summary>
        /// <param name="alertNotifications"></param>
        internal AlertNotificationEventArgs(List<AlertNotification> alertNotifications)
        {
            // The list is stored, not copied, so later changes to it show through
            // AlertNotifications.
            _AlertNotifications = alertNotifications;
        }

        /// <summary>
        /// Alert Notifications.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertNotification> AlertNotifications => _AlertNotifications.AsReadOnly();
    }
}
