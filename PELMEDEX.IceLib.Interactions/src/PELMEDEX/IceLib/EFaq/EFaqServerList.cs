using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
	/// <summary>
	/// Provides a convenient and efficient lightweight interface that allows a client to determine 
    /// the capabilities of the System's server settings. This class also enables receiving notifications 
    /// of changes to the System's server settings. An instance of this class is created using the 
    /// <see cref="PELMEDEX.IceLib.EFaq.EFaqServerList"/> constructor.
	/// </summary>
	/// <remarks>
    /// <para><see cref="EFaqServerList"/> is a fast, lightweight mechanism to monitor e-FAQ server changes.</para>
    /// <para>When first instantiated, <see cref="EFaqServerList"/> retrieves the initial server list which allows the client application to determine 
    /// which e-FAQ servers are available. For this reason, only one instance of <see cref="EFaqServerList"/> should be created
    /// during the lifetime of the session.</para>
    /// <para><see cref="EFaqServerList"/> can be configured so that clients can choose when to begin monitoring the e-FAQ servers in an asynchronous 
    /// fashion. Clients can begin monitoring the e-FAQ servers by calling <see cref="EFaqServerList.StartWatching()"/> or 
    /// <see cref="EFaqServerList.StartWatchingAsync(AsyncCompletedEventHandler, Object)"/>. Clients may end monitoring the 
    /// e-FAQ servers by calling <see cref="EFaqServerList.StopWatching()"/>
    /// or <see cref="EFaqServerList.StopWatchingAsync(AsyncCompletedEventHandler, Object)"/>.</para>
    /// <para>Once started, if changes to e-FAQ servers occur during monitoring, and an event handler has been registered via the 
    /// <see cref="EFaqServerList.ServersChanged"/> event, that event handler method will be called when the changes occur. 
    /// The event handler is given an <b>ObjectsChangedEventArgs&lt;EFaqServerProperty&gt;</b> object. This allows the event handler 
    /// to examine the change(s) that have occurred.</para>
	/// </remarks>
    /// <seealso cref="EFaqServer"/>
    /// <seealso cref="ServersChanged"/>
	public class EFaqServerList
    {
        #region Private Members

        /// <summary>
        /// Shared with every other list made from the same InteractionsManager; this instance is
        /// only one watcher registered on it, so start and stop act on this watcher's registration,
        /// not the whole cache.
        /// </summary>
        private readonly EFaqServerListCache _EFaqServerListCache = null;
        private readonly AsyncTaskTracker<AsyncEFaqServerListState> _AsyncTaskTracker = null;
        private readonly InstanceId _InstanceId = new InstanceId();

		#endregion

		/// <summary>
		/// Creates a new <see cref="EFaqServerList"/> instance.
		/// </summary>
        /// <param name="interactionsManager">The <see cref="InteractionsManager"/> associated with this object.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="interactionsManager"/> cannot be null.</para>
		/// </exception>
        /// <seealso cref="EFaqServer"/>
        public EFaqServerList(InteractionsManager interactionsManager)
        {
			// Must come before any member access on interactionsManager, so a null argument
			// surfaces as ArgumentNullException rather than NullReferenceException.
			Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
            _EFaqServerListCache = interactionsManager.GetEFaqServerListCache();

            // Task ids come from this tracker, so they are unique per list and are attached to
            // trace output to tie an async call to its completion.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncEFaqServerListState>(interactionsManager.Session);
        }

        /// <summary>
        /// Gets a new collection of e-FAQ servers in the System.
        /// </summary>
        /// <returns></returns>
        /// <remarks>Only returns those e-FAQ servers for which you have permission.</remarks>
        public ReadOnlyCollection<EFaqServer> GetServers()
        {
            // Wraps the list the cache hands back; each call builds a new wrapper, so callers
            // never share one collection.
            return new ReadOnlyCollection<EFaqServer>(_EFaqServerListCache.GetAllWatchedObjects(this));
        }

        /// <summary>
        /// Gets the <see cref="EFaqServer"/> specified by the specified server name.
        /// </summary>
        public EFaqServer this[string serverName]
        {
            get
            {
                Guard.ArgumentNotNull(serverName, "serverName");

                // Null is rejected by the guard above and empty by this branch, so only a
                // non-empty name ever reaches the cache lookup.
                if (serverName == String.Empty)
                {
                    // The error text is loaded per session, so the message follows that session's
                    // localization.
                    string message = String.Format(Interactions.Localization.LoadString(
                        _EFaqServerListCache.InteractionsManager.Session, "INVALID_PARAMETER_VALUE_ERROR"), "serverName");
                    throw new ArgumentException(message, "serverName");
                }
                else
                {
                    return _EFaqServerListCache.GetWatchedObject(this, serverName);
                }
            }
        }

        /// <summary>
        /// Determine if this <see cref="EFaqServerList"/> is currently watching.
        /// </summary>
        /// <returns>Whether or not this <see cref="EFaqServerList"/> is currently watching.</returns>
        public bool IsWatching()
        {
            // The trace context scope tags any log written inside with the session id, including
            // the exception trace below.
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            {
                try
                {
                    return (_EFaqServerListCache.IsWatching(this));
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(e, "InstanceId={}", this._InstanceId);
                    // The exception is logged here and then rethrown unchanged, so callers still
                    // see the original error and stack.
                    throw;
                }
            }
        }

        private void StartWatchingImpl()
        {
            _EFaqServerListCache.StartWatching(this);
        }

        /// <summary>
        /// Starts monitoring changes to the collection of e-FAQ servers in the System that the user has permission to view.
        /// </summary>
        /// <remarks>
        /// <para>If a connection to the <see cref="PELMEDEX.IceLib.Connection.Session"/> is lost, <see cref="StartWatching()"/> 
        /// will need to be re-called once a reconnection is made.</para>
        /// </remarks>
        public void StartWatching()
        {
            // A task id is taken even on the synchronous path, though it is not placed in the
            // trace context here as in the other methods.
            _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Asynchronously starts monitoring the collection of e-FAQ servers in the System that the user has permission 
        /// to view.
		/// </summary>
		/// <param name="completedCallback"><see cref="AsyncCompletedEventHandler"/> that will be invoked upon completion of this asynchronous method.</param>
		/// <param name="userState">A user-defined object that will be passed to the <paramref name="completedCallback"/> method.</param>
		/// <remarks>
        /// <para><see cref="StartWatchingAsync(AsyncCompletedEventHandler, Object)"/> provides asynchronous execution of the same method as 
		/// <see cref="StartWatching()"/>. Instead of waiting until that method is finished to return control to the
		/// caller, it returns immediately after performing some minimal validation.</para>
        /// <para>When the <see cref="StartWatchingAsync(AsyncCompletedEventHandler, Object)"/> method
		/// completes, the <paramref name="completedCallback"/> is invoked.</para>
        /// <para>If a connection to the <see cref="PELMEDEX.IceLib.Connection.Session"/> is lost, <see cref="StartWatchingAsync(AsyncCompletedEventHandler, Object)"/> 
		/// will need to be re-called once a reconnection is made.</para>
		/// </remarks>
		public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The id is created before the state object so the same id tags the caller's trace,
            // the worker trace and the completion trace.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    AsyncEFaqServerListState asyncState = new AsyncEFaqServerListState(taskId, completedCallback, userState);
                    // Returns once the task is queued; StartWatchingAsyncPerformTask runs the work
                    // and StartWatchingAsyncCompleted reports it, carrying any exception in the
                    // state rather than throwing it here.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs under the tracker; an exception rethrown here is expected to end up in
        /// asyncState.Exception for the completion callback.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncEFaqServerListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the finished state into standard AsyncCompletedEventArgs so the caller sees error,
        /// cancellation and its own userState.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncEFaqServerListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                // SafeRaise is given the trace topic and instance id, so a null callback or a
                // throwing handler is handled inside the helper rather than by this method.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions,
                    this._InstanceId);
            }
        }

        private void StopWatchingImpl()
        {
            _EFaqServerListCache.StopWatching(this);
        }

        /// <summary>
        /// Stops monitoring changes to the collection of e-FAQ servers in the System.
        /// </summary>
        public void StopWatching()
        {
            // Unlike StartWatching, the synchronous stop also pushes its task id into the trace
            // context.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Asynchronously stops monitoring changes to the collection of e-FAQ servers in the System. 
		/// This prevents the object from being notified of changes to 
		/// that collection.
		/// </summary>
		/// <param name="completedCallback"><see cref="AsyncCompletedEventHandler"/> that will be invoked upon completion of this asynchronous method.</param>
		/// <param name="userState">A user-defined object that will be passed to the <paramref name="completedCallback"/> method.</param>
		/// <remarks>
        /// <para><see cref="StopWatchingAsync(AsyncCompletedEventHandler, Object)"/> provides asynchronous execution of the same method as 
		/// <see cref="StopWatching()"/>. Instead of waiting until that method is finished to return control to the
		/// caller, it returns immediately after performing some minimal validation.</para>
        /// <para>When the <see cref="StopWatchingAsync(AsyncCompletedEventHandler, Object)"/> method
		/// completes, the <paramref name="completedCallback"/> is invoked.</para>
		/// </remarks>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    AsyncEFaqServerListState asyncState = new AsyncEFaqServerListState(taskId, completedCallback, 
                        userState);
                    // Same flow as StartWatchingAsync, paired with the stop worker and completion
                    // methods.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncEFaqServerListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncEFaqServerListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions,
                    this._InstanceId);
            }
        }

        /// <summary>
        /// Called when server properties have changed.
        /// </summary>
        /// <param name="changed">Collection of objects that have been changed.</param>
        /// <param name="added">Collection of objects that have been added.</param>
        /// <param name="removed">Collection of objects that have been removed.</param>
        internal void OnServersChanged(IDictionary<string, ReadOnlyCollection<EFaqServerProperty>> changed,
                                         ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed)
        {
            // Raised from the cache with the names added and removed and a per-name list of
            // changed properties; one event carries the whole batch.
            ObjectsChangedEventArgs<EFaqServerProperty> eventArgs = new ObjectsChangedEventArgs<EFaqServerProperty>(
                changed, added, removed);
            // Traced under the Session topic, not Interactions like the other methods here.
            EventHelper.SafeRaise(ServersChanged, this, eventArgs, TraceTopics.Session, this._InstanceId);
        }

        /// <summary>
        /// A state object used by asynchronous e-FAQ server list methods.
        /// </summary>
        /// <seealso cref="StartWatchingAsync(AsyncCompletedEventHandler, Object)"/>
        private class AsyncEFaqServerListState : AsyncTaskState
        {
            /// <summary>
            /// May be null; the completion path passes it to SafeRaise without checking.
            /// </summary>
            private readonly AsyncCompletedEventHandler _CompletedCallback;

            /// <summary>
            /// The <see cref="AsyncCompletedEventHandler"/> delegate when an async method is completed.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback
            {
                get { return _CompletedCallback; }
            }

			/// <summary>
			/// Tracks async state information.
			/// </summary>
            /// <param name="taskId">A unique identifier for the async task.</param>
            /// <param name="completedCallback">The <see cref="AsyncCompletedEventHandler"/> delegate when an async method is completed.</param>
            /// <param name="userState">User-specific state.</param>
            public AsyncEFaqServerListState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
			{
                _CompletedCallback = completedCallback;
			}
        }

        /// <summary>
        /// Occurs when e-FAQ server properties have changed.
        /// </summary>
        /// <remarks>
        /// <para>Monitoring of changes for <see cref="EFaqServerList"/> objects is not active until <see cref="StartWatching()"/>
        /// is called. Once called, a handler for this event can be attached to one or more objects that will react to those changes.
        /// For performance reasons, the <b>ObjectsChangedEventArgs&lt;EFaqServerProperty&gt;</b> object supplied to 
        /// your event handler is a collection of all objects that have changed. Because of this, the event handler
        /// does not provide the sender, which is always this <see cref="EFaqServerList"/>, but 
        /// a subset of this <see cref="EFaqServerList"/> that changed.</para>
        /// <para><strong>Note: </strong>Changes that happen between instantiation of the <see cref="EFaqServerList"/> and the 
        /// <see cref="StartWatching()"/> are not included in the event.</para> 
        /// </remarks>
        public event EventHandler<ObjectsChangedEventArgs<EFaqServerProperty>> ServersChanged;

    }

	#region EFaqServerListCache class

    /// <summary>
    /// Provides access to server objects. This class allows deferred requests for synchronization.
    /// </summary>
    internal partial class EFaqServerListCache : WatchedObjectsCache<EFaqServer, EFaqServerCache, EFaqServerProperty>
    {
        #region Private Members

        private readonly PELMEDEX.IceLib.Interactions.InteractionsManager _InteractionsManager = null;

        #endregion

        #region internal properties

        internal InteractionsManager InteractionsManager
        {
            get{return _InteractionsManager;}
        }

        /// <summary>
        /// Declared here but not locked anywhere in the methods shown.
        /// </summary>
        protected object _WatchedObjectsCacheMutex = new object();

        #endregion
        
        /// <summary>
        /// The true passed to the base constructor is a cache option whose meaning is defined in
        /// WatchedObjectsCache.
        /// </summary>
        internal EFaqServerListCache(InteractionsManager interactionsManager)
            : base(interactionsManager.Session, true)
        {
            _InteractionsManager = interactionsManager;
        }

        /// <summary>
        /// Field order must match the server's payload exactly: name, an unused UInt32, topic
        /// count, then per topic name, description, attribute count and key/Int32 pairs. Skipping
        /// any read shifts every later field.
        /// </summary>
        private EFaqServerCache ReadServerFromMessage(PELMEDEX.ThinBridge.Message message)
        {
            Guard.ArgumentNotNull(message, "message");

            PELMEDEX.ThinBridge.NotifierReader reader = message.Payload.Reader;
            
            // Read the e-FAQ server name.
            String serverName = reader.ReadString();
            
            EFaqServerCache server = new EFaqServerCache(this);
            server.Name = serverName;
            
            // Unused. No longer needed.
            reader.ReadUInt32();
            
            // Get the e-FAQ topics.
            uint topicCount = reader.ReadUInt32();
            TraceTopics.Interactions.status("Received e-FAQ server '{}' with '{}' topics.", serverName, topicCount);
            // The count is only a capacity hint; a value above int.MaxValue would turn negative in
            // the cast and make the List constructor throw.
            List<EFaqTopic> faqTopics = new List<EFaqTopic>((int)topicCount);
            // One-based loop bound with <=, so a count of 0 reads no topics and a count of 3 reads
            // exactly three.
            for (uint topicIndex = 1; topicIndex <= topicCount; topicIndex++)
            {
                EFaqTopic faqTopic = new EFaqTopic(server);
                faqTopic.Name = reader.ReadString();
                faqTopic.Description = reader.ReadString();
                
                // Unused. No longer needed.                
                uint AttributeCount = reader.ReadUInt32();
                // The level check skips building trace arguments when notes are off.
                if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    TraceTopics.Interactions.note("Topic '{}' with '{}' attributes.",
                        faqTopic.Name, AttributeCount);
                }
                // Attributes are not used; they are read only to keep the offsets in the message right.
                for (uint attributeIndex = 1; attributeIndex <= AttributeCount; attributeIndex++)
                {
                    string key = reader.ReadString();
                    int value = reader.ReadInt32();
                    if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_VerboseNote))
                    {
                        TraceTopics.Interactions.verbose("Ignoring attribute '{}'='{}'.", key, value);
                    }
                }
                faqTopics.Add(faqTopic);
            }
            // ResultsStyleSheet and InsertResultsStyleSheet are never read from the message, so
            // topics built here keep them null.
            server.FaqTopics = faqTopics;

            return server;
        }

        /// <summary>
        /// Reads the full e-FAQ server list (a count, then each server) from a watch response or a
        /// list-changed event, merges it into the cache and tells the watchers what was added,
        /// changed and removed. A server missing from the list counts as removed.
        /// </summary>
        internal void HandleEFaqListChanged(PELMEDEX.ThinBridge.Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.Interactions.note("No watchers for e-FAQ servers, ignoring...");
                        return;
                    }

                    int serverCount = message.Payload.Reader.ReadInt32();
                    Dictionary<string, ReadOnlyCollection<EFaqServerProperty>> changed = new Dictionary<string, ReadOnlyCollection<EFaqServerProperty>>(StringComparer.CurrentCultureIgnoreCase);
                    Collection<string> added = new Collection<string>();
                    Collection<string> removed = new Collection<string>();
                    List<string> serverNames = new List<string>();

                    for (int serverIndex = 0; serverIndex < serverCount; serverIndex++)
                    {
                        EFaqServerCache server = ReadServerFromMessage(message);
                        serverNames.Add(server.Name);

                        Collection<EFaqServerProperty> changedProperties = null;
                        switch (UpdateObjectInCache(server.Name, server, ref changedProperties))
                        {
                            case UpdateDisposition.Changed:
                                changed[server.Name] = new ReadOnlyCollection<EFaqServerProperty>(changedProperties);
                                break;
                            case UpdateDisposition.Added:
                                added.Add(server.Name);
                                break;
                        }
                    }

                    foreach (string cachedName in GetWatchedObjectsList())
                    {
                        if (!serverNames.Exists(name => string.Compare(name, cachedName, true) == 0))
                        {
                            removed.Add(cachedName);
                            RemoveObjectFromCache(cachedName);
                        }
                    }

                    if (changed.Count > 0 || added.Count > 0 || removed.Count > 0)
                    {
                        // Watchers are copied under the lock and called outside it.
                        List<EFaqServerList> watchers = new List<EFaqServerList>();
                        lock (Watchers)
                        {
                            foreach (object watcher in Watchers.Keys)
                            {
                                EFaqServerList serverList = watcher as EFaqServerList;
                                if (serverList != null)
                                {
                                    watchers.Add(serverList);
                                }
                            }
                        }

                        foreach (EFaqServerList serverList in watchers)
                        {
                            serverList.OnServersChanged(changed, new ReadOnlyCollection<string>(added), new ReadOnlyCollection<string>(removed));
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

		/// <summary>
		/// Start monitoring changes to the e-FAQ servers.
		/// </summary>
        protected override void StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    // subscribe to notifications
                    _InteractionsManager.Session.CheckSession();

                    // Construct the message.
					PELMEDEX.ThinBridge.Message request = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch);

                    // Begin Notification.
                    request.Payload.Writer
						.Write((ushort)1)
						.Write(true);

                    // A server-side error becomes an exception here, so HandleEFaqListChanged only
                    // ever sees a successful reply.
                    PELMEDEX.ThinBridge.Message response = _InteractionsManager.Session.SendMessageAndThrowIfError(request);

                    // This is a change to see what the settings are initially.
                    HandleEFaqListChanged(response);

                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }


		/// <summary>
		/// Returns early when the connection is not Up, so stopping after a drop sends nothing and
		/// does not throw.
		/// </summary>
		protected override void StopWatchingImpl()
        {
            using (TraceTopics.Interactions.scope())
            {

                // If we're not connected, there's nothing to unsubscribe to.  In fact, we'll kill our connection any
                //	attempts to unsubscribe after we've dropped.
                if (this.InteractionsManager.Session.ConnectionState != PELMEDEX.IceLib.Connection.ConnectionState.Up)
                {
                    TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                    return;
                }

                try
                {
                    // unsubscribe to notifications
					PELMEDEX.ThinBridge.Message request = this.InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch);

                    // Stop the notification.
                    request.Payload.Writer
						.Write((ushort)1)
						.Write(false);
                    this.InteractionsManager.Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Empty on purpose: this cache takes no further action when objects are marked updated.
        /// </summary>
        protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
        }
	}
	#endregion
}
