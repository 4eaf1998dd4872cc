using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People {
    /// <summary>
    ///     The <see cref="UserEntryList" /> class provides access to a list of
    ///     <see cref="UserEntry" />s associated with the <see cref="Session" />.
    /// </summary>
    public class UserEntryList {
        /// <summary>
        /// Identifies this instance in every trace line, so traces from several lists sharing one
        /// cache can be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Holds the watched state for all lists of the people manager; this list passes itself as
        /// the key on every call, so the cache, not this object, owns the watched users.
        /// </summary>
        private readonly UserEntryListCache _UserEntryListCache;
        /// <summary>
        /// Created per list from the session; it issues task ids and runs the perform and completed
        /// steps of each asynchronous call.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncUserEntryListState> _AsyncTaskTracker;

        /// <summary>
        ///     This constructor is only used by the cached database.
        /// </summary>
        internal UserEntryList() {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserEntryList" /> class.
        /// </summary>
        public UserEntryList(PeopleManager peopleManager) {
            // Fails before either field is set, so no half-built list can reach the cache.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncUserEntryListState>(peopleManager.Session);
            _UserEntryListCache = peopleManager.UserEntryListCache;
        }

        /// <summary>
        ///     Get the associated People Manager.
        /// </summary>
        internal PeopleManager PeopleManager {
            get {
                // Reads through the cache rather than a stored field, so a list built with the
                // parameterless constructor has a null cache and throws here.
                return _UserEntryListCache.PeopleManager;
            }
        }

        /// <summary>
        ///     Gets the associated <see cref="UserEntry" /> of type <see cref="UserEntry" />.
        /// </summary>
        /// <param name="userId">
        ///     The item to lookup.
        /// </param>
        /// <returns>
        ///     The associated <see cref="UserEntry" />.  If the <paramref name="userId" /> does not
        ///     exist, an exception will be thrown.
        /// </returns>
        public UserEntry this[string userId] {
            get {
                // The session id scope is opened first so that the exception trace in the catch
                // block is tagged with this session.
                using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                    try {
                        // A user id that is not being watched makes the cache throw; the exception
                        // is traced and rethrown unchanged.
                        return _UserEntryListCache.GetWatchedObject(this, userId);
                    } catch (Exception e) {
                        TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        ///     Provides a list of all <see cref="UserEntry" /> objects in the watched
        ///     collection.
        /// </summary>
        /// <returns>
        ///     A collection of all <see cref="UserEntry" />s in the watched collection.
        /// </returns>
        public ReadOnlyCollection<UserEntry> GetList() {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                try {
                    // 'AsReadOnly' returns a static collection, so return a new collection.
                    return new ReadOnlyCollection<UserEntry>(_UserEntryListCache.GetAllWatchedObjects(this));
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Fires when objects are added, removed, or modified.
        /// </summary>
        public event EventHandler<WatchedObjectsEventArgs<UserEntryProperty>> WatchedObjectsChanged;

        /// <summary>
        ///     Called when objects within this watched collection have changed.
        /// </summary>
        internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<UserEntryProperty>> changed,
            ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed) {
            // Arguments are built once and the same instance goes to every subscriber.
            var eventArgs = new WatchedObjectsEventArgs<UserEntryProperty>(changed, added, removed);
            // The handler delegate is passed as it stands, so a null event with no subscribers is
            // handled inside SafeRaise, as is a handler that throws.
            EventHelper.SafeRaise(WatchedObjectsChanged, this, eventArgs, TraceTopics.People, _InstanceId,
                PeopleManager.PeopleId);
        }

        /// <summary>
        ///     This method indicates whether the watched object list is watching any
        ///     users.
        /// </summary>
        ///
        /// <returns>
        ///     Returns true if currently watching user(s).
        /// </returns>
        public bool IsWatching() {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                try {
                    // A null user id asks the cache whether this list watches anyone at all; the
                    // single-user overload below refuses null so that it cannot fall into this
                    // meaning.
                    return _UserEntryListCache.IsWatching(this, null);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     This method indicates whether a specific user is being watched.
        /// </summary>
        ///
        /// <param name="userId">
        ///     The user id to check.
        /// </param>
        ///
        /// <returns>
        ///     Returns true if currently watching the user.
        /// </returns>
        public bool IsWatching(string userId) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                try {
                    // The guard runs inside the try, so a null id is traced with this instance id
                    // before it is rethrown.
                    Guard.ArgumentNotNull(userId, "userId");
                    return _UserEntryListCache.IsWatching(this, userId);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="StartWatching(string[])" />.
        /// </summary>
        private void StartWatchingImpl(string[] userIds) {
            // Shared by the synchronous call and the dispatcher-side step, so both paths change
            // the cache in the same way.
            _UserEntryListCache.StartWatching(this, userIds);
        }

        /// <summary>
        ///     This method starts watching the indicated users.
        /// </summary>
        ///
        /// <param name="userIds">
        ///     The users to start watching.
        /// </param>
        public void StartWatching(string[] userIds) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                using (TraceTopics.People.scope()) {
                    // userIds is traced before it is validated, so TraceArray has to cope with a
                    // null or empty array here.
                    TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}]",
                        _UserEntryListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("userIds=", userIds));
                    try {
                        // A null array, an empty array or any null member is rejected before the
                        // cache is touched, so a failed call changes nothing.
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIds, "userIds");
                        StartWatchingImpl(userIds);
                    } catch (Exception e) {
                        TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        ///     This method asychronously starts watching the indicated users.
        /// </summary>
        ///
        /// <param name="userIds">
        ///     The users to start watching.
        /// </param>
        ///
        /// <param name="completedCallback">
        ///     The function which is called when this method has completed.
        /// </param>
        ///
        /// <param name="userState">
        ///     User specified state information.
        /// </param>
        public void StartWatchingAsync(string[] userIds, AsyncCompletedEventHandler completedCallback,
            object userState) {
            // The task id is taken before any trace scope opens, so the invocation trace below
            // already carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}]",
                    _UserEntryListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("userIds=", userIds));

                try {
                    // Validation happens on the calling thread, so bad input throws to the caller
                    // straight away and the completion callback is never raised for it.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIds, "userIds");
                    // The caller's array is stored by reference, not copied; changes made to it
                    // before the dispatcher runs the task are seen by the task.
                    var asyncState = new AsyncUserEntryListState(userIds, taskId, completedCallback, userState);
                    // After this returns, the work and the callback run later on other threads; an
                    // exception from the cache then reaches the caller only through the callback's
                    // Error, not through this method.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask,
                        StartWatchingAsyncCompleted);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="StartWatchingAsync(string[],
        ///     System.ComponentModel.AsyncCompletedEventHandler, object)" />.
        ///
        /// Note: Method gets called on DispatcherThread.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncUserEntryListState asyncState) {
            // The task id is set again here because this runs on a different thread from the
            // caller and the trace context does not carry over.
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);
                try {
                    StartWatchingImpl(asyncState._StringsValue);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    // Rethrown so the task tracker can record the failure in the state, which the
                    // completed step then reports.
                    throw;
                }
            }
        }

        /// <summary>
        ///     Handles the callback to inform the user that the operation has completed.
        ///
        /// Note: Method gets called on GUI thread.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncUserEntryListState asyncState) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                // Exception, Cancelled and UserState come from the state the tracker filled in
                // after the work step, so this must run after that step.
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // A null callback is passed as it stands; the asynchronous call is still valid
                // with no callback.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId, PeopleManager.PeopleId);
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="StopWatching" />.
        /// </summary>
        private void StopWatchingImpl() {
            // Stops every user watched by this list; there is no per-user stop, use
            // ChangeWatchedUsers for that.
            _UserEntryListCache.StopWatching(this);
        }

        /// <summary>
        ///     This method stops watching the indicated users.
        /// </summary>
        public void StopWatching() {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session)) {
                using (TraceTopics.People.scope()) {
                    TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}",
                        PeopleManager.PeopleId, _InstanceId);
                    try {
                        // Nothing is validated first, so calling this on a list that is not
                        // watching is left to the cache to handle.
                        StopWatchingImpl();
                    } catch (Exception e) {
                        TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        ///     This method asychronously stops watching the indicated users.
        /// </summary>
        ///
        /// <param name="completedCallback">
        ///     The function which is called when this method has completed.
        /// </param>
        ///
        /// <param name="userState">
        ///     User specified state information.
        /// </param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState) {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}",
                    PeopleManager.PeopleId, _InstanceId);
                try {
                    // This overload leaves the user arrays null and the flag false, since stopping
                    // needs no arguments.
                    AsyncUserEntryListState asyncState = new AsyncUserEntryListState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask,
                        StopWatchingAsyncCompleted);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="StopWatchingAsync(AsyncCompletedEventHandler, object)" />.
        ///
        /// Note: Method gets called on DispatcherThread.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncUserEntryListState asyncState) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}",
                    PeopleManager.PeopleId, _InstanceId);
                try {
                    // Uses the same work as the synchronous StopWatching, so both paths leave the
                    // cache in the same state.
                    StopWatchingImpl();
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Handles the callback to inform the user that the operation has completed.
        ///
        /// Note: Method gets called on GUI thread.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncUserEntryListState asyncState) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId, PeopleManager.PeopleId);
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="ChangeWatchedUsers(string[], string[], bool)" />.
        /// </summary>
        private void ChangeWatchedUsersImpl(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting) {
            // The add and remove arrays may be null; what null or empty means for replaceExisting
            // is decided by the cache.
            _UserEntryListCache.ChangeWatchedObjects(this, userIDsToAdd, userIDsToRemove, replaceExisting);
        }

        /// <summary>
        ///     Change the users being watched. Users to add and/or remove can be specified.
        ///     If no users are specified to add/delete, then the watch will fallback to that
        ///     of the call to <see cref="ChangeWatchedUsers(string[], string[], bool)" />,
        ///     with replaceExisting to true.
        /// </summary>
        public void ChangeWatchedUsers(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}",
                    _UserEntryListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("add=", userIDsToAdd),
                    StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting);

                try {
                    // Validate the users array contents.
                    if (userIDsToAdd != null) {
                        foreach (string userId in userIDsToAdd) {
                            if (userId == null) {
                                // The same exception type and message as the guard in
                                // StartWatching, so callers see one shape of error for a null
                                // member.
                                throw new ArgumentNullException("userIDsToAdd",
                                    CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }
                    if (userIDsToRemove != null) {
                        foreach (string userId in userIDsToRemove) {
                            // The remove list is checked only after the add list passes, so when
                            // both hold a null the error names userIDsToAdd.
                            if (userId == null) {
                                throw new ArgumentNullException("userIDsToRemove",
                                    CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // Do the work.
                    ChangeWatchedUsersImpl(userIDsToAdd, userIDsToRemove, replaceExisting);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     This method asynchronously changes the watched user list. Users can be added and or
        ///     removed from the current list.
        /// </summary>
        ///
        /// <param name="userIDsToAdd">
        ///     The user ids to add.
        /// </param>
        ///
        /// <param name="userIDsToRemove">
        ///     The user ids to remove.
        /// </param>
        ///
        /// <param name="replaceExisting">
        ///     If true, and the user arrays are not specified, the specified users
        ///     of the call to <see cref="ChangeWatchedUsersAsync(string[], string[],
        ///     bool, AsyncCompletedEventHandler, object)" /> will be watched.
        /// </param>
        ///
        /// <param name="completedCallback">
        ///     The function which is called when this method has completed.
        /// </param>
        ///
        /// <param name="userState">
        ///     User specified state information.
        /// </param>
        public void ChangeWatchedUsersAsync(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting,
            AsyncCompletedEventHandler completedCallback, object userState) {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId)) {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}",
                        _UserEntryListCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("add=", userIDsToAdd),
                        StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting);

                try {
                    // Validate the users array contents.
                    if (userIDsToAdd != null) {
                        foreach (string userId in userIDsToAdd) {
                            if (userId == null) {
                                throw new ArgumentNullException("userIDsToAdd",
                                    CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }
                    if (userIDsToRemove != null) {
                        foreach (string userId in userIDsToRemove) {
                            if (userId == null) {
                                throw new ArgumentNullException("userIDsToRemove",
                                    CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // Do the work.
                    var asyncState = new AsyncUserEntryListState(userIDsToAdd, userIDsToRemove, replaceExisting,
                        taskId, completedCallback, userState);
                    // Both arrays are stored in the state by reference; the cache receives them
                    // only when the dispatcher runs the task.
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedUsersAsyncPerformTask,
                        ChangeWatchedUsersAsyncCompleted);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Performs the work for <see cref="ChangeWatchedUsersAsync(string[],
        ///     string[], bool, System.ComponentModel.AsyncCompletedEventHandler, object)" />.
        ///
        /// Note: Method gets called on DispatcherThread.
        /// </summary>
        private void ChangeWatchedUsersAsyncPerformTask(AsyncUserEntryListState asyncState) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope()) {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}",
                    PeopleManager.PeopleId, _InstanceId);
                try {
                    // The three fields are read by position: the first array adds, the second
                    // removes, and the flag is replaceExisting, matching the argument order of the
                    // constructor used in ChangeWatchedUsersAsync.
                    ChangeWatchedUsersImpl(asyncState._StringsValue, asyncState._StringsValue2, asyncState._BooleanValue);
                } catch (Exception e) {
                    TraceTopics.People.exception(e, @"InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Handles the callback to inform the user that the operation has completed.
        ///
        /// Note: Method gets called on GUI thread.
        /// </summary>
        private void ChangeWatchedUsersAsyncCompleted(AsyncUserEntryListState asyncState) {
            using (TraceContext.SessionIdFromSession(_UserEntryListCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId)) {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId, PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// One state type serves all three asynchronous calls; fields a call does not use stay at
        /// their defaults.
        /// </summary>
        private class AsyncUserEntryListState : AsyncTaskState {
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly string[] _StringsValue;
            public readonly string[] _StringsValue2;
            public readonly bool _BooleanValue;

            /// <summary>
            /// Used by StopWatchingAsync; the arrays stay null and the flag stays false.
            /// </summary>
            public AsyncUserEntryListState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState) {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by StartWatchingAsync; only the first array is set.
            /// </summary>
            public AsyncUserEntryListState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState) {
                    _StringsValue = stringsValue;
                    _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by ChangeWatchedUsersAsync; the order of the two arrays here must match how the
            /// perform step reads them.
            /// </summary>
            public AsyncUserEntryListState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState) {
                _StringsValue = stringsValue;
                _StringsValue2 = stringsValue2;
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }
        }
    }
}
