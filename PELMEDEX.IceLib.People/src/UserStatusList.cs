using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Watches a list of users for status changes.
	/// </summary>
	public class UserStatusList
	{
		#region Private Members

		private readonly InstanceId _InstanceId = new InstanceId();
		private readonly UserStatusListCache _UserStatusListCache;
		private readonly AsyncTaskTracker<AsyncUserStatusListState> _AsyncTaskTracker;

		#endregion

		#region Constructors

		/// <summary>
		/// This internal constructor is here as a place-holder that prevents
		/// the class from being constructed publicly via the default constructor.
		/// </summary>
		internal UserStatusList()
		{
		}

		/// <summary>
		/// The cache comes from the PeopleManager, so every list built on the same manager shares
		/// one cache. The task tracker is tied to this session.
		/// </summary>
		public UserStatusList( PeopleManager peopleManager )
		{
			// Checked first because both fields are read from peopleManager.
			Guard.ArgumentNotNull( peopleManager, "peopleManager" );

			_AsyncTaskTracker = new AsyncTaskTracker<AsyncUserStatusListState>( peopleManager.Session );

			_UserStatusListCache = peopleManager.UserStatusListCache;
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Reached through the cache rather than stored here, so it always matches the manager that
		/// owns the cache.
		/// </summary>
		internal PeopleManager PeopleManager
		{
			get
			{
				return _UserStatusListCache.PeopleManager;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the specified User Status
		/// </summary>
		public UserStatus this[string userId]
		{
			get {
				// Tags trace output with the session ID. Errors are logged with this instance's ID
				// and rethrown unchanged.
				using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
				{
					try
					{
						// Looks the user up among this list's watched objects in the shared cache.
						return _UserStatusListCache.GetWatchedObject(this, userId);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the collection of users being monitored.
		/// </summary>
		/// <returns>Read-only collection of <see cref="UserStatus"/> objects.</returns>
		public ReadOnlyCollection<UserStatus> GetList()
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				try
				{
					// Wraps the cache's result so callers cannot change the list through this
					// reference.
					return new ReadOnlyCollection<UserStatus>(_UserStatusListCache.GetAllWatchedObjects(this));
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Raised when one or more users being monitored has changed.
		/// </summary>
		public event EventHandler<WatchedObjectsEventArgs<UserStatusProperty>> WatchedObjectsChanged;

		/// <summary>
		/// Triggers the <see cref="WatchedObjectsChanged"/> event by queueing it on the
		/// client event queue.
		/// </summary>
		/// <param name="changed">Dictionary of <see cref="UserStatus"/> objects that have changed.</param>
		/// <param name="added">List of string user IDs that were added.</param>
		/// <param name="removed">List of string user IDs that were removed.</param>
		internal void OnObjectsChanged(IDictionary<string, ReadOnlyCollection<UserStatusProperty>> changed, ReadOnlyCollection<string> added, ReadOnlyCollection<string> removed)
		{
			var args = new WatchedObjectsEventArgs<UserStatusProperty>(changed, added, removed);

			// SafeRaise is given the trace topic and instance ID, so handler failures are reported
			// against this list.
			EventHelper.SafeRaise(WatchedObjectsChanged, this, args, TraceTopics.People, _InstanceId);
		}

		/// <summary>
		/// Raises a change notice with PresenceServer as the only changed property for each user.
		/// The add and remove lists are empty, and the event goes through EventHelper rather than
		/// OnObjectsChanged.
		/// </summary>
		internal void OnServerPresenceStateChanged(ICollection<string> userIds)
		{
			// One read-only property list is shared by every user's entry.
			var userStatusPropertyList = new ReadOnlyCollection<UserStatusProperty>(new Collection<UserStatusProperty> { UserStatusProperty.PresenceServer });
			// Keys compare case-insensitively, so two IDs that differ only in case make Add throw
			// ArgumentException. A null ID throws ArgumentNullException.
			var changed = new Dictionary<string, ReadOnlyCollection<UserStatusProperty>>(StringComparer.CurrentCultureIgnoreCase);

			foreach (var userId in userIds)
			{
				changed.Add(userId, userStatusPropertyList);
			}

			// The added and removed wrappers share one empty backing collection; both stay empty
			// because nothing writes to it.
			var emptyStringList = new Collection<string>();
			var added = new ReadOnlyCollection<string>(emptyStringList);
			var removed = new ReadOnlyCollection<string>(emptyStringList);

			var args = new WatchedObjectsEventArgs<UserStatusProperty>(changed, added, removed);

			EventHelper.SafeRaise(WatchedObjectsChanged, this, args, TraceTopics.People, _InstanceId);
		}

		#endregion

		#region Watching Operations

		/// <summary>
		/// Returns a value indicating whether this instance of the
		/// UserStatusList class is watching any users.
		/// </summary>
		public bool IsWatching()
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				try
				{
					// A null user ID asks whether this list is watching anyone at all, not any one
					// user.
					return _UserStatusListCache.IsWatching(this, null);
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Returns a value indicating whether this instance of the UserStatusList class
		/// is actively watching the specified user.
		/// </summary>
		/// <param name="userId">User for which to return watch status.</param>
		public bool IsWatching( string userId )
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				try
				{
					// Rejects null here so it cannot fall into the 'any user' meaning of the
					// parameterless overload.
					Guard.ArgumentNotNull( userId, "userId" );
					return ( _UserStatusListCache.IsWatching( this, userId ) );
				}
				catch (Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void StartWatchingImpl( string[] userIds )
		{
			_UserStatusListCache.StartWatching( this, userIds );
		}

		/// <summary>
		/// Starts watching the specified users.
		/// </summary>
		/// <param name="userIds">String array of user IDs to watch.</param>
		/// <exception cref="ArgumentNullException"><paramref name="userIds"/> is null.</exception>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void StartWatching( string[] userIds )
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("userIds=", userIds), _InstanceId);
					try {
						Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIds, "userIds");
						StartWatchingImpl(userIds);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Starts watching the specified users asynchronously.
		/// </summary>
		/// <param name="userIds">String array of user IDs to watch.</param>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="userIds"/> is null.</exception>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void StartWatchingAsync( string[] userIds, AsyncCompletedEventHandler completedCallback, object userState )
		{
			// The task ID is created before the trace contexts are opened, so the start-up log
			// lines and the worker's log lines carry the same ID.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId)) {
					TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("userIds=", userIds), _InstanceId);
					try
					{
						// Validation runs on the caller's thread; an empty array, a null array or
						// a null member throws here and no task is queued.
						Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIds, "userIds");
						var asyncState = new AsyncUserStatusListState(userIds, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Async perform task event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void StartWatchingAsyncPerformTask(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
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
						catch (Exception exception)
						{
							TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Async operation completion event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void StartWatchingAsyncCompleted(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// Failure or cancellation from the worker reaches the caller only through
					// these args. The exception rethrown in the perform handler is presumably
					// captured by the task tracker into asyncState.
					var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
				}
			}
		}

		/// <summary>
		/// Stops watching every user this list watches; there is no per-user form.
		/// </summary>
		private void StopWatchingImpl()
		{
			_UserStatusListCache.StopWatching( this );
		}

		/// <summary>
		/// Stops watching the previously specified users.
		/// </summary>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("InstanceId={}", _InstanceId);
					try {
						StopWatchingImpl();
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Stops watching the previously specified users asychronously.
		/// </summary>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.People.status("InstanceId={}", _InstanceId);
					try
					{
						// Stop takes no inputs, so the state carries only the task ID, the
						// callback and the caller's state.
						var asyncState = new AsyncUserStatusListState(taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Async perform task event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void StopWatchingAsyncPerformTask(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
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
						catch (Exception exception)
						{
							TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Async operation completion event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void StopWatchingAsyncCompleted(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
				}
			}
		}

		/// <summary>
		/// Every watch change goes through the shared cache, which holds the watched objects per
		/// list instance, so this list passes itself as the owner.
		/// </summary>
		private void ChangeWatchedUsersImpl(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting)
		{
			_UserStatusListCache.ChangeWatchedObjects( this, userIDsToAdd, userIDsToRemove, replaceExisting );
		}

		/// <summary>
		/// Changes the users being watched.
		/// </summary>
		/// <param name="userIDsToAdd">String array of user IDs to start watching. Null if no users are to be added,
		/// otherwise will throw an exception of any array element is null.</param>
		/// <param name="userIDsToRemove">String array of user IDs to stop watching. Null if no users are to
		/// be removed, otherwise will throw an exception of any array element is null.</param>
		/// <param name="replaceExisting">If true, the currently watched users will be replaced by the
		/// specifed sets of users.  In this case, the userIDsToAdd list would be assumed to be the new
		/// complete list of users to watch, and the userIDsToRemove is ignored.</param>
		/// <exception cref="ArgumentNullException"><paramref name="userIDsToAdd"/> or <paramref name="userIDsToRemove"/>
		/// is null or contains a null element.</exception>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void ChangeWatchedUsers(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("[{}] [{}] replace={}, InstanceId={}",
						StreamHelpers.TraceArray("add=", userIDsToAdd), StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting, _InstanceId);
					try
					{
						// check for null values in the arrays
						if (userIDsToAdd != null)
							foreach (string item in userIDsToAdd)
								if (item == null)
									throw new ArgumentNullException("userIDsToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
						if (userIDsToRemove != null)
							foreach (string item in userIDsToRemove)
								if (item == null)
									throw new ArgumentNullException("userIDsToRemove", CommonResourceStrings.InvalidArrayArgumentElement());

						ChangeWatchedUsersImpl(userIDsToAdd, userIDsToRemove, replaceExisting);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Changes the users being watched asynchronously.
		/// </summary>
		/// <param name="userIDsToAdd">String array of user IDs to start watching.</param>
		/// <param name="userIDsToRemove">String array of user IDs to stop watching.</param>
		/// <param name="replaceExisting">If true, the currently watched users will be replaced by the
		/// specifed sets of users.  In this case, the userIDsToAdd list would be assumed to be the new
		/// complete list of users to watch, and the userIDsToRemove is ignored.</param>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="userIDsToAdd"/> or <paramref name="userIDsToRemove"/>
		/// is null or contains a null element.</exception>
		/// <exception cref="NotConnectedException">The Interaction Center server is not connected.</exception>
		/// <exception cref="UnauthorizedException">The session does not have the rights necessary to perform this operation.</exception>
		public void ChangeWatchedUsersAsync(string[] userIDsToAdd, string[] userIDsToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.People.status("[{}] [{}] replace={}, InstanceId={}",
						StreamHelpers.TraceArray("add=", userIDsToAdd), StreamHelpers.TraceArray("remove=", userIDsToRemove), replaceExisting, _InstanceId);
					try
					{
						// check for null values in the arrays
						if (userIDsToAdd != null)
							foreach (string item in userIDsToAdd)
								if (item == null)
									throw new ArgumentNullException("userIDsToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
						if (userIDsToRemove != null)
							foreach (string item in userIDsToRemove)
								if (item == null)
									throw new ArgumentNullException("userIDsToRemove", CommonResourceStrings.InvalidArrayArgumentElement());

						var asyncState = new AsyncUserStatusListState(userIDsToAdd, userIDsToRemove,
							replaceExisting, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedUsersAsyncPerformTask, ChangeWatchedUsersAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Async ChangeWatchedUsers perform task event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void ChangeWatchedUsersAsyncPerformTask(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.People.scope())
					{
						TraceTopics.People.note("InstanceId={}", _InstanceId);
						try
						{
							// The order must match the constructor: IDs to add, then IDs to
							// remove, then the replace flag.
							ChangeWatchedUsersImpl(asyncState._StringsValue, asyncState._StringsValue2, asyncState._BooleanValue);
						}
						catch (Exception exception)
						{
							TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Async ChangeWatchedUsers operation completion event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void ChangeWatchedUsersAsyncCompleted(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People, _InstanceId);
				}
			}
		}

		/// <summary>
		/// Takes no argument guard of its own; GetUserStatus and GetUserStatusAsync pass userId
		/// through unchecked, so any null check is left to the cache.
		/// </summary>
		private UserStatus GetUserStatusImpl(string userId)
		{
			return _UserStatusListCache.GetUserStatusAtAllCosts(userId);
		}
		
		/// <summary>
		/// Gets a user status object for the given user ID even if this list is
		/// not watching that user.
		/// </summary>
		/// <param name="userId">ID of the user. Must not be null.</param>
		/// <returns>UserStatus object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/>is null.</exception>
		public UserStatus GetUserStatus(string userId)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("userId={}, InstanceId={}", userId, _InstanceId);
					try
					{
						return GetUserStatusImpl(userId);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets a user status object for the given user ID even if this list is
		/// not watching that user.
		/// </summary>
		/// <param name="userId">ID of the user.</param>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/>is null.</exception>
		public void GetUserStatusAsync(string userId, EventHandler<GetUserStatusCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.People.status("userId={}, InstanceId={}", userId, _InstanceId);
					try
					{
						// The state is built with userId as given, so a null ID queues a task and
						// any error comes back only through the callback.
						var asyncState = new AsyncUserStatusListState(userId, taskId,
							completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, GetUserStatusAsyncPerformTask, GetUserStatusAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Async GetUserStatus perform task event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void GetUserStatusAsyncPerformTask(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.People.scope())
					{
						TraceTopics.People.status("InstanceId={}", _InstanceId);
						try
						{
							// Stores the result on the shared state so the completion handler can
							// put it in the event args.
							asyncState._UserStatus = GetUserStatusImpl(asyncState._StringValue);
						}
						catch (Exception exception)
						{
							TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Async GetUserStatus operation completion event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void GetUserStatusAsyncCompleted(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var args = new GetUserStatusCompletedEventArgs(asyncState._UserStatus, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// Must read the GetUserStatus callback; the general _CompletedCallback is null
					// for this request.
					EventHelper.SafeRaise(asyncState._GetUserStatusCompletedCallback, this, args, TraceTopics.People, _InstanceId);
				}
			}
		}

		/// <summary>
		/// Asks the server for earlier status info with message 26. The request is a false flag
		/// followed by the user ID, and the reply is a count followed by that many (user, info
		/// type, text) triples, which must be read in exactly that order.
		/// </summary>
		private Dictionary<string, UserStatusPreviousInfo> GetPreviousStatusInfoImpl(string userId)
		{
			// Checks the session before building the message, so an unusable session fails here
			// rather than partway through the exchange.
			_UserStatusListCache.PeopleManager.Session.CheckSession();
			var message = _UserStatusListCache.PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetExtraStatusData);
			message.Payload.Writer.Write( false ).Write( userId );

			var responseMessage = _UserStatusListCache.PeopleManager.Session.SendMessageAndThrowIfError(message);

			// The count is unsigned; zero yields an empty dictionary rather than null.
			var count = responseMessage.Payload.Reader.ReadUInt32();
			// This dictionary uses the default ordinal comparer, so user names that differ only in
			// case become separate entries.
			var results = new Dictionary<string, UserStatusPreviousInfo>();
			for (var i = 0; i < count; ++i)
			{
				var user = responseMessage.Payload.Reader.ReadString();
				var statusInfo = responseMessage.Payload.Reader.ReadInt32();
				var info = responseMessage.Payload.Reader.ReadString();
				UserStatusPreviousInfo userStatusPreviousInfo;
				// One server reply can hold several rows for the same user, one per info type, so
				// rows are merged into a single entry per user instead of added. For example, a
				// Notes row and a ForwardNumber row for the same user fill both properties of one
				// entry.
				if (!results.TryGetValue(user, out userStatusPreviousInfo))
				{
					userStatusPreviousInfo = new UserStatusPreviousInfo(user);
					results[user] = userStatusPreviousInfo;
				}

				// Info types other than Notes and ForwardNumber are still read off the stream to
				// keep it aligned, then ignored. If the same type appears twice for a user, the
				// later text wins.
				switch (statusInfo)
				{
					case (int) UserStatusInfoType.Notes:
						userStatusPreviousInfo.Notes = info;
						break;
					case (int) UserStatusInfoType.ForwardNumber:
						userStatusPreviousInfo.ForwardNumber = info;
						break;
				}
			}
			return results;
		}

		/// <summary>
		/// Gets the previous status info for the current session.
		/// </summary>
		/// <returns>A dictionary for <see cref="UserStatusPreviousInfo"/> keyed by user name.</returns>
		public Dictionary<string, UserStatusPreviousInfo> GetPreviousStatusInfo()
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("InstanceId={}", _InstanceId);
					try
					{
						// Uses the session's own user ID, so this overload reports the signed-in
						// user's earlier status.
						return GetPreviousStatusInfoImpl(_UserStatusListCache.PeopleManager.Session.UserId);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the previous status info for the given user id.
		/// </summary>
		/// <param name="userId">The user id to look for.</param>
		/// <returns>A dictionary for <see cref="UserStatusPreviousInfo"/> keyed by user name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/>is null.</exception>
		public Dictionary<string, UserStatusPreviousInfo> GetPreviousStatusInfo(string userId)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					TraceTopics.People.status("userId={}, InstanceId={}", userId, _InstanceId);
					try
					{
						return GetPreviousStatusInfoImpl(userId);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the previous status info for the current session asychronously.
		/// </summary>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		public void GetPreviousStatusInfoAsync(EventHandler<GetPreviousStatusInfoCompletedEventArgs> completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.People.status("InstanceId={}", _InstanceId);
					try
					{
						// Reads the session user ID on the calling thread at request time, not
						// when the worker runs.
						var userId = _UserStatusListCache.PeopleManager.Session.UserId;
						var asyncState = new AsyncUserStatusListState(userId,
							taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, GetPreviousStatusInfoAsyncPerformTask, GetPreviousStatusInfoAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Gets the previous status info for the given user id asychronously.
		/// </summary>
		/// <param name="userId">The user id to look for.</param>
		/// <param name="completedCallback">Object method to call when the asynchronous operation has completed.</param>
		/// <param name="userState">Object to be passed to the callback delegate when the asynchronous operation has completed.</param>
		public void GetPreviousStatusInfoAsync(string userId, EventHandler<GetPreviousStatusInfoCompletedEventArgs> completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.People.status("userId={}, InstanceId={}", userId, _InstanceId);
					try
					{
						var asyncState = new AsyncUserStatusListState(userId,
							taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(asyncState, GetPreviousStatusInfoAsyncPerformTask, GetPreviousStatusInfoAsyncCompleted);
					}
					catch (Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Async GetPreviousStatusInfo perform task event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void GetPreviousStatusInfoAsyncPerformTask(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.People.scope())
					{
						TraceTopics.People.status("InstanceId={}", _InstanceId);
						try
						{
							// _StringValue holds either the session user captured at request time
							// or the caller's ID.
							asyncState._PreviousStatusInfo = GetPreviousStatusInfoImpl(asyncState._StringValue);
						}
						catch (Exception exception)
						{
							TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Async GetPreviousStatusInfo operation completion event handler.
		/// </summary>
		/// <param name="asyncState">The watchState object for this request.</param>
		private void GetPreviousStatusInfoAsyncCompleted(AsyncUserStatusListState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_UserStatusListCache.PeopleManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var args = new GetPreviousStatusInfoCompletedEventArgs(asyncState._PreviousStatusInfo, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
					// Must read the previous-status callback, which is the only one the matching
					// constructor set.
					EventHelper.SafeRaise(asyncState._PreviousStatusInfoCompletedCallback, this, args, TraceTopics.People, _InstanceId);
				}
			}
		}

		#endregion

		#region Private Helper Classes
		/// <summary>
		/// Carries one async request's inputs and results from the calling thread to the worker and
		/// then to the completion handler. Each constructor fills only the fields and the one
		/// callback its operation uses, so the completion handler must read the callback that
		/// matches the constructor the start method chose; the other callback fields stay null.
		/// </summary>
		private class AsyncUserStatusListState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly EventHandler<GetUserStatusCompletedEventArgs> _GetUserStatusCompletedCallback;
			public readonly EventHandler<GetPreviousStatusInfoCompletedEventArgs> _PreviousStatusInfoCompletedCallback;
			public readonly string _StringValue;
			public readonly string[] _StringsValue;
			public readonly string[] _StringsValue2;
			public readonly bool _BooleanValue;
			public UserStatus _UserStatus;
			public Dictionary<string, UserStatusPreviousInfo> _PreviousStatusInfo;

			public AsyncUserStatusListState(long taskId,
				AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// The string and string-array constructors are told apart only by the callback's type,
			/// so GetUserStatusAsync and GetPreviousStatusInfoAsync land in different constructors
			/// even though both pass one string.
			/// </summary>
			public AsyncUserStatusListState(string stringValue, long taskId,
				EventHandler<GetUserStatusCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_GetUserStatusCompletedCallback = completedCallback;
			}

			/// <summary>
			/// The callback type picks this overload over the GetUserStatus one, which is why the
			/// previous-status completion handler reads _PreviousStatusInfoCompletedCallback and
			/// not _GetUserStatusCompletedCallback.
			/// </summary>
			public AsyncUserStatusListState(string stringValue, long taskId,
				EventHandler<GetPreviousStatusInfoCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringValue = stringValue;
				_PreviousStatusInfoCompletedCallback = completedCallback;
			}

			public AsyncUserStatusListState(string[] stringsValue, long taskId,
				AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringsValue = stringsValue;
				_CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used only by ChangeWatchedUsersAsync: _StringsValue holds the IDs to add,
			/// _StringsValue2 the IDs to remove, and _BooleanValue the replace flag, in that order
			/// when passed back to ChangeWatchedUsersImpl.
			/// </summary>
			public AsyncUserStatusListState(string[] stringsValue, string[] stringsValue2,
				bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_StringsValue = stringsValue;
				_StringsValue2 = stringsValue2;
				_BooleanValue = booleanValue;
				_CompletedCallback = completedCallback;
			}
		}
		#endregion
	}
}
