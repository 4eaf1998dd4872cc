using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People {
    /// <summary>
    ///     The <see cref="UserWorkgroupActivationList" /> class watches the signed-in user's
    ///     activation in a set of workgroups, keyed by workgroup name.
    /// </summary>
    public class UserWorkgroupActivationList {
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Holds the watched state for all lists of the people manager; this list passes itself as
        /// the key on every call.
        /// </summary>
        private readonly UserWorkgroupActivationListCache _UserWorkgroupActivationListCache;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserWorkgroupActivationList" /> class.
        /// </summary>
        public UserWorkgroupActivationList(PeopleManager peopleManager) {
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            _UserWorkgroupActivationListCache = peopleManager.UserWorkgroupActivationListCache;
        }

        /// <summary>
        ///     Get the associated People Manager.
        /// </summary>
        internal PeopleManager PeopleManager {
            get {
                return _UserWorkgroupActivationListCache.PeopleManager;
            }
        }

        /// <summary>
        ///     Gets the <see cref="UserWorkgroupActivation" /> of a watched workgroup. If the
        ///     <paramref name="workgroup" /> is not watched, an exception will be thrown.
        /// </summary>
        public UserWorkgroupActivation this[string workgroup] {
            get {
                using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session)) {
                    try {
                        return _UserWorkgroupActivationListCache.GetWatchedObject(this, workgroup);
                    } catch (Exception e) {
                        TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        ///     Provides a list of all <see cref="UserWorkgroupActivation" /> objects in the watched
        ///     collection.
        /// </summary>
        public ReadOnlyCollection<UserWorkgroupActivation> GetList() {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session)) {
                try {
                    return new ReadOnlyCollection<UserWorkgroupActivation>(_UserWorkgroupActivationListCache.GetAllWatchedObjects(this));
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Fires when the activation in a watched workgroup changes.
        /// </summary>
        public event EventHandler<WatchedObjectsEventArgs<UserWorkgroupActivationProperty>> WatchedObjectsChanged;

        /// <summary>
        ///     Called by the cache when watched workgroups have changed.
        /// </summary>
        internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<UserWorkgroupActivationProperty>> changed,
            ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed) {
            var eventArgs = new WatchedObjectsEventArgs<UserWorkgroupActivationProperty>(changed, added, removed);
            EventHelper.SafeRaise(WatchedObjectsChanged, this, eventArgs, TraceTopics.People, _InstanceId,
                PeopleManager.PeopleId);
        }

        /// <summary>
        ///     Returns true if this list is watching any workgroup.
        /// </summary>
        public bool IsWatching() {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session)) {
                try {
                    return _UserWorkgroupActivationListCache.IsWatching(this, null);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Returns true if this list is watching the given workgroup.
        /// </summary>
        public bool IsWatching(string workgroup) {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session)) {
                try {
                    Guard.ArgumentNotNull(workgroup, "workgroup");
                    return _UserWorkgroupActivationListCache.IsWatching(this, workgroup);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Starts watching the user's activation in the indicated workgroups.
        /// </summary>
        public void StartWatching(string[] workgroups) {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}]",
                    _UserWorkgroupActivationListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("workgroups=", workgroups));
                try {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(workgroups, "workgroups");
                    _UserWorkgroupActivationListCache.StartWatching(this, workgroups);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Changes the workgroups being watched; workgroups to add and/or remove can be given.
        /// </summary>
        public void ChangeWatchedWorkgroups(string[] workgroupsToAdd, string[] workgroupsToRemove, bool replaceExisting) {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}",
                    _UserWorkgroupActivationListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("add=", workgroupsToAdd),
                    StreamHelpers.TraceArray("remove=", workgroupsToRemove), replaceExisting);
                try {
                    if (workgroupsToAdd != null && Array.IndexOf(workgroupsToAdd, null) >= 0) {
                        throw new ArgumentNullException("workgroupsToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                    }
                    if (workgroupsToRemove != null && Array.IndexOf(workgroupsToRemove, null) >= 0) {
                        throw new ArgumentNullException("workgroupsToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                    }
                    _UserWorkgroupActivationListCache.ChangeWatchedObjects(this, workgroupsToAdd, workgroupsToRemove, replaceExisting);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Stops watching all workgroups of this list.
        /// </summary>
        public void StopWatching() {
            using (TraceContext.SessionIdFromSession(_UserWorkgroupActivationListCache.PeopleManager.Session))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}",
                    PeopleManager.PeopleId, _InstanceId);
                try {
                    _UserWorkgroupActivationListCache.StopWatching(this);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
    }
}
