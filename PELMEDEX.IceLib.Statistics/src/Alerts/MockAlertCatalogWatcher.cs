/*
 * Keeps an in-memory catalog of alert sets for one Session and answers the alert catalog cache
 * calls from it, without any server traffic. Sets live in a dictionary keyed by Id, seeded with an
 * owner-default set for the session user. Create, update, subscribe and remove change that
 * dictionary under a lock on it and then raise AlertChangedEvent. Each watcher gets its own list
 * of sets, copied when it starts watching. Later creates and removes do not touch those lists, so
 * a watcher only sees new sets through GetAlertSets or the event. Incoming server messages are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Mock watcher to test all the alert ui stuff
    /// </summary>
    internal class MockAlertCatalogWatcher : IAlertCatalogWatcherCache
    {
        /// <summary>
        /// Holds one watcher per Session. The constructor is private, so GetInstance is the only
        /// way to get an instance.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, MockAlertCatalogWatcher> _MockAlertCatalogWatchers =
            new ManagedWeakReferenceCache<Session, MockAlertCatalogWatcher>(TraceTopics.Statistics);

        /// <summary>
        /// Every alert set known to this watcher, keyed by AlertSet.Id. Most methods lock this
        /// dictionary, and it also serves as the lock object.
        /// </summary>
        readonly Dictionary<string, AlertSet> _AlertSets = new Dictionary<string, AlertSet>();
        /// <summary>
        /// Maps a watcher's InstanceId to the sets it watches. Each list is filled once in
        /// StartWatching; ChangeWatch does not change it, and CreateAlertSet and RemoveAlertSet do
        /// not change it either.
        /// </summary>
        Dictionary<LabeledInstanceId, List<AlertSet>> _Watches = new Dictionary<LabeledInstanceId, List<AlertSet>>();
        /// <summary>
        /// Created once per instance. GetWatchedOwnerDefaultAlertSet returns it to every watcher,
        /// whatever that watcher asked to watch.
        /// </summary>
        readonly AlertSet _OwnerDefaultAlertSet;
        readonly StatisticsManager _Manager;
        readonly Session _Session;

        /// <summary>
        /// The owner-default set gets the same UTC time twice and the session user id three times.
        /// It is added to _AlertSets, so it shows up in GetAlertSets and in any watch started
        /// afterwards.
        /// </summary>
        private MockAlertCatalogWatcher(Session session)
        {
            _Manager = StatisticsManager.GetInstance(session);
            _Session = session;
            var dateTime = DateTime.UtcNow;
            _OwnerDefaultAlertSet = new AlertSet(Guid.NewGuid().ToString(), dateTime, dateTime,
                                                 _Session.UserId, _Session.UserId, _Session.UserId, AlertSetAccessMode.OwnerDefault);
            _OwnerDefaultAlertSet.DisplayString = _Session.UserLogOnId;
            _OwnerDefaultAlertSet.Description = "Default alert set for user '" + _Session.UserLogOnId + "'";
            _OwnerDefaultAlertSet.SubscribedByUser = true;

            _AlertSets.Add(_OwnerDefaultAlertSet.Id, _OwnerDefaultAlertSet);
        }

        public static MockAlertCatalogWatcher GetInstance(Session session)
        {
            var watcher = _MockAlertCatalogWatchers.GetOrCreate(session, () => new MockAlertCatalogWatcher(session));
            return watcher;
        }

        public event EventHandler<AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> AlertChangedEvent;
        
        /// <summary>
        /// Copying the delegate to a local means a handler removed after the null check is still
        /// called safely rather than causing a null reference.
        /// </summary>
        private void RaiseAlertChangedEvent(AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> eventArgs)
        {
            var handler = AlertChangedEvent;
            if (handler != null)
                handler(this, eventArgs);
        }

        /// <summary>
        /// The new set keeps fromSet.Id, which is a fresh Guid for a Create-mode editable set. Its
        /// access mode is always Shared, and it is marked subscribed by the user. _AlertSets.Add
        /// throws if that Id already exists. The created event is raised while the lock is held, so
        /// handlers run inside it.
        /// </summary>
        public void CreateAlertSet(EditableAlertSet fromSet)
        {
            lock (_AlertSets)
            {
                var dateTime = DateTime.Now;
                var newAlertSet = new AlertSet(fromSet.Id, dateTime, dateTime, _Manager.Session.UserId,
                               _Manager.Session.UserId, _Manager.Session.UserId, AlertSetAccessMode.Shared,
                               fromSet.Description, fromSet.DisplayString, true, false);
                CopyAlertSetGuts(fromSet, newAlertSet);

                _AlertSets.Add(newAlertSet.Id, newAlertSet);
                AddMockAlertSet(newAlertSet);

                var createdList = new List<AlertSet>();
                createdList.Add(newAlertSet);
                RaiseAlertChangedEvent(new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(null, createdList, null, null));
            }
        }

        /// <summary>
        /// Registers three filter keys for the new set with the listener watcher cache. Nothing
        /// happens when the manager has no AlertWatcher yet.
        /// </summary>
        void AddMockAlertSet(AlertSet alertSet)
        {
            if (_Manager.AlertWatcher == null)
                return;
            var keyList = new List<AlertFilterKey>
                              {
                                  new AlertFilterKey(alertSet, "PELMEDEX.Supervisor.IconAlertAction"),
                                  new AlertFilterKey(alertSet, "PELMEDEX.Supervisor.FontAlertAction"),
                                  new AlertFilterKey(alertSet, "PELMEDEX.Supervisor.SoundAlertAction")
                              };
            _Manager.AlertListenerWatcherCache.ChangeWatchedValues(_Manager.AlertWatcher, keyList.ToArray(), null, 
                true, AlertListenerFilter.None);

        }

        /// <summary>
        /// Only each definition's StatisticKey is carried across; the rules and actions of the
        /// source definitions are not copied. The copies are marked non-editable so they cannot be
        /// passed to EditableAlertSet's add and remove methods.
        /// </summary>
        private static void CopyAlertSetGuts(EditableAlertSet fromSet, AlertSet toSet)
        {
            // Copy everything into the new set over to a pure alert set
            foreach (var definition in fromSet.AlertDefinitions)
            {
                var newDef = new AlertDefinition(toSet, definition.StatisticKey);
                newDef.AlertSet = toSet;
                newDef.IsEditable = false;
                toSet.AlertMap.Add(newDef.StatisticKey, newDef);
            }
        }

        /// <summary>
        /// Create requests go to CreateAlertSet before any lock is taken. For other operations, an
        /// Id that is not in _AlertSets is silently ignored.
        /// </summary>
        public void UpdateAlertSet(EditableAlertSet fromSet)
        {
            if (fromSet.UpdateOperation == EditableAlertSetUpdateOperation.Create)
            {
                CreateAlertSet(fromSet);
                return;
            }
            lock (_AlertSets)
            {
                if (_AlertSets.ContainsKey(fromSet.Id))
                {
                    var currentSet = _AlertSets[fromSet.Id];

                    currentSet.Modified = DateTime.Now;

                    // The rules are collected before ModifyAlertSet runs, so currentSet still
                    // shows its old state. Except compares with AlertRule equality and drops
                    // duplicates. For example, current {A,B} and edited {B,C} give added {C} and
                    // removed {A}.
                    var currentAlertRules = GetAllAlertRules(currentSet);
                    var fromSetAlertRules = GetAllAlertRules(fromSet);
                    var addedRules = fromSetAlertRules.Except(currentAlertRules);
                    var removedRules = currentAlertRules.Except(fromSetAlertRules);
                    _Manager.AlertListenerWatcherCache.UpdateWatchedAlertSet(currentSet, addedRules, removedRules);

                    currentSet.ModifyAlertSet(_Manager, fromSet);
                    // The event always lists these five properties, even when only one of them
                    // changed.
                    var changes = new SortedList<AlertSet, List<AlertSet.Property>>();
                    var propList = new List<AlertSet.Property>();
                    propList.Add(AlertSet.Property.AlertDefinitions);
                    propList.Add(AlertSet.Property.Description);
                    propList.Add(AlertSet.Property.DisplayString);
                    propList.Add(AlertSet.Property.AccessMode);
                    propList.Add(AlertSet.Property.Modified);
                    changes.Add(currentSet, propList);
                    RaiseAlertChangedEvent(new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(changes, null, null, null));
                }
            }
        }

        /// <summary>
        /// Flattens the rules of every definition in AlertMap into one list, keeping duplicates. A
        /// set with no definitions gives an empty list.
        /// </summary>
        private static IEnumerable<AlertRule> GetAllAlertRules(AlertSet set)
        {
            var list = new List<AlertRule>();
            foreach (var alertDefinition in set.AlertMap)
            {
                list.AddRange(alertDefinition.Value.AlertRules);
            }
            return list;
        }

        /// <summary>
        /// Only the user's subscription flag changes. A set that is not in _AlertSets is ignored,
        /// and no event is raised for it.
        /// </summary>
        public void Subscribe(AlertSet alertSetToSubscribe, bool subscribeFlag)
        {
            lock (_AlertSets)
            {
                if (_AlertSets.ContainsKey(alertSetToSubscribe.Id))
                {
                    var set = _AlertSets[alertSetToSubscribe.Id];
                    set.SubscribedByUser = subscribeFlag;
                    var changes = new SortedList<AlertSet, List<AlertSet.Property>>();
                    var propList = new List<AlertSet.Property>();
                    propList.Add(AlertSet.Property.SubscribedByUser);
                    changes.Add(set, propList);
                    RaiseAlertChangedEvent(new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(changes, null, null, null));
                }
            }
        }

        /// <summary>
        /// Server notifications are ignored, so the catalog changes only through this class's own
        /// methods.
        /// </summary>
        public void HandleAlertSetsAdded(StatisticsManager manager, Message message)
        {
        }

        public void HandleAlertSetsUpdated(StatisticsManager manager, Message message)
        {
        }

        public void HandleAlertSetsRemoved(StatisticsManager manager, Message message)
        {
        }

        /// <summary>
        /// Watches every set that exists right now. A watcher that is already registered causes an
        /// InvalidOperationException.
        /// </summary>
        public void StartWatching(IAlertCatalogWatcher watcher)
        {
            if (_Watches.ContainsKey(watcher.InstanceId))
            {
                throw new InvalidOperationException(@"The watcher " + watcher.InstanceId + " is already watching");
            }
            _Watches.Add(watcher.InstanceId, new List<AlertSet>(_AlertSets.Values));
        }

        /// <summary>
        /// Builds the watcher's list from the requested categories; the properties argument is not
        /// used. Because of the else-if chain, a set that matches several categories is still added
        /// only once.
        /// </summary>
        public void StartWatching(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            if (_Watches.ContainsKey(watcher.InstanceId))
            {
                throw new InvalidOperationException(@"The watcher " + watcher.InstanceId + " is already watching");
            }
            var list = new List<AlertSet>();
            foreach (var alertSet in _AlertSets)
            {
                bool add = false;
                if (HasCategory(categories, AlertSetCategories.OwnerDefault) && alertSet.Value.AccessMode == AlertSetAccessMode.OwnerDefault)
                {
                    add = true;
                }
                else if (HasCategory(categories, AlertSetCategories.Owned) && alertSet.Value.Owner == _Session.UserId)
                {
                    add = true;
                }
                else if (HasCategory(categories, AlertSetCategories.Subscribed) && alertSet.Value.SubscribedByUser)
                {
                    add = true;
                }

                if (add)
                {
                    list.Add(alertSet.Value);
                }
            }
            _Watches.Add(watcher.InstanceId, list);
        }

        /// <summary>
        /// Every bit of conditionCategory must be present. For example, categories
        /// OwnerDefault|Subscribed tested for Owned gives false.
        /// </summary>
        private static bool HasCategory(AlertSetCategories categories, AlertSetCategories conditionCategory)
        {
            return (categories & conditionCategory) == conditionCategory;
        }

        /// <summary>
        /// Only checks that the watcher is registered; its list of sets stays as it was.
        /// </summary>
        public void ChangeWatch(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            if (!_Watches.ContainsKey(watcher.InstanceId))
            {
                throw new InvalidOperationException(@"The watcher " + watcher.InstanceId + " is not watching");
            }
        }

        /// <summary>
        /// Copies the given sets exactly as passed, without checking them against _AlertSets.
        /// </summary>
        public void StartWatching(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            if (_Watches.ContainsKey(watcher.InstanceId))
            {
                throw new InvalidOperationException(@"The watcher " + watcher.InstanceId + " is already watching");
            }
            _Watches.Add(watcher.InstanceId, alertSets.ToList());
        }

        public void ChangeWatch(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            if (!_Watches.ContainsKey(watcher.InstanceId))
            {
                throw new InvalidOperationException(@"The watcher " + watcher.InstanceId + " is not watching");
            }
        }

        /// <summary>
        /// Removing a watcher that is not registered does nothing.
        /// </summary>
        public void StopWatching(IAlertCatalogWatcher watcher)
        {
            if (_Watches.ContainsKey(watcher.InstanceId))
            {
                _Watches.Remove(watcher.InstanceId);
            }
        }

        public void StopWatchingAlertAdministrator(IAlertCatalogWatcher watcher)
        {
            if (_Watches.ContainsKey(watcher.InstanceId))
            {
                _Watches.Remove(watcher.InstanceId);
            }
        }

        public bool IsWatching(IAlertCatalogWatcher watcher)
        {
            return _Watches.ContainsKey(watcher.InstanceId);
        }

        /// <summary>
        /// alertSetId is not consulted. The result only says whether the watcher is registered at
        /// all.
        /// </summary>
        public bool IsWatching(IAlertCatalogWatcher watcher, string alertSetId)
        {
            return _Watches.ContainsKey(watcher.InstanceId);
        }

        /// <summary>
        /// alertSetCache is not consulted. The result only says whether the watcher is registered
        /// at all.
        /// </summary>
        public bool IsWatching(IAlertCatalogWatcher watcher, AlertSetCache alertSetCache)
        {
            return _Watches.ContainsKey(watcher.InstanceId);
        }

        /// <summary>
        /// The watcher is not consulted. This returns a copy of all known sets, including ones
        /// outside the watcher's list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertSet> GetAlertSets(IAlertCatalogWatcher watcher)
        {
            lock (_AlertSets)
            {
                var list = new List<AlertSet>(_AlertSets.Values);
                return list.AsReadOnly();
            }
        }


        /// <summary>
        /// Only Shared sets from the watcher's list are kept, so the owner-default set is left out.
        /// The nested lock in GetWatchedAlertSets works because Monitor locks are reentrant. An
        /// unregistered watcher causes InstanceNotFoundException.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertSet> GetWatchedSharedAlertSets(IAlertCatalogWatcher watcher)
        {
            lock (_AlertSets)
            {
                var list = new List<AlertSet>();
                foreach (var alertSet in GetWatchedAlertSets(watcher))
                {
                    if (alertSet.AccessMode == AlertSetAccessMode.Shared)
                    {
                        list.Add(alertSet);
                    }
                }
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// AsReadOnly wraps the stored list rather than copying it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertSet> GetWatchedAlertSets(IAlertCatalogWatcher watcher)
        {
            lock (_AlertSets)
            {
                List<AlertSet> list;
                if (_Watches.TryGetValue(watcher.InstanceId, out list))
                {
                    return list.AsReadOnly();
                }
                throw new InstanceNotFoundException();
            }
        }
        /// <summary>
        /// Searches only the watcher's list, and returns null when the Id is not there.
        /// </summary>
        public AlertSet GetAlertSet(IAlertCatalogWatcher watcher, string alertSetId)
        {
            lock (_AlertSets)
            {
                List<AlertSet> list;
                if (_Watches.TryGetValue(watcher.InstanceId, out list))
                {
                    var alertSet = list.FirstOrDefault(alertSet1 => alertSet1.Id == alertSetId);
                    return alertSet;
                }
                throw new InstanceNotFoundException();
            }
        }

        /// <summary>
        /// Iterates all known sets, not only the watcher's list. When subscribedOnly is true, sets
        /// the user is not subscribed to are skipped. The result has at most one definition per
        /// set, because AlertMap is keyed by StatisticKey.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<AlertDefinition> GetAlertDefinitions(IAlertCatalogWatcher watcher, 
            StatisticKey statisticKey, bool subscribedOnly)
        {
            var list = new List<AlertDefinition>();
            lock (_AlertSets)
            {
                foreach (AlertSet definitions in GetAlertSets(watcher))
                {
                    if (!subscribedOnly || definitions.SubscribedByUser)
                    {
                        try
                        {
                            if (definitions.AlertMap.ContainsKey(statisticKey))
                            {
                                AlertDefinition def = definitions.AlertMap[statisticKey];
                                list.Add(def);
                            }
                        }
                        catch(KeyNotFoundException)
                        {
                            TraceTopics.Statistics.warning("Odd, key should be there. statisticKey={}", statisticKey);
                        }
                    }
                }
            }
            return list.AsReadOnly();
        }

        public AlertSet GetWatchedOwnerDefaultAlertSet(IAlertCatalogWatcher watcher)
        {
            return _OwnerDefaultAlertSet;
        }

        /// <summary>
        /// The removed event is raised before the entry is deleted, so handlers still find the set
        /// in _AlertSets. Watchers' lists keep their reference to it. An unknown Id is ignored.
        /// </summary>
        public void RemoveAlertSet(string alertSetId)
        {
            lock (_AlertSets)
            {
                AlertSet set;
                if (_AlertSets.TryGetValue(alertSetId, out set))
                {
                    var removedSets = new List<AlertSet>();
                    removedSets.Add(set);
                    RaiseAlertChangedEvent(new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(null, null, removedSets, null));
                    _AlertSets.Remove(alertSetId);
                }
            }
        }

        public StatisticsManager StatisticsManager
        {
            get { return _Manager; }
        }
        #region IAlertCatalogWatcherCache Members


        /// <summary>
        /// Subscriber changes are ignored here.
        /// </summary>
        public void UpdateSubscriptions(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId)
        {
        }

        /// <summary>
        /// Ownership changes are ignored here.
        /// </summary>
        public void TransferOwnership(string userId, AlertSet alertSet)
        {
        }
        #endregion
    }
}
