using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Global alert catalog.
    /// </summary>
    public class AlertCatalog
    {
        #region "Member Variables"

        /// <summary>Watcher cache associated with this alert catalog.</summary>
        private readonly IAlertCatalogWatcherCache _WatcherCache;

        /// <summary>
        /// The StatisticsManager to which this catalog belongs.
        /// </summary>
        private readonly StatisticsManager _Manager;

        /// <summary>Manages asynchronous alert set tasks.</summary>
        private readonly AsyncTaskTracker<AsyncAlertSetState> _AsyncTaskTracker;

        /// <summary>Proxy that watches updates for the alert catalog.</summary>
        private readonly AlertCatalogWatcherProxy _AlertCatalogWatcherProxy;

        #endregion

        #region "Events"

        /// <summary>Event for when the alert set has been updated.</summary>
        public event EventHandler<AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> AlertCatalogChanged;

        #endregion

        #region "ITracingOwner Members"

        /// <summary>
        /// The instance ID.
        /// </summary>
        private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("AlertCatalog");

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="statisticsManager">StatisticsManager.</param>
        public AlertCatalog(StatisticsManager statisticsManager)
        {
            // The manager has to be non-null, because the session, the watcher cache and the async
            // task tracker all come from it.
            Guard.ArgumentNotNull(statisticsManager, "statisticsManager");

            _Manager = statisticsManager;
            // All operations are delegated to the manager's shared watcher cache, and this catalog
            // is identified there only by its proxy.
            _WatcherCache = statisticsManager.AlertCatalogWatcherCache;

            _Manager = statisticsManager;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncAlertSetState>(_Manager.Session);
            // The proxy is the one watcher identity this catalog registers with the cache. Reusing
            // the same instance is what lets IsWatching, ChangeWatch and StopWatching find the
            // watch that was started earlier.
            _AlertCatalogWatcherProxy = new AlertCatalogWatcherProxy(this);

            TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
        }

        /// <summary>
        /// Gets the instance ID.
        /// </summary>
        internal LabeledInstanceId InstanceId
        {
            get { return _InstanceId; }
        }

        /// <summary>
        /// Invokes the alert set updated event.
        /// </summary>
        /// <param name="changed">Event arguments.</param>
        internal void OnRaiseAlertCatalogChanged(AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> changed)
        {
            // SafeRaise is used so that a missing subscriber list or a handler that throws is
            // handled and traced under this instance id.
            EventHelper.SafeRaise(AlertCatalogChanged, this, changed, TraceTopics.Statistics, _InstanceId);
        }

        #region "Update Alert Set Methods"

        /// <summary>
        /// Creates the specified alert set.
        /// </summary>
        /// <param name="alertSet">AlertSet.</param>
        private void CreateAlertSetImpl(EditableAlertSet alertSet)
        {
            _WatcherCache.CreateAlertSet(alertSet);
        }

        /// <summary>
        /// Verifies the arguments used by the AlertSet creation methods.
        /// </summary>
        /// <param name="alertSet">AlertSet.</param>
        /// <param name="session">IceLib Session.</param>
        private static void VerifyCreateArguments(EditableAlertSet alertSet, Session session)
        {
            Guard.ArgumentNotNull(alertSet, "alertSet");

            // Only alert sets marked for adding to the server can be created. An editable alert
            // set in any other update state is rejected before any server call or async task is
            // made.
            if (alertSet.UpdateOperation != EditableAlertSetUpdateOperation.Create)
            {
                throw new InvalidOperationException(LocalResourceStrings.AlertSetNotEditableError(session));
            }
        }

        /// <summary>
        /// Creates the specified alert set.
        /// </summary>
        /// <param name="alertSet">Alert set.</param>
        public void CreateAlertSet(EditableAlertSet alertSet)
        {
            VerifyCreateArguments(alertSet, _Manager.Session);
            CreateAlertSetImpl(alertSet);
        }

        /// <summary>
        /// Creates the specified alert set.
        /// </summary>
        /// <param name="alertSet">Alert set.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void CreateAlertSetAsync(EditableAlertSet alertSet, AsyncCompletedEventHandler completedCallback,
            object userState)
        {
            VerifyCreateArguments(alertSet, _Manager.Session);

            // The task id is taken first so that the trace context below, and the async state,
            // carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSet,
                        taskId,
                        completedCallback,
                        userState);

                    // The tracker runs the perform step in the background and then calls the
                    // completed handler. Any exception from the perform step reaches the caller
                    // through the async state, not through a throw here.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        CreateAlertSetAsyncPerformTask,
                        CreateAlertSetAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the AlertSet asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void CreateAlertSetAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    CreateAlertSetImpl(asyncState.EditableAlertSet);
                }
                catch (Exception e)
                {
                    // This exception is logged and rethrown so the tracker can record it in the
                    // async state, where the completed handler passes it on as the Error value.
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of CreateAlertSetAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void CreateAlertSetAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The Error, Cancelled and UserState values all come from the tracker-filled
                // state, and the callback may be null. The callback is raised through SafeRaise
                // with this catalog as the sender.
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        /// <summary>
        /// Updates the specified alert set.
        /// </summary>
        /// <param name="alertSet">AlertSet.</param>
        private void UpdateAlertSetImpl(EditableAlertSet alertSet)
        {
            _WatcherCache.UpdateAlertSet(alertSet);
        }

        /// <summary>
        /// Updates the specified alert set.
        /// </summary>
        /// <param name="alertSet">EditableAlertSet.</param>
        public void UpdateAlertSet(EditableAlertSet alertSet)
        {
            // Update does not run the AddToServer check that creation does. Only null is rejected
            // here.
            Guard.ArgumentNotNull(alertSet, "alertSet");
            UpdateAlertSetImpl(alertSet);
        }

        /// <summary>
        /// Updates the AlertSet asynchronously.
        /// </summary>
        /// <param name="alertSet">The alert set to update.</param>
        /// <param name="completedCallback">Callback for when the updates are completed.</param>
        /// <param name="userState">User state.</param>
        public void UpdateAlertSetAsync(EditableAlertSet alertSet, AsyncCompletedEventHandler completedCallback,
            object userState)
        {
            Guard.ArgumentNotNull(alertSet, "alertSet");

            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSet,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        UpdateAlertSetAsyncPerformTask,
                        UpdateAlertSetAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the AlertSet asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void UpdateAlertSetAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    UpdateAlertSetImpl(asyncState.EditableAlertSet);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of UpdateAlertSetAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void UpdateAlertSetAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        /// <summary>
        /// Removes the specified alert set.
        /// </summary>
        /// <param name="alertSetId">AlertSet ID of the alert set to delete.</param>
        private void RemoveAlertSetImpl(string alertSetId)
        {
            _WatcherCache.RemoveAlertSet(alertSetId);
        }

        /// <summary>
        /// Removes the specified alert set.
        /// </summary>
        /// <param name="alertSetId">AlertSet ID of the alert set to delete.</param>
        public void RemoveAlertSet(string alertSetId)
        {
            // No argument check is done here. Null or empty ids are passed straight to the watcher
            // cache.
            RemoveAlertSetImpl(alertSetId);
        }

        /// <summary>
        /// Removes the AlertSet asynchronously.
        /// </summary>
        /// <param name="alertSetId">AlertSet ID of the alert set to delete.</param>
        /// <param name="completedCallback">Callback for when the updates are completed.</param>
        /// <param name="userState">User state.</param>
        public void RemoveAlertSetAsync(string alertSetId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // RemoveAlertSetAsync does no argument checks before queueing, so a bad id only shows
            // up later as the Error in the completed callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSetId,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        RemoveAlertSetAsyncPerformTask,
                        RemoveAlertSetAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the AlertSet asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void RemoveAlertSetAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    RemoveAlertSetImpl(asyncState.AlertSetId);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of RemoveAlertSetAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void RemoveAlertSetAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        /// <summary>
        /// Updates the specified alert set subscribers.
        /// </summary>
        /// <param name="subscribers">Subscribed Users.</param>
        /// <param name="alertSetId">Alert Set Id.</param>
        private void UpdateSubscriptionsImpl(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId)
        {
            _WatcherCache.UpdateSubscriptions(subscribers, alertSetId);
        }

        /// <summary>
        /// Updates the specified alert set subscribers.
        /// </summary>
        /// <param name="subscribers">Subscribed Users.</param>
        /// <param name="alertSetId">Alert Set Id.</param>
        public void UpdateSubscriptions(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId)
        {
            // The subscriber list must be non-null and non-empty, with no null members. The alert
            // set id must be non-null and non-empty.
            Guard.ArgumentCollectionNotEmptyAndMembersNotNull(subscribers, "subscribers");
            Guard.ArgumentNotNullOrEmptyString(alertSetId, "alertSetId");

            UpdateSubscriptionsImpl(subscribers, alertSetId);
        }

        /// <summary>
        /// Updates the specified alert set subscribers.
        /// </summary>
        /// <param name = "subscribers" > Subscribed Users.</param>
        /// <param name = "alertSetId" > Alert Set Id.</param>
        /// <param name = "completedCallback" > Callback for when the updates are completed.</param>
        /// <param name = "userState" > User state.</param>
        public void UpdateSubscriptionsAsync(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The validation is done before a task id is taken, so invalid input throws right away
            // and no task is queued.
            Guard.ArgumentCollectionNotEmptyAndMembersNotNull(subscribers, "subscribers");
            Guard.ArgumentNotNullOrEmptyString(alertSetId, "alertSetId");

            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        subscribers,
                        alertSetId,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        UpdateSubscriptionsAsyncPerformTask,
                        UpdateSubscriptionsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the alert set subscribers asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void UpdateSubscriptionsAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    UpdateSubscriptionsImpl(asyncState.Subscribers, asyncState.AlertSetId);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of UpdateSubscriptionsAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void UpdateSubscriptionsAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #region Transfer Ownership

        /// <summary>
        /// Implementation for transferring ownership of an alert set.
        /// </summary>
        /// <param name="userId">New owner user id.</param>
        /// <param name="alertSet">Alert Set.</param>
        private void TransferOwnershipImpl(string userId, AlertSet alertSet)
        {
            _WatcherCache.TransferOwnership(userId, alertSet);
        }

        /// <summary>
        /// Changes the AlertSet's ownership.
        /// </summary>
        /// <param name="userId">New Owner User Id.</param>
        /// <param name="alertSet">AlertSet.</param>
        public void TransferOwnership(string userId, AlertSet alertSet)
        {
            Guard.ArgumentNotNullOrEmptyString(userId, "userId");
            Guard.ArgumentNotNull(alertSet, "alertSet");

            // Owner-default alert sets keep their owner, and trying to transfer one throws here
            // before any cache call.
            if (alertSet.AccessMode == AlertSetAccessMode.OwnerDefault)
            {
                throw new InvalidOperationException("Can not transfer ownership of a default alert set.");
            }

            TransferOwnershipImpl(userId, alertSet);
        }

        /// <summary>
        /// Changes the AlertSet's ownership asynchronously.
        /// </summary>
        /// <param name="userId">New Owner User Id.</param>
        /// <param name="alertSet">Alert Set.</param>
        /// <param name="completedCallback">Callback for when the updates are completed.</param>
        /// <param name="userState">User state.</param>
        public void TransferOwnershipAsync(string userId, AlertSet alertSet, AsyncCompletedEventHandler completedCallback,
            object userState)
        {
            // TransferOwnershipAsync checks the user id and the alert set for null or empty, and
            // rejects owner-default alert sets, before queueing.
            Guard.ArgumentNotNullOrEmptyString(userId, "userId");
            Guard.ArgumentNotNull(alertSet, "alertSet");

            if (alertSet.AccessMode == AlertSetAccessMode.OwnerDefault)
            {
                throw new InvalidOperationException("Can not transfer ownership of a default alert set.");
            }

            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        userId,
                        alertSet,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        TransferOwnershipAsyncPerformTask,
                        TransferOwnershipAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Changes the AlertSet's ownership asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void TransferOwnershipAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    TransferOwnershipImpl(asyncState.UserId, asyncState.AlertSet);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of TransferOwnershipAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void TransferOwnershipAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #endregion

        #region "Alert Set Methods"

        /// <summary>
        /// Implementation for starting the watch for categories.
        /// </summary>
        /// <param name="categories">Category list.</param>
        /// <param name="properties">Properties.</param>
        private void StartWatchingImpl(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            _WatcherCache.StartWatching(_AlertCatalogWatcherProxy, categories, properties);
        }

        /// <summary>
        /// Implementation for starting the watch for alert sets.
        /// </summary>
        /// <param name="alertSets">AlertSets to be watched.</param>
        /// <param name="properties">Properties.</param>
        private void StartWatchingImpl(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            _WatcherCache.StartWatching(_AlertCatalogWatcherProxy, alertSets, properties);
        }

        /// <summary>
        /// Implementation for starting the watch for all alert sets.
        /// </summary>
        private void StartWatchingImpl()
        {
            _WatcherCache.StartWatching(_AlertCatalogWatcherProxy);
        }

        /// <summary>
        /// Returns whether or not an alert catalog is watching changes to alert sets.
        /// </summary>
        /// <returns>True if already watching; false otherwise.</returns>
        public bool IsWatching()
        {
            return _WatcherCache.IsWatching(_AlertCatalogWatcherProxy);
        }

        /// <summary>
        /// Retrieves the list of currently watched shared alert sets.
        /// </summary>
        /// <returns>List of shared alert sets.</returns>
        public ReadOnlyCollection<AlertSet> GetWatchedSharedAlertSets()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("StatisticCatalog.GetWatchedSharedAlertSets"))
                {
                    try
                    {
                        // The watcher cache holds the watched alert sets per proxy, so reads are
                        // refused until this catalog has started a watch.
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        return _WatcherCache.GetWatchedSharedAlertSets(_AlertCatalogWatcherProxy);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the currently watched owner default alert set.
        /// </summary>
        /// <returns>Owner default alert set.</returns>
        public AlertSet GetWatchedOwnerDefaultAlertSet()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("StatisticCatalog.GetWatchedOwnerDefaultAlertSet"))
                {
                    try
                    {
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        return _WatcherCache.GetWatchedOwnerDefaultAlertSet(_AlertCatalogWatcherProxy);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the list of currently watched alert sets.
        /// </summary>
        /// <returns>List of alert sets.</returns>
        public ReadOnlyCollection<AlertSet> GetWatchedAlertSets()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("StatisticCatalog.GetWatchedAlertSets"))
                {
                    try
                    {
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        return _WatcherCache.GetWatchedAlertSets(_AlertCatalogWatcherProxy);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the list of alert definitions for a particular statistic.
        /// </summary>
        /// <param name="statisticKey">Statistic Key.</param>
        /// <param name="subscribedOnly">Include only subscribed alert definitions.</param>
        /// <returns>List of alert definitions.</returns>
        public ReadOnlyCollection<AlertDefinition> GetAlertDefinitions(StatisticKey statisticKey, bool subscribedOnly)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("StatisticCatalog.GetAlertDefinitions"))
                {
                    try
                    {
                        // The null check is inside the try, so a null key is also logged before it
                        // is rethrown.
                        Guard.ArgumentNotNull(statisticKey, "statisticKey");
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        return _WatcherCache.GetAlertDefinitions(_AlertCatalogWatcherProxy, statisticKey, subscribedOnly);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a specific alert Set.
        /// </summary>
        /// <param name="alertSetId">Alert sets id.</param>
        /// <returns>Requested alert set.</returns>
        public AlertSet GetAlertSet(string alertSetId)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("StatisticCatalog.GetAlertSet"))
                {
                    try
                    {
                        // Only null is rejected, so an empty id is passed on to the cache.
                        Guard.ArgumentNotNull(alertSetId, "alertSetId");
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        return _WatcherCache.GetAlertSet(_AlertCatalogWatcherProxy, alertSetId);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        #region "Watching Methods"

        /// <summary>
        /// Starts watching categories of alert sets.
        /// </summary>
        /// <param name="categories">Categories to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        public void StartWatching(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertCatalog.StartWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // validate params
                        Guard.ArgumentIsValidEnumValue<AlertSetCategories>(categories, "categories");
                        // Checking that the value is a valid enum member is not enough, because a
                        // zero or negative category value must also be rejected. This also keeps
                        // category-based async states apart from alert-set ones in the async task.
                        Guard.ArgumentIsPositive((int)categories, "categories");
                        Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                        // Only one watch per catalog is allowed through this proxy. A second start
                        // has to go through ChangeWatch, or through StopWatching followed by a new
                        // start.
                        if (IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        StartWatchingImpl(categories, properties);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Starts watching specific alert sets.
        /// </summary>
        /// <param name="alertSets">Alert Sets to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        public void StartWatching(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertCatalog.StartWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // validate params
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(alertSets, "alertSets");
                        Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                        if (IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        StartWatchingImpl(alertSets, properties);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Starts watching changes.
        /// </summary>
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertCatalog.StartWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        if (IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        StartWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronously start watching categories of alert sets.
        /// </summary>
        /// <param name="categories">Categories to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void StartWatchingAsync(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The argument guards in this method run inside the trace context, after the task id
            // is taken. A guard failure is thrown synchronously from here and does not reach the
            // callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // validate params
                    Guard.ArgumentIsValidEnumValue<AlertSetCategories>(categories, "categories");
                    // Same positive-category rule as the blocking overload. The async task depends
                    // on it to tell category watches from alert-set watches.
                    Guard.ArgumentIsPositive((int)categories, "categories");
                    Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        categories,
                        properties,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        StartWatchingAsyncPerformTask,
                        StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously start watching specific alert sets.
        /// </summary>
        /// <param name="alertSets">Alert Sets to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void StartWatchingAsync(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // validate params
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(alertSets, "alertSets");
                    Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSets,
                        properties,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        StartWatchingAsyncPerformTask,
                        StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts watching changes asynchronously.
        /// </summary>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The async path does no "already watching" check before queueing. Any such failure
            // surfaces through the completed callback's Error.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        StartWatchingAsyncPerformTask,
                        StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous task to start watching alert sets.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StartWatchingAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // The three StartWatchingAsync overloads share this one task, so the branch is
                    // picked from which state fields are filled. The no-argument constructor
                    // leaves both the alert set and the watched properties unset, which leads to
                    // watching everything. The category overload has already required a positive
                    // category value, which selects the category branch. Any other state goes to
                    // the specific-alert-set branch.
                    if (asyncState.AlertSet == null && asyncState.WatchedProperties == null)
                    {
                        // start watching everything
                        StartWatchingImpl();
                    }
                    else if (asyncState.Categories != AlertSetCategories.Unknown)
                    {
                        // start watching categories
                        StartWatchingImpl(asyncState.Categories, asyncState.WatchedProperties);
                    }
                    else
                    {
                        // start watching specific alert sets
                        StartWatchingImpl(asyncState.AlertSets, asyncState.WatchedProperties);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of StartWatchingAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StartWatchingAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #region "ChangeWatch Methods"

        /// <summary>
        /// Implementation for changing the watch for categories.
        /// </summary>
        /// <param name="categories">Category list.</param>
        /// <param name="properties">Properties.</param>
        private void ChangeWatchImpl(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            _WatcherCache.ChangeWatch(_AlertCatalogWatcherProxy, categories, properties);
        }

        /// <summary>
        /// Implementation for changing the watch for alert sets.
        /// </summary>
        /// <param name="alertSets">AlertSets to be watched.</param>
        /// <param name="properties">Properties.</param>
        private void ChangeWatchImpl(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            _WatcherCache.ChangeWatch(_AlertCatalogWatcherProxy, alertSets, properties);
        }

        /// <summary>
        /// Changes categories of alert sets being watched.
        /// </summary>
        /// <param name="categories">Categories to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        public void ChangeWatch(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertCatalog.StartWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // validate params
                        Guard.ArgumentIsValidEnumValue<AlertSetCategories>(categories, "categories");
                        Guard.ArgumentIsPositive((int)categories, "categories");
                        Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                        // ChangeWatch only adjusts an existing watch, so it refuses to run before
                        // one of the StartWatching overloads has succeeded.
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        ChangeWatchImpl(categories, properties);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the specific alert sets being watched.
        /// </summary>
        /// <param name="alertSets">Alert Sets to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        public void ChangeWatch(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertCatalog.StartWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // validate params
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(alertSets, "alertSets");
                        Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        ChangeWatchImpl(alertSets, properties);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Statistics.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronously change categories of alert sets being watched.
        /// </summary>
        /// <param name="categories">Categories to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void ChangeWatchAsync(AlertSetCategories categories, IEnumerable<AlertSet.Property> properties,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // validate params
                    Guard.ArgumentIsValidEnumValue<AlertSetCategories>(categories, "categories");
                    // Same positive-category rule as ChangeWatch. ChangeWatchAsyncPerformTask uses
                    // the category value to choose its branch.
                    Guard.ArgumentIsPositive((int)categories, "categories");
                    Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        categories,
                        properties,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        ChangeWatchAsyncPerformTask,
                        ChangeWatchAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously change specific alert sets being watched.
        /// </summary>
        /// <param name="alertSets">Alert Sets to watch.</param>
        /// <param name="properties">Properties to watch.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void ChangeWatchAsync(IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // validate params
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(alertSets, "alertSets");
                    Guard.ArgumentCollectionNotNullOrEmpty(properties, "properties");

                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSets,
                        properties,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        ChangeWatchAsyncPerformTask,
                        ChangeWatchAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous task to change the alert set watch.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void ChangeWatchAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // ChangeWatchAsync has no "watch everything" form, so only two shapes arrive
                    // here. A state built with categories that passed the positive-value guard
                    // takes the category branch, and any other state is treated as an alert-set
                    // list.
                    if (asyncState.Categories != AlertSetCategories.Unknown)
                    {
                        // change watched categories
                        ChangeWatchImpl(asyncState.Categories, asyncState.WatchedProperties);
                    }
                    else
                    {
                        // change watched alert sets
                        ChangeWatchImpl(asyncState.AlertSets, asyncState.WatchedProperties);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of ChangeWatchAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void ChangeWatchAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #region "StopWatching Methods"

        /// <summary>
        /// Stops watching alert sets.
        /// </summary>
        private void StopWatchingImpl()
        {
            _WatcherCache.StopWatching(_AlertCatalogWatcherProxy);
        }

        /// <summary>
        /// Stops watching alert sets.
        /// </summary>
        public void StopWatching()
        {
            // Stopping is passed to the cache for this proxy with no check that a watch exists.
            StopWatchingImpl();
        }

        /// <summary>
        /// Asynchronously stops watching alert sets.
        /// </summary>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        StopWatchingAsyncPerformTask,
                        StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous task to stop watching alert sets.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StopWatchingAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of StopWatchingAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StopWatchingAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #region StopWatchingAlertAdministrator Methods

        /// <summary>
        /// Stop monitoring alert set packages.
        /// </summary>
        private void StopWatchingAlertAdministratorImpl()
        {
            // This stops the administrator-level monitoring for this catalog's proxy in the
            // watcher cache, which is separate from StopWatching.
            _WatcherCache.StopWatchingAlertAdministrator(_AlertCatalogWatcherProxy);
        }

        /// <summary>
        /// Stops monitoring any changes to alert sets.
        /// </summary>
        public void StopWatchingAlertAdministrator()
        {
            StopWatchingAlertAdministratorImpl();
        }

        /// <summary>
        /// Asynchronously stops monitoring any changes to alert sets.
        /// </summary>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state.</param>
        public void StopWatchingAlertAdministratorAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        StopWatchingAlertAdministratorAsyncPerformTask,
                        StopWatchingAlertAdministratorAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous task to stop monitoring changes to alert sets.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StopWatchingAlertAdministratorAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    StopWatchingAlertAdministratorImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of StopWatchingAlertAdministratorAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void StopWatchingAlertAdministratorAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #region Subscribe Methods

        /// <summary>
        /// Implementation for subscribing or unsubscribing the current user from an AlertSet.
        /// </summary>
        /// <param name="alertSet">AlertSet.</param>
        /// <param name="subscribeFlag">Subscribe?</param>
        private void SubscribeImpl(AlertSet alertSet, bool subscribeFlag)
        {
            _WatcherCache.Subscribe(alertSet, subscribeFlag);
        }

        /// <summary>
        /// Verifies the arguments used by the AlertSet subscribe methods.
        /// </summary>
        /// <param name="alertSet">AlertSet to subscribe to.</param>
        private static void VerifySubscribeArguments(AlertSet alertSet)
        {
            Guard.ArgumentNotNull(alertSet, "alertSet");

            // Subscribing and unsubscribing are not allowed on an owner-default alert set. This is
            // checked the same way by the blocking and async variants, before any task is created.
            if (alertSet.AccessMode == AlertSetAccessMode.OwnerDefault)
            {
                throw new InvalidOperationException("Cannot perform subscribe operation on default alert set");
            }
        }

        /// <summary>
        /// Subscribes/Unsubscribes the current user from receiving alerts on the alert set.
        /// </summary>
        /// <param name="alertSet">Alert Set to subscribe to.</param>
        /// <param name="subscribeFlag">Subscribe (true, false).</param>
        public void Subscribe(AlertSet alertSet, bool subscribeFlag)
        {
            VerifySubscribeArguments(alertSet);

            SubscribeImpl(alertSet, subscribeFlag);
        }

        /// <summary>
        /// Subscribes/Unsubscribes asynchronously the current user from receiving alerts on the alert set.
        /// </summary>
        /// <param name="alertSet">Alert Set to subscribe to.</param>
        /// <param name="subscribeFlag">Subscribe (true, false).</param>
        /// <param name="completedCallback">Callback for when the updates are completed.</param>
        /// <param name="userState">User state.</param>
        public void SubscribeAsync(AlertSet alertSet, bool subscribeFlag, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Validation happens before the task id is created, so a rejected alert set never
            // reaches the tracker.
            VerifySubscribeArguments(alertSet);

            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    AsyncAlertSetState asyncState = new AsyncAlertSetState(
                        alertSet,
                        subscribeFlag,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        SubscribeAsyncPerformTask,
                        SubscribeAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the current user asynchronously.
        /// </summary>
        /// <param name="asyncState">Async alert set state.</param>
        private void SubscribeAsyncPerformTask(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    SubscribeImpl(asyncState.AlertSet, asyncState.SubscribeFlag);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the completion of SubscribeAsync method.
        /// </summary>
        /// <param name="asyncState">Async state.</param>
        private void SubscribeAsyncCompleted(AsyncAlertSetState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    e,
                    TraceTopics.Statistics,
                    _InstanceId);
            }
        }

        #endregion

        #endregion

        #region AlertCatalogWatcherProxy Class

        /// <summary>
        /// This proxy is used by the alert catalog to watch changes.
        /// </summary>
        private class AlertCatalogWatcherProxy : IAlertCatalogWatcher
        {
            /// <summary>
            /// Back-reference to the catalog, used both for raising events and for reporting the
            /// catalog's instance id to the cache.
            /// </summary>
            private readonly AlertCatalog _AlertCatalog;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="parent">Alert catalog instance associated with this proxy.</param>
            public AlertCatalogWatcherProxy(AlertCatalog parent)
            {
                _AlertCatalog = parent;
            }

            /// <summary>
            /// Callback for when an alert set has been updated.
            /// </summary>
            /// <param name="alertSetUpdated">Alert Sets updated.</param>
            public void AlertCatalogChanged(AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> alertSetUpdated)
            {
                // Cache notifications are passed on as the catalog's own AlertCatalogChanged
                // event, with the catalog as the sender. SafeRaise handles the case where there
                // are no subscribers.
                EventHelper.SafeRaise(
                    _AlertCatalog.AlertCatalogChanged,
                    _AlertCatalog,
                    alertSetUpdated,
                    TraceTopics.Statistics,
                    _AlertCatalog._InstanceId);
            }

            /// <summary>
            /// Gets the instance ID of the parent alert catalog.
            /// </summary>
            public LabeledInstanceId InstanceId
            {
                get { return _AlertCatalog.InstanceId; }
            }
        }
        #endregion

        #region "AsyncAlertSetState Class"

        /// <summary>
        /// Async state for alert sets.
        /// </summary>
        private class AsyncAlertSetState : AsyncTaskState
        {
            /// <summary>
            /// Gets the callback to execute when the task completes.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }

            /// <summary>
            /// Gets the editable alertset.
            /// </summary>
            public EditableAlertSet EditableAlertSet { get; private set; }

            /// <summary>
            /// Gets the alert set id.
            /// </summary>
            public String AlertSetId { get; private set; }

            /// <summary>
            /// Gets the new owner user id.
            /// </summary>
            public string UserId { get; private set; }

            /// <summary>
            /// Gets the alert set.
            /// </summary>
            public AlertSet AlertSet { get; private set; }

            /// <summary>
            /// Gets whether or not to subscribe.
            /// </summary>
            public bool SubscribeFlag { get; private set; }

            /// <summary>
            /// Gets the categories being watched.
            /// </summary>
            public AlertSetCategories Categories { get; private set; }

            /// <summary>
            /// Gets the list of properties to watch for this alert set watch.
            /// </summary>
            public IEnumerable<AlertSet.Property> WatchedProperties { get; private set; }

            /// <summary>
            /// Gets the alert sets being watched.
            /// </summary>
            public IEnumerable<AlertSet> AlertSets { get; private set; }

            /// <summary>
            /// Gets the alert set subscribers.
            /// </summary>
            public IEnumerable<AlertSetSubscriber> Subscribers { get; private set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                // Used for the watch-everything, stop-watching and stop-administrator tasks. It
                // sets no alert set and no properties, which is what selects the watch-everything
                // branch.
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="alertSet">Alert Set being updated.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                EditableAlertSet alertSet,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                EditableAlertSet = alertSet;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="categories">Categories being watched.</param>
            /// <param name="watchedProperties">Properties being watched.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                AlertSetCategories categories,
                IEnumerable<AlertSet.Property> watchedProperties,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                // Categories and properties are both set here and the alert set list is left
                // unset, which selects the category branch in the watch tasks.
                WatchedProperties = watchedProperties;
                Categories = categories;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="alertSetIds">AlertSets being watched.</param>
            /// <param name="watchedProperties">Properties being watched.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                IEnumerable<AlertSet> alertSetIds,
                IEnumerable<AlertSet.Property> watchedProperties,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                WatchedProperties = watchedProperties;
                // The alert set list and properties are set here and Categories is left at its
                // default, which selects the alert-set branch.
                AlertSets = alertSetIds;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="alertSetId">AlertSet to delete.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                string alertSetId,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                AlertSetId = alertSetId;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="alertSet">Alert set to subscribe.</param>
            /// <param name="subscribeFlag">Whether to subscribe or not.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                AlertSet alertSet,
                bool subscribeFlag,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                AlertSet = alertSet;
                // Only this constructor sets SubscribeFlag. Every other state leaves it false.
                SubscribeFlag = subscribeFlag;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="subscribers">Subscribed Users.</param>
            /// <param name="alertSetId">Alert set id.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                IEnumerable<AlertSetSubscriber> subscribers,
                string alertSetId,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                Subscribers = subscribers;
                AlertSetId = alertSetId;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="userId">New Owner User Id.</param>
            /// <param name="alertSet">Alert Set to update.</param>
            /// <param name="taskId">Task ID.</param>
            /// <param name="completedCallback">Completed callback.</param>
            /// <param name="userState">User state.</param>
            public AsyncAlertSetState(
                string userId,
                AlertSet alertSet,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                UserId = userId;
                // AlertSet is set here and in the subscribe constructor, but these states are only
                // sent to the transfer and subscribe tasks.
                AlertSet = alertSet;
            }
        }

        #endregion
    }
}
