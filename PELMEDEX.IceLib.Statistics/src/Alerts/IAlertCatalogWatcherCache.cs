using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Cache of alert sets watched by alert catalog watchers.  Handles starting, changing and stopping
    /// watches, and forwards alert set creation, update, removal and subscription changes.
    /// </summary>
    internal interface IAlertCatalogWatcherCache
    {
        /// <summary>
        /// Gets this watch cache's internal statistic manager.
        /// </summary>
        /// <value>The statistics manager.</value>
        StatisticsManager StatisticsManager { get; }
        
        /// <summary>
        /// Determines whether [is watching] [the specified alertset].
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <returns>True if the cache is watching the alert set, false otherwise.</returns>
        bool IsWatching(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Determines if the cache in is watching an alert set.
        /// </summary>
        /// <param name="watcher">The alert set watcher.</param>
        /// <param name="alertSetId">The alert set id.</param>
        /// <returns>True if the cache is watching the alert set, false otherwise.</returns>
        bool IsWatching(IAlertCatalogWatcher watcher, string alertSetId);

        /// <summary>
        /// Determines if the cache in is watching an alert set.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="alertSetCache">The alert set to search for.</param>
        /// <returns>True if the cache is watching the alert set, false otherwise.</returns>
        bool IsWatching(IAlertCatalogWatcher watcher, AlertSetCache alertSetCache);

        /// <summary>
        /// Starts the watch on alertsets based on a list of categories and a list of properties to export,
        /// as an alternative to specifying explicit alert sets.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="categories">The categories.</param>
        /// <param name="properties">The properties to request, or null for the default list of properties.</param>
        void StartWatching(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties);

        /// <summary>
        /// Changes the watch on alertsets based on a list of categories and a list of properties to export.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="categories">The categories.</param>
        /// <param name="properties">The properties to request, or null for the default list of properties.</param>
        void ChangeWatch(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties);

        /// <summary>
        /// Starts the watch on explicit alert sets, as an alternative to specifying categories and/or properties.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="alertSets">The alert sets.</param>
        /// <param name="properties">The properties.</param>
        void StartWatching(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties);

        /// <summary>
        /// Changes the watch on explicit alert sets, as an alternative to specifying categories and/or properties.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="alertSets">The alert sets.</param>
        /// <param name="properties">The properties to request, or null for the default list of properties.</param>
        void ChangeWatch(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties);

        /// <summary>
        /// Stops the watch on alertsets.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        void StopWatching(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Stops the watching alert set which has an AccessMode of AdminAccess.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        void StopWatchingAlertAdministrator(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Starts the watching alert set which has an AccessMode of AdminAccess.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        void StartWatching(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Prepares the AlertSetCache to create a new AlertSet based on an EditableAlertSet.
        /// </summary>
        /// <param name="fromSet">The from set.</param>
        void CreateAlertSet(EditableAlertSet fromSet);

        /// <summary>
        /// Prepares the AlertSet to change it's properties.
        /// </summary>
        /// <param name="fromSet">The alert set to change.</param>
        void UpdateAlertSet(EditableAlertSet fromSet);        

        /// <summary>
        /// Correspondent method for AlertSet.RemoveOnCommit()
        /// </summary>
        /// <param name="alertSetId">The alert set id.</param>
        void RemoveAlertSet(string alertSetId);

        /// <summary>
        /// Updates the subscribers of an alert set.
        /// </summary>
        /// <param name="subscribers">The subscribers.</param>
        /// <param name="alertSetId">The alert set id.</param>
        void UpdateSubscriptions(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId);
        
        /// <summary>
        /// Gets the alert sets of interest to the given watcher.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <returns>AlertSets.</returns>
        ReadOnlyCollection<AlertSet> GetAlertSets(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Gets the watched owner default alert set.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <returns>Owner's default AlertSet.</returns>
        AlertSet GetWatchedOwnerDefaultAlertSet(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Gets the watched shared alert sets.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <returns>List of Owner's shared alert sets.</returns>
        ReadOnlyCollection<AlertSet> GetWatchedSharedAlertSets(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Gets all watched alert sets.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <returns>List of all watched AlertSets in the change.</returns>
        ReadOnlyCollection<AlertSet> GetWatchedAlertSets(IAlertCatalogWatcher watcher);

        /// <summary>
        /// Gets the alert definitions of a particular watch.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="statisticKey">The statistic key. Parameter optional.</param>
        /// <param name="subscribedOnly">if set to <c>true</c> [subscribed only].</param>
        /// <returns>List of AlertDefinitions in a watch.</returns>
        ReadOnlyCollection<AlertDefinition> GetAlertDefinitions(IAlertCatalogWatcher watcher, StatisticKey statisticKey, bool subscribedOnly);

        /// <summary>
        /// Gets the alert set.
        /// </summary>
        /// <param name="watcher">The watcher.</param>
        /// <param name="alertSetId">The alert set id.</param>
        /// <returns>AlertSet.</returns>
        AlertSet GetAlertSet(IAlertCatalogWatcher watcher, string alertSetId);

        /// <summary>
        /// Correspondent method for AlertSet.Subscribe
        /// </summary>
        /// <param name="alertSetToSubscribe">The alert set to subscribe.</param>
        /// <param name="subscribeFlag">if set to <c>true</c> [subscribe flag].</param>
        void Subscribe(AlertSet alertSetToSubscribe, bool subscribeFlag);

        /// <summary>
        /// Handles a message announcing that alert sets were added. The manager is passed in
        /// explicitly rather than read from the StatisticsManager property, so the caller decides
        /// which manager the message belongs to. It pairs with CreateAlertSet, which only prepares
        /// the cache for a new set.
        /// </summary>
        void HandleAlertSetsAdded(StatisticsManager manager, PELMEDEX.ThinBridge.Message message);
        /// <summary>
        /// Handles a message announcing that alert sets were updated. Like HandleAlertSetsAdded, it
        /// takes the manager from the caller. It pairs with UpdateAlertSet and UpdateSubscriptions,
        /// which only prepare changes on an existing set.
        /// </summary>
        void HandleAlertSetsUpdated(StatisticsManager manager, PELMEDEX.ThinBridge.Message message);

        /// <summary>
        /// Handles the alert sets removed.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="message">The message.</param>
        void HandleAlertSetsRemoved(StatisticsManager manager, PELMEDEX.ThinBridge.Message message);

        /// <summary>
        /// Transfers the ownership of the given alert set to the specified user.
        /// </summary>
        /// <param name="userId">
        /// The id of the user which will receive ownership.
        /// </param>
        /// <param name="alertSet">
        /// The alert set which will be assigned a new owner.
        /// </param>
        void TransferOwnership(string userId, AlertSet alertSet);
    }
}
