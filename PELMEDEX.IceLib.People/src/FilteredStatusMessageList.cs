using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Provides the ability to manage the status messages for a user or users.
    /// </summary>
    public class FilteredStatusMessageList
    {
        #region Private - Class to hold state during an asynchronous operation.

        /// <summary>
        /// Carries the arguments of one asynchronous call from the caller's thread to the worker
        /// and then to the completion callback. Each operation uses the constructor that matches
        /// its arguments, and fields it does not set keep their default values, null or false.
        /// </summary>
        private class AsyncFilteredStatusMessageListState
            : AsyncTaskState
        {
            #region Constructors

            public AsyncFilteredStatusMessageListState(
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            public AsyncFilteredStatusMessageListState(
                string[] stringsValue,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncFilteredStatusMessageListState(
                string[] stringsValue,
                string[] stringsValue2,
                bool booleanValue,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _StringsValue2 = stringsValue2;
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }

            #endregion

            #region Public Fields

            /// <summary>
            /// These fields are readonly and are set only in the constructors, so the worker sees
            /// exactly the arguments that were checked before the task was queued.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            /// <summary>
            /// For ChangeWatchedUsersAsync this holds the ids to add and _StringsValue2 holds the
            /// ids to remove; either one may be null.
            /// </summary>
            public readonly string[] _StringsValue;
            public readonly string[] _StringsValue2;
            public readonly bool _BooleanValue;

            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a newly created instance of the FilteredStatusMessageList class.
        /// </summary>
        /// <param name="peopleManager">The people manager.</param>
        public FilteredStatusMessageList(PeopleManager peopleManager)
        {
            // Session and the cache are read from peopleManager just below, so a null argument is
            // rejected first.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncFilteredStatusMessageListState>(peopleManager.Session);
            _PeopleManager = peopleManager;
            // Every instance made from the same PeopleManager uses that manager's cache. Each
            // method passes this as the key, so the cache keeps what each list watches separately.
            _FilteredStatusMessageListCache = peopleManager.FilteredStatusMessageListCache;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Reads the manager through the cache rather than through _PeopleManager. StopWatching and
        /// its async form get the session this way, and the other methods use the field.
        /// </summary>
        internal PeopleManager PeopleManager
        {
            get { return _FilteredStatusMessageListCache.PeopleManager; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the status messages for the specified watched user.
        /// </summary>
        /// <param name="userId">The user's id.</param>
        /// <returns>The status messages for the specified user.</returns>
        /// <exception cref="ArgumentException">Thrown when an invalid user ID is given.</exception>
        public ReadOnlyCollection<StatusMessageDetails> this[string userId]
        {
            get
            {
                // Each public entry point sets the session id as the trace context, so traces
                // written inside the cache call are tied to this session.
                using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
                {
                    try
                    {
                        // Null is rejected here, but an empty userId is passed on to the cache,
                        // unlike GetStatusMessageDetailsForUser, which rejects both.
                        Guard.ArgumentNotNull(userId, "userId");

                        return _FilteredStatusMessageListCache.GetWatchedObject(this, userId);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "UserId={} InstanceId={}", userId, _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a given user's status message details for the given status id.
        /// </summary>
        /// <param name="userId">The user's id.</param>
        /// <param name="statusId">The status id.</param>
        /// <returns>The status message for the specified user that matches the status id.</returns>
        /// <exception cref="ArgumentException">Thrown when an invalid user ID is given.</exception>
        /// <exception cref="NotCachedException">
        /// Thrown when asking for a status that is not cached for a user that is being watched.
        /// </exception>
        public StatusMessageDetails GetStatusMessageDetailsForUser(string userId, string statusId)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                try
                {
                    // Both ids must be non-null and non-empty before the cache is asked.
                    Guard.ArgumentNotNullOrEmptyString(userId, "userId");
                    Guard.ArgumentNotNullOrEmptyString(statusId, "statusId");

                    ReadOnlyCollection<StatusMessageDetails> statusMessages = _FilteredStatusMessageListCache.GetWatchedObject(this, userId);
                    // This is a linear search through the user's cached messages using ordinal
                    // string equality. The first message with a matching Id is returned.
                    foreach (StatusMessageDetails statusMsg in statusMessages)
                    {
                        if (statusMsg.Id == statusId)
                        {
                            return statusMsg;
                        }
                    }

                    // Reaching here means the user's collection is cached but holds no message
                    // with this statusId.
                    throw new NotCachedException(statusId);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "UserId={} StatusId={} InstanceId={}", userId, statusId, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether a user can have a specific status.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="statusId">The status id.</param>
        /// <returns>If true, the user can have that status sometime in the future.</returns>
        public bool CanHaveStatus(string userId, string statusId)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                try
                {
                    Guard.ArgumentNotNullOrEmptyString(userId, "userId");
                    Guard.ArgumentNotNullOrEmptyString(statusId, "statusId");

                    // The cache decides the answer, so a user who is not watched by this list is
                    // handled by the cache's own rules.
                    return _FilteredStatusMessageListCache.DoesWatchedObjectInclude(this, userId, statusId);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "UserId={} StatusId={} InstanceId={}", userId, statusId, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets all the statuses of the people that this list is watching.
        /// </summary>
        /// <returns>All the watched status messages for each user.</returns>
        public IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> GetList()
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                try
                {
                    return _FilteredStatusMessageListCache.GetAllWatchedObjects(this);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Invoked while watching a list when a watched object ("user id, collection 
        /// of status messages") has been added, removed, or updated.
        /// </summary>
        public event EventHandler<FilteredStatusMessageChangedEventArgs> WatchedObjectsChanged
        {
            // Synchronized locks on this instance, so adding and removing handlers from different
            // threads cannot lose a subscription. Raising reads the delegate field without that
            // lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _WatchedObjectsChanged += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _WatchedObjectsChanged -= value; }
        }

        /// <summary>
        /// Invoked while watching a list when a watched object's status message has 
        /// been added, removed, or updated.
        /// </summary>
        public event EventHandler<StatusMessageChangedEventArgs> WatchedStatusMessageObjectsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _WatchedStatusMessageObjectsChanged += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _WatchedStatusMessageObjectsChanged -= value; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Wraps the changed watched objects in event args and raises WatchedObjectsChanged through
        /// EventHelper.SafeRaise, with the instance id passed along for tracing.
        /// </summary>
        internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> changed)
        {
            var e = new FilteredStatusMessageChangedEventArgs(changed);

            // Fire away
            EventHelper.SafeRaise(_WatchedObjectsChanged, this, e, TraceTopics.People, _InstanceId);
        }

        /// <summary>
        /// Filters the changed status properties down to status ids that some watched user
        /// currently has, then raises WatchedStatusMessageObjectsChanged. It calls GetList, so it
        /// reads the cache's current watched objects at the moment of the call.
        /// </summary>
        internal void OnStatusMessageObjectsChanged(IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed)
        {
            // if we aren't currently watching a status id, do not display it
            // but we still need to fire off the event so updates can be recorded even if no status changed occurs later on
            // e.g. status message added and then immediately deleted before listview (or whatever) is responding to this event
            List<string> watchedStatusIds = new List<string>();
            // Build the set of status ids that appear in any watched user's collection, so the
            // change set below can be cut down to those ids. List.Contains makes this quadratic in
            // the number of distinct ids, which is acceptable only while watched collections stay
            // small.
            foreach (ReadOnlyCollection<StatusMessageDetails> watchedCollection in GetList().Values)
            {
                foreach (StatusMessageDetails status in watchedCollection)
                {
                    if (!watchedStatusIds.Contains(status.Id))
                        watchedStatusIds.Add(status.Id);
                }
            }
            // Ids to drop are gathered first and removed afterwards, because removing from the
            // dictionary while enumerating its Keys would throw InvalidOperationException.
            List<string> removeStatusIdsNotInView = new List<string>();
            foreach (string statusId in changed.Keys)
            {
                if (!watchedStatusIds.Contains(statusId))
                    removeStatusIdsNotInView.Add(statusId);
            }
            // This removes entries from the caller's dictionary, not from a copy, so whoever
            // passed in changed sees it shrink after this call returns.
            foreach (string removeThisStatusId in removeStatusIdsNotInView)
                changed.Remove(removeThisStatusId);

            // The event is raised even when every entry was removed and the dictionary is empty,
            // so subscribers still get the notification and can record the update.
            var e = new StatusMessageChangedEventArgs(changed);

            // Fire away
            EventHelper.SafeRaise(_WatchedStatusMessageObjectsChanged, this, e, TraceTopics.People, _InstanceId, PeopleManager.PeopleId);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determine if this filtered status message list is
        /// watching the list.
        /// </summary>
        /// <returns>
        /// Returns a value indicating whether this field is
        /// actively watching a list.
        /// </returns>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                try
                {
                    // Ask the cache if the list is being watched
                    return _FilteredStatusMessageListCache.IsWatching(this, null);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determine if this filtered status message list is
        /// watching the specified user.
        /// </summary>
        /// <param name="userId">The userId to check for watching.</param>
        /// <returns>
        /// Returns a value indicating whether this filtered status
        /// message list is actively watching the person.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// userId is null.
        /// </exception>
        public bool IsWatching(string userId)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                try
                {
                    // Null is checked explicitly because a null user would otherwise mean
                    // "watching anything" in the overload above.
                    Guard.ArgumentNotNull(userId, "userId");

                    // Ask the cache if the list is being watched
                    return _FilteredStatusMessageListCache.IsWatching(this, userId);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Start watching the specified user status messages (identified 
        /// by user id).
        /// </summary>
        /// <param name="userIds">The list of user ids to watch.</param>
        /// <exception cref="ArgumentNullException">
        /// userIds is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// userIds is empty.
        /// </exception>
        public void StartWatching(string[] userIds)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceTopics.People.scope())
                {
                    // The ids are traced before they are validated, so a rejected call still
                    // leaves a record of its input.
                    TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("userIds=", userIds), _InstanceId);

                    try
                    {
                        Guard.ArgumentNotNull(userIds, "userIds");
                        // An empty array is reported as InvalidOperationException, not
                        // ArgumentException, and this matches the documented contract.
                        if (userIds.Length == 0)
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                        }

                        // Every element must be non-empty. Any failure is reported under the
                        // parameter name "userIds". Duplicate ids are not checked here.
                        foreach (string userId in userIds)
                            Guard.ArgumentNotNullOrEmptyString(userId, "userIds");

                        StartWatchingImpl(userIds);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the synchronous path and the async worker, so both forms do the same work once
        /// their arguments have been checked.
        /// </summary>
        private void StartWatchingImpl(string[] userIds)
        {
            _FilteredStatusMessageListCache.StartWatching(this, userIds);
        }

        /// <summary>
        /// Asynchronously start watching the specified user status messages (identified 
        /// by user ids).  Sets the <see cref="AsyncCompletedEventArgs.UserState"/>
        /// as the userState passed into this method.  Raises <see cref="WatchedObjectsChanged"/>
        /// during or after the method is called.
        /// </summary>
        /// <param name="userIds">The list of user ids to watch.</param>
        /// <param name="completedCallback">
        /// The <see cref="AsyncCompletedEventHandler"/> called when the operation completes.
        /// </param>
        /// <param name="userState">
        /// The object given to the <see cref="AsyncCompletedEventHandler"/> when 
        /// the operation completes.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// userIds is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// userIds is empty.
        /// </exception>
        public void StartWatchingAsync(string[] userIds, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before validation so that validation failures are traced
            // under this task id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("userIds=", userIds), _InstanceId);

                    try
                    {
                        // Validation runs on the caller's thread, so bad arguments throw from this
                        // method. They are not delivered through the completion callback.
                        Guard.ArgumentNotNull(userIds, "userIds");
                        if (userIds.Length == 0)
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                        }

                        foreach (string userId in userIds)
                            Guard.ArgumentNotNullOrEmptyString(userId, "userIds");

                        AsyncFilteredStatusMessageListState asyncState = new AsyncFilteredStatusMessageListState(userIds, taskId, completedCallback, userState);

                        // The tracker runs StartWatchingAsyncPerformTask and then
                        // StartWatchingAsyncCompleted. The exception that is rethrown in the
                        // worker is expected to reach the callback through asyncState.Exception.
                        _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This runs on the tracker's worker, so the session and task trace contexts are set up
        /// again here, because the caller's using scopes have already ended.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.People.scope())
                    {
                        TraceTopics.People.note("InstanceId={}", _InstanceId);

                        try
                        {
                            StartWatchingImpl(asyncState._StringsValue);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The completion args carry the exception, the cancellation flag and the
                    // caller's userState as recorded on the task state.
                    AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // SafeRaise accepts a null callback, because the callback argument is never
                    // checked for null.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Stop watching the user statuses.  Do not fire any new events after the stop watching has completed.
        /// </summary>
        public void StopWatching()
        {
            // The session is reached through the PeopleManager property, which goes through the
            // cache, rather than through the _PeopleManager field.
            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("InstanceId={}", _InstanceId);

                    try
                    {
                        StopWatchingImpl();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void StopWatchingImpl()
        {
            _FilteredStatusMessageListCache.StopWatching(this);
        }

        /// <summary>
        /// Asynchronously stop watching the user statuses.
        /// Sets the <see cref="P:System.ComponentModel.AsyncCompletedEventArgs.UserState"/>.
        /// </summary>
        /// <param name="completedCallback">
        /// The <see cref="T:System.ComponentModel.AsyncCompletedEventHandler"/> called when the operation completes.
        /// </param>
        /// <param name="userState">
        /// The object given to the <see cref="T:System.ComponentModel.AsyncCompletedEventHandler"/> when 
        /// the operation completes.
        /// </param>
        /// <remarks>
        /// <para>
        /// See <see cref="InteractionsManager"/> for more information on callbacks and user state.
        /// </para>
        /// </remarks>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.People.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // Stop takes no arguments, so the state holds only the callback and the
                        // userState.
                        var asyncState = new AsyncFilteredStatusMessageListState(taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.People.scope())
                    {
                        TraceTopics.People.note("InstanceId={}", _InstanceId);

                        try
                        {
                            StopWatchingImpl();
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Changes which user statuses are being watched.  Provide new lists of user ids to add and an optional list of user ids to remove.  If replaceExisting is set to true,
        /// then the user ids provided in the user ids list will replace any existing watched users and overwrite the user ids to remove parameter.
        /// Do not fire any new events after the stop watching has completed.
        /// </summary>
        /// <param name="userIDsToAdd">A list of user ids to start watching.</param>
        /// <param name="userIDsToRemove">An optional list of user ids to stop watching.</param>
        /// <param name="replaceExisting">If true, replace existing watched users with the given user ids.</param>
        public void ChangeWatchedUsers(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceTopics.People.scope())
                {
                    TraceTopics.People.status("[{}] [{}] replace={}, InstanceId={}", StreamHelpers.TraceArray("add=", userIDsToAdd), StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting, _InstanceId);

                    try
                    {
                        // A null list means "no ids", while an empty array throws. Callers must
                        // pass null rather than an empty array when there is nothing to add or
                        // remove.
                        if (userIDsToAdd != null)
                        {
                            if (userIDsToAdd.Length == 0)
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                            }

                            // Each id must be non-empty. An id that appears in both lists is
                            // passed through unchanged, and the cache decides what happens to it.
                            foreach (string userId in userIDsToAdd)
                                Guard.ArgumentNotNullOrEmptyString(userId, "userIDsToAdd");
                        }

                        if (userIDsToRemove != null)
                        {
                            if (userIDsToRemove.Length == 0)
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                            }

                            foreach (string userId in userIDsToRemove)
                                Guard.ArgumentNotNullOrEmptyString(userId, "userIDsToRemove");
                        }

                        // When replaceExisting is true, the documented behavior is that
                        // userIDsToAdd replaces the watched set and userIDsToRemove is overridden.
                        // The cache applies that rule.
                        ChangeWatchedUsersImpl(userIDsToAdd, userIDsToRemove, replaceExisting);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void ChangeWatchedUsersImpl(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting)
        {
            _FilteredStatusMessageListCache.ChangeWatchedUsers(this, userIDsToAdd, userIDsToRemove, replaceExisting);
        }

        /// <summary>
        /// Asynchronously change the watched users. Changes which user statuses are being watched.  
        /// Provide new lists of user ids to add and an optional list of user ids to remove.
        /// If replaceExisting is set to true, then the user ids provided in the user ids list
        /// will replace any existing watched users and overwrite the user ids to remove parameter.
        /// Do not fire any new events after the stop watching has completed.
        /// Sets the <see cref="AsyncCompletedEventArgs.UserState"/>
        /// as the userState passed into this method.  Raises <see cref="WatchedObjectsChanged"/>
        /// and <see cref="WatchedStatusMessageObjectsChanged"/>
        /// during or after the method is called. <seealso cref="InteractionsManager"/> for more 
        /// information on callbacks and user state.
        /// </summary>
        /// <param name="userIDsToAdd">A list of user ids to start watching.</param>
        /// <param name="userIDsToRemove">An optional list of user ids to stop watching.</param>
        /// <param name="replaceExisting">If true, replace existing watched users with the given user ids.</param>
        /// <param name="completedCallback">
        /// The <see cref="T:System.ComponentModel.AsyncCompletedEventHandler"/> called when the operation completes.
        /// </param>
        /// <param name="userState">
        /// The object given to the <see cref="T:System.ComponentModel.AsyncCompletedEventHandler"/> when 
        /// the operation completes.
        /// </param>
        public void ChangeWatchedUsersAsync(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.People.status("[{}] [{}] replace={}, InstanceId={}", StreamHelpers.TraceArray("add=", userIDsToAdd), StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting, _InstanceId);

                    try
                    {
                        if (userIDsToAdd != null)
                        {
                            if (userIDsToAdd.Length == 0)
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                            }

                            foreach (string userId in userIDsToAdd)
                                Guard.ArgumentNotNullOrEmptyString(userId, "userIDsToAdd");
                        }

                        if (userIDsToRemove != null)
                        {
                            if (userIDsToRemove.Length == 0)
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ArrayArgumentMustNotBeEmpty());
                            }

                            foreach (string userId in userIDsToRemove)
                                Guard.ArgumentNotNullOrEmptyString(userId, "userIDsToRemove");
                        }

                        // The validated add and remove arrays are captured by reference, so
                        // changing them after this call returns, before the worker runs, changes
                        // what is applied.
                        var asyncState = new AsyncFilteredStatusMessageListState(userIDsToAdd, userIDsToRemove, replaceExisting, taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedUsersAsyncPerformTask, ChangeWatchedUsersAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void ChangeWatchedUsersAsyncPerformTask(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.People.scope())
                    {
                        TraceTopics.People.note("InstanceId={}", _InstanceId);

                        try
                        {
                            // _StringsValue holds the ids to add, _StringsValue2 the ids to remove
                            // and _BooleanValue the replaceExisting flag. The order must match the
                            // constructor call above.
                            ChangeWatchedUsersImpl(asyncState._StringsValue, asyncState._StringsValue2, asyncState._BooleanValue);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void ChangeWatchedUsersAsyncCompleted(AsyncFilteredStatusMessageListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
                }
            }
        }

        #endregion

        #region Private Variables

        private readonly AsyncTaskTracker<AsyncFilteredStatusMessageListState> _AsyncTaskTracker;
        private readonly FilteredStatusMessageListCache _FilteredStatusMessageListCache;
        private readonly PeopleManager _PeopleManager;
        /// <summary>
        /// Each list gets its own InstanceId, which goes into every trace line so that concurrent
        /// lists on one session can be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        #endregion

        #region Private Events

        /// <summary>
        /// Backing delegates for the public events. They are changed only under the Synchronized
        /// accessors above.
        /// </summary>
        private EventHandler<FilteredStatusMessageChangedEventArgs> _WatchedObjectsChanged;

        private EventHandler<StatusMessageChangedEventArgs> _WatchedStatusMessageObjectsChanged;

        #endregion
    }
}
