/*
 * Keeps a client-side cache of process instances for one monitor watch and turns server
 * notifications into added, changed and deleted events on the owning ProcessMonitor. StartWatching
 * empties the cache, draws a new filter id and asks the FlowMonitorProvider for running workflows;
 * update and delete notifications then change the dictionary under _SyncRoot, and the watcher
 * events are raised after the lock is released. A non-null _Filter marks an active watch, and
 * StopWatching clears the id, the filter and the cache together. SearchForProcesses runs one-off
 * searches beside the watch. The file also defines two small holders for a cancel request: an id
 * or instance plus a reason.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class ProcessMonitorCache
    {
        private readonly object _SyncRoot = new object();
        /// <summary>
        /// Static, so every cache draws from one shared sequence, and each StartWatching or
        /// SearchForProcesses call gets an id that has not been handed out before.
        /// </summary>
        private static readonly SimpleIdGen _FilterIdGen = new SimpleIdGen(501);

        /// <summary>
        /// Keyed by instance Id, ignoring case, so "ABC" and "abc" share one entry; the sorted
        /// order is the order GetCachedProcesses returns.
        /// </summary>
        private readonly SortedDictionary<string, ProcessInstance> _CachedInstances =
            new SortedDictionary<string, ProcessInstance>(StringComparer.InvariantCultureIgnoreCase);

        private readonly ProcessManager _Manager;
        private readonly ProcessMonitor _Watcher;
        private readonly FlowMonitorProvider _Provider;
        /// <summary>
        /// Zero means no watch is active; the constructor and StopWatching both leave it at zero.
        /// </summary>
        private uint _FilterId;
        /// <summary>
        /// Non-null only between a successful StartWatching and the next StopWatching; IsWatching
        /// tests only this field.
        /// </summary>
        private ProcessMonitorFilter _Filter;

        public ProcessMonitorCache(ProcessManager manager, ProcessMonitor watcher)
        {
            _FilterId = 0;
            _Manager = manager;
            _Watcher = watcher;
            _Provider = new FlowMonitorProvider(manager);
            // Last step of the constructor, so the manager is handed the cache only after all
            // fields are set.
            manager.AddProcessMonitorWatch(this);
        }

        internal ProcessManager Manager
        {
            get { return _Manager; }
        }

        internal Session Session
        {
            get { return _Manager.Session; }
        }

        public uint FilterId
        {
            get { return _FilterId; }
        }

        /// <summary>
        /// Only the cache is emptied; the filter and id are kept, so IsWatching still returns true
        /// afterwards.
        /// </summary>
        internal void ServerDown()
        {
            lock (_SyncRoot)
            {
                _CachedInstances.Clear();
            }
        }

        internal bool StartWatching(ProcessMonitorFilter filter)
        {
            using (TraceTopics.ProcessAutomation.scope("ProcessMonitorCache.StartWatching"))
            {
                lock (_SyncRoot)
                {
                    // The previous id and filter are kept so a failed query restores them; the
                    // cleared cache is not restored.
                    uint oldUid = _FilterId;
                    ProcessMonitorFilter oldFilter = _Filter;
                    try
                    {
                        _CachedInstances.Clear();
                        _FilterId = _FilterIdGen.GetNextId();
                        _Filter = filter;
                        // The provider's result is returned as is, and the new id becomes the
                        // watch id only if this call does not throw.
                        return _Provider.QueryRunningWorkflows(filter, _FilterId);
                    }
                    catch (Exception ex)
                    {
                        _FilterId = oldUid;
                        _Filter = oldFilter;
                        TraceTopics.ProcessAutomation.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a one-off search under a fresh filter id that is not stored, so the current watch's
        /// id, filter and cache are left alone.
        /// </summary>
        internal ProcessInstanceSearchResults SearchForProcesses(ProcessInstanceSearchSettings searchSettings)
        {
            using (TraceTopics.ProcessAutomation.scope("ProcessMonitorCache.SearchForProcesses"))
            {
                try
                {
                    lock (_SyncRoot)
                    {
                        // With no active watch the cache is emptied first; with a watch running,
                        // its cached instances are left untouched.
                        if (_Filter == null)
                        {
                            _CachedInstances.Clear();
                        }

                        uint filterId = _FilterIdGen.GetNextId();
                        var message = _Provider.SearchForWorkflows(searchSettings, filterId);
                        // A null reply gives an empty, read-only result with hasMoreItems set to
                        // false.
                        if (message == null)
                        {
                            return new ProcessInstanceSearchResults(new List<ProcessInstance>(0).AsReadOnly(), false);
                        }

                        List<ProcessInstance> results;
                        _Manager.DecodeProcessInstanceNotification(_Manager, message, true, false, out results);
                        // This flag is read after decoding the instances, so it must follow them
                        // in the payload; swapping the two reads would misread the stream.
                        bool hasMoreItems = message.Payload.Reader.ReadBoolean();
                        var searchResults = new ProcessInstanceSearchResults(results.AsReadOnly(), hasMoreItems);
                        return searchResults;
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.ProcessAutomation.exception(ex);
                    throw;
                }
            }
        }

        internal void StopWatching()
        {
            using (TraceTopics.ProcessAutomation.scope("ProcessMonitorCache.StopWatching"))
            {
                try
                {
                    lock (_SyncRoot)
                    {
                        // Copies are taken before the fields are reset so the provider still gets
                        // the watch being stopped.
                        uint filterId = _FilterId;
                        ProcessMonitorFilter filter = _Filter;

                        // State is reset before the provider call, so even if that call throws the
                        // cache reports no watch.
                        _FilterId = 0;
                        _Filter = null;
                        _CachedInstances.Clear();

                        if (filter != null)
                        {
                            _Provider.StopRunningWorkflows(filter, filterId);
                        }
                        else
                        {
                            TraceTopics.ProcessAutomation.verbose("No process watched currently");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while stopping are logged and swallowed, unlike the other methods,
                    // which rethrow.
                    TraceTopics.ProcessAutomation.exception(ex, "While trying to stop a process monitor watch");
                }
            }
        }

        internal void NotifyWatcherOfMonitorError(ProcessMonitorErrorEventArgs error)
        {
            try
            {
                // Errors raised by the watcher's handlers are logged and passed on to the caller.
                _Watcher.RaiseProcessMonitorError(error);
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// An instance already cached is reported as added when existingItemsNotification is true
        /// and as changed otherwise; either way the cached object is reported and its entry is not
        /// replaced. For example, with "A" cached and incoming "a" and "B" under a false flag,
        /// changed holds the cached "A", added holds "B", and "B" joins the cache.
        /// </summary>
        internal void HandleProcessInstanceUpdateNotification(List<ProcessInstance> processInstances, bool existingItemsNotification)
        {
            try
            {
                var added = new List<ProcessInstance>();
                var changed = new List<ProcessInstance>();

                lock (_SyncRoot)
                {
                    foreach (var processInstance in processInstances)
                    {
                        ProcessInstance cachedInstance;
                        if (_CachedInstances.TryGetValue(processInstance.Id, out cachedInstance))
                        {
                            if (existingItemsNotification)
                            {
                                // The server reports an existing instance that was already cached from an
                                // earlier notification; it is still reported to the watcher as an add.
                                added.Add(cachedInstance);
                                TraceTopics.ProcessAutomation.verbose("ProcessInstance added. {}", processInstance);
                            }
                            else
                            {
                                changed.Add(cachedInstance);
                                TraceTopics.ProcessAutomation.verbose("ProcessInstance changed. {}", processInstance);
                            }
                        }
                        else
                        {
                            added.Add(processInstance);
                            _CachedInstances.Add(processInstance.Id, processInstance);
                            TraceTopics.ProcessAutomation.verbose("ProcessInstance added. {}", processInstance);
                        }
                    }
                }

                // Events are raised after the lock is released, so handler code never runs while
                // _SyncRoot is held; added is always raised before changed.
                if (added.Count > 0)
                {
                    _Watcher.RaiseProcessInstanceAdded(added);
                }

                if (changed.Count > 0)
                {
                    _Watcher.RaiseProcessInstanceChanged(changed);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Ids not in the cache are only traced and produce no event; immediate is passed through
        /// to the watcher unchanged.
        /// </summary>
        internal void HandleProcessInstanceDeleteNotification(List<ProcessInstance> processInstances, bool immediate)
        {
            try
            {
                var deleted = new List<ProcessInstance>();

                lock (_SyncRoot)
                {
                    foreach (var processInstance in processInstances)
                    {
                        ProcessInstance cachedInstance;
                        if (_CachedInstances.TryGetValue(processInstance.Id, out cachedInstance))
                        {
                            // The entry is removed and the cached object, not the incoming one,
                            // goes into the deleted list.
                            _CachedInstances.Remove(cachedInstance.Id);
                            deleted.Add(cachedInstance);
                            TraceTopics.ProcessAutomation.verbose("ProcessInstance deleted. {}", processInstance);
                        }
                        else
                        {
                            TraceTopics.ProcessAutomation.verbose(
                                "ProcessInstance deleted, we don't have it in our cache. {}", processInstance);
                        }
                    }
                }

                // No event is raised when none of the ids were cached.
                if (deleted.Count > 0)
                {
                    _Watcher.RaiseProcessInstanceDeleted(deleted, immediate);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex);
                throw;
            }
        }

        internal ReadOnlyCollection<ProcessInstance> GetCachedProcesses()
        {
            List<ProcessInstance> results;
            ReadOnlyCollection<ProcessInstance> readOnlyResults;

            lock (_SyncRoot)
            {
                // A copy taken under the lock, so the returned collection does not change when
                // later notifications update the cache.
                results = new List<ProcessInstance>(_CachedInstances.Values);
                readOnlyResults = results.AsReadOnly();
            }

            return readOnlyResults;
        }

        internal bool IsWatching()
        {
            lock (_SyncRoot)
            {
                bool watching = (_Filter != null);
                return watching;
            }
        }
    }

    /// <summary>
    /// Pairs a process instance with a cancel reason; both must be non-null, while an empty id or
    /// reason is accepted.
    /// </summary>
    class ProcessMonitorCancelData
    {
        private readonly ProcessInstance _ProcessInstance;
        private readonly string _Reason;

        public ProcessMonitorCancelData(ProcessInstance processInstance, string cancelReason)
        {
            PELMEDEX.Guard.ArgumentNotNull(processInstance, "processInstance");
            PELMEDEX.Guard.ArgumentNotNull(cancelReason, "cancelReason");

            _ProcessInstance = processInstance;
            _Reason = cancelReason;
        }

        public ProcessMonitorCancelData(string processInstanceId, string cancelReason)
        {
            PELMEDEX.Guard.ArgumentNotNull(processInstanceId, "processInstanceId");
            PELMEDEX.Guard.ArgumentNotNull(cancelReason, "cancelReason");

            // Only the id is known here, so a ProcessInstance is built from it alone.
            _ProcessInstance = new ProcessInstance(processInstanceId);
            _Reason = cancelReason;
        }

        public ProcessInstance ProcessInstance
        {
            get { return _ProcessInstance; }
        }

        public string CancelReason
        {
            get { return _Reason; }
        }
    }

    /// <summary>
    /// The ProcessInstance cancel data.
    /// </summary>
    public class ProcessInstanceCancelData
    {
        private readonly string _ProcessInstanceId;
        private readonly string _Reason;

        /// <summary>
        /// Constructs the ProcessInstance cancel data from the id of the ProcessInstance to cancel and the reason
        /// for the cancel request.
        /// </summary>
        public ProcessInstanceCancelData(string processInstanceId, string cancelReason)
        {
            // Unlike ProcessMonitorCancelData, an empty id is rejected here; the reason only has
            // to be non-null and may be empty.
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(processInstanceId, "processInstanceId");
            PELMEDEX.Guard.ArgumentNotNull(cancelReason, "cancelReason");

            _ProcessInstanceId = processInstanceId;
            _Reason = cancelReason;
        }

        /// <summary>
        /// Gets the id of the ProcessInstance to cancel.
        /// </summary>
        public string ProcessInstanceId
        {
            get { return _ProcessInstanceId; }
        }

        /// <summary>
        /// Gets the cancel reason.
        /// </summary>
        public string CancelReason
        {
            get { return _Reason; }
        }

        /// <summary>
        /// Displays the ProcessInstance Id and cancel reason strings.
        /// </summary>
        /// <returns>The string content.</returns>
        public override string ToString()
        {
            // For id "p1" and reason "timeout" this gives "ProcessInstanceId: p1, CancelReason:
            // timeout".
            return string.Format("ProcessInstanceId: {0}, CancelReason: {1}", ProcessInstanceId, CancelReason);
        }
    }
}
