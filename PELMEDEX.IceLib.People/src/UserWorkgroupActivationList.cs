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
