using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
	/// <summary>Used for setting the user status.</summary>
	public class UserStatusUpdate
	{
		#region Fields

		/// <summary>
		/// Supplies the session used for every trace scope, message and localized error string in
		/// this class.
		/// </summary>
		private readonly PeopleManager _PeopleManager;

		/// <summary>
		/// Holds the pending values that are streamed by the request and copied into the shared
		/// status list cache after a successful send.
		/// </summary>
		private readonly UserStatusCache _UserStatusCache = new UserStatusCache();

		/// <summary>
		/// Tracks asynchronous updates per session; each call gets its own task ID for tracing and
		/// completion.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncUserStatusUpdateState> _AsyncTaskTracker;

		private string _UserId = string.Empty;

		/// <summary>
		/// Internally used to track the "instance" of this object.
		/// </summary>
		private readonly InstanceId _InstanceId = new InstanceId();

		#endregion

		#region Constructor, Destructor, Finalizer



		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="peopleManager"></param>
		public UserStatusUpdate(PeopleManager peopleManager)
		{
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncUserStatusUpdateState>(peopleManager.Session);
			_PeopleManager = peopleManager;
			// Defaults to the session's own user, so this instance updates the logged-on user's
			// status.
			_UserId = _PeopleManager.Session.UserId;
			_UserStatusCache.UserId = _UserId;
			// Null here means "not set": no notes or forward flag bit is sent, and an unchanged
			// status keeps the cached values.
			_UserStatusCache.Notes = null;
			_UserStatusCache.ForwardNumber = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="peopleManager"></param>
		/// <param name="userId"></param>
		public UserStatusUpdate(PeopleManager peopleManager, string userId)
		{
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			Guard.ArgumentNotNull(userId, "userId");
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncUserStatusUpdateState>(peopleManager.Session);
			_PeopleManager = peopleManager;
			_UserId = userId;
			_UserStatusCache.UserId = _UserId;
			_UserStatusCache.Notes = null;
			_UserStatusCache.ForwardNumber = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="peopleManager"></param>
		/// <param name="userStatus"></param>
		public UserStatusUpdate(PeopleManager peopleManager, UserStatus userStatus)
		{
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			Guard.ArgumentNotNull(userStatus, "userStatus");
			// A status that is not valid is refused before any field is assigned, so the object is
			// never partly built from it.
			if(!userStatus.StatusMessageDetails.IsValid)
			{
				throw new ArgumentException(Localization.LoadString(peopleManager.Session, "INVALID_STATUS_ERROR"), "userStatus");
			}
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncUserStatusUpdateState>(peopleManager.Session);
			_PeopleManager = peopleManager;
			_UserId = userStatus.UserId;
			_UserStatusCache.UserId = _UserId;
			// Until values are copied directly, not through the property setters, so their time of
			// day and seconds are kept as given.
			_UserStatusCache.StatusMessageDetails = userStatus.StatusMessageDetails;
			_UserStatusCache.Notes = userStatus.Notes;
			_UserStatusCache.ForwardNumber = userStatus.ForwardNumber;
			_UserStatusCache.UntilDate = userStatus.UntilDate;
			_UserStatusCache.UntilTime = userStatus.UntilTime;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the PeopleManager.
		/// </summary>
		internal PeopleManager PeopleManager
		{
			get {return _PeopleManager;}
		}

		/// <summary>
		/// The ID of the user whose status was updated.
		/// </summary>
		/// <exception cref="ArgumentNullException"><i>value</i> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><i>value</i> is an empty string.</exception>
		public string UserId
		{
			get {return _UserId;}
			set
			{
				using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
				{
					try
					{
						Guard.ArgumentNotNull(value, "value");
						// An empty ID is refused as well as null, so the cache never keys on an
						// empty string.
						if(value.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_PeopleManager.Session, "EMPTY_VALUE_ERROR"), "value");
						}
						_UserId = value;
						_UserStatusCache.UserId = _UserId;
					}
					catch(Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The StatusMessageDetails to use when reporting the user's status.
		/// </summary>
		/// <exception cref="ArgumentNullException"><i>value</i> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException"><i>value</i> is not a valid status.</exception>
		public StatusMessageDetails StatusMessageDetails
		{
			get {return _UserStatusCache.StatusMessageDetails;}
			set
			{
				using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
				{
					try
					{
						Guard.ArgumentNotNull(value, "value");
						if(!value.IsValid)
						{
							throw new ArgumentException(Localization.LoadString(_PeopleManager.Session, "INVALID_STATUS_ERROR"), "value");
						}
						// Only valid details are stored; StreamUpdateUserStatusRequest reads
						// StatusMessageDetails.Id without its own check.
						_UserStatusCache.StatusMessageDetails = value;
					}
					catch(Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The notes associated with the updating of the user's status.
		/// </summary>
		public string Notes
		{
			get {return _UserStatusCache.Notes;}
			set
			{
				// No validation: null means "no notes" and clears the notes flag bit, while an
				// empty string is sent as an explicit value.
				_UserStatusCache.Notes = value;
			}
		}

		/// <summary>
		/// The number to forward calls to when updating the user's status.
		/// </summary>
		/// <exception cref="ArgumentException"><i>value</i> is an empty string.</exception>
		public string ForwardNumber
		{
			get {return _UserStatusCache.ForwardNumber;}
			set
			{
				using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
				{
					try
					{
						// Null reaches value.Length here and throws, so once set the forward
						// number cannot be reset to null through this setter.
						if(value.Length == 0)
						{
							throw new ArgumentException(Localization.LoadString(_PeopleManager.Session, "EMPTY_VALUE_ERROR"), "value");
						}
						_UserStatusCache.ForwardNumber = value;
					}
					catch(Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The until date to use when updating the user's status.
		/// </summary>
		/// <remarks>Null indicates "no date".</remarks>
		public DateTime? UntilDate
		{
			get {return _UserStatusCache.UntilDate;}
			set
			{
				_UserStatusCache.UntilDate = value;

				// Strip the time of day from the date.
				if(_UserStatusCache.UntilDate != null)
				{
					// Stores midnight of the given day, for example 2:45 PM on a date becomes
					// 12:00 AM on that same date.
					_UserStatusCache.UntilDate = _UserStatusCache.UntilDate.Value.Subtract(_UserStatusCache.UntilDate.Value.TimeOfDay);
				}
			}
		}

		/// <summary>
		/// The until time to use when updating the user's status.
		/// </summary>
		/// <remarks>Null indicates "no time".</remarks>
		public DateTime? UntilTime
		{
			get {return _UserStatusCache.UntilTime;}
			set
			{
				_UserStatusCache.UntilTime = value;

				if(_UserStatusCache.UntilTime != null)
				{
					// Make sure the time has no left over seconds.
					TimeSpan validTime = new TimeSpan(_UserStatusCache.UntilTime.Value.TimeOfDay.Hours, _UserStatusCache.UntilTime.Value.TimeOfDay.Minutes, 0);
					// Only hours and minutes are kept, placed on today's date, for example
					// 14:37:52 becomes today at 14:37:00; the date part carries no meaning.
					_UserStatusCache.UntilTime = DateTime.Today.Date.Add(validTime);
				}
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// The write order and types form the wire layout of the update request and must match what
		/// the server reads; fields must not be reordered.
		/// </summary>
		internal void StreamUpdateUserStatusRequest(Session session, NotifierWriter writer)
		{
			try
			{
				// Hold values so we don't have to keep checking
				var notes = _UserStatusCache.Notes ?? string.Empty;
				var forwardNumber = _UserStatusCache.ForwardNumber ?? string.Empty;

				// Consolidate until date and until time into one DateTime.
				DateTime untilDateTime = DateTime.Today;
				if (_UserStatusCache.UntilDate != null)
				{
					untilDateTime = _UserStatusCache.UntilDate.Value.Date;
				}
				if (_UserStatusCache.UntilTime != null)
				{
					untilDateTime = untilDateTime.Add(_UserStatusCache.UntilTime.Value.TimeOfDay);

					// Adjust time to UTC.
					untilDateTime = untilDateTime.Add(this.PeopleManager.Session.AdditionalUtcOffset);
				}

				writer.Write(_UserId);
				writer.Write(_UserStatusCache.StatusMessageDetails.Id);
				writer.Write(notes);
				StreamDateTime.Write(session, writer, untilDateTime, false);
				writer.Write(forwardNumber);
				// The constant false, the two empty date-times and the three zeros fill fixed
				// slots in the request layout.
				writer.Write(false);
				StreamDateTime.WriteEmptyDateTime(session, writer);
				StreamDateTime.WriteEmptyDateTime(session, writer);
				writer.Write(0);
				writer.Write(0);
				writer.Write(0);

				// Tells the server which optional values were actually set: 1 for date, 2 for
				// time, 4 for notes and 8 for forward number. For example, notes and time give 6.
				int stateFlags = 0;
				if(_UserStatusCache.UntilDate != null)
				{
					stateFlags |= 1;
				}
				if(_UserStatusCache.UntilTime != null)
				{
					stateFlags |= 2;
				}
				if(_UserStatusCache.Notes != null)
				{
					stateFlags |= 4;
				}
				if(_UserStatusCache.ForwardNumber != null)
				{
					stateFlags |= 8;
				}
				writer.Write(stateFlags);
			}
			catch(Exception exception)
			{
				TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
				throw;
			}
		}

		#region Update Request

		private void UpdateRequestImpl()
		{
			using (TraceTopics.People.scope())
			{
				try
				{
					// Fails fast before any cache work if the session is not usable.
					_PeopleManager.Session.CheckSession();

					// This is used later to update the cache.
					UserStatusCache newUserStatusCache = null;

					UserStatusListCache userStatusListCache = _PeopleManager.UserStatusListCache;
					UserStatus userStatus;
					// The local cache is refreshed only when this user is already in the status
					// list cache; otherwise the request is sent and nothing local changes.
					if(userStatusListCache != null && userStatusListCache.TryGetCachedObject(_UserId, out userStatus))
					{
						newUserStatusCache = new UserStatusCache();
						newUserStatusCache.IsInitialized = _UserStatusCache.IsInitialized;
						newUserStatusCache.UserId = _UserStatusCache.UserId;
						newUserStatusCache.StatusMessageDetails = _UserStatusCache.StatusMessageDetails;
						newUserStatusCache.Notes = _UserStatusCache.Notes;
						newUserStatusCache.ForwardNumber = _UserStatusCache.ForwardNumber;

						// Until values that the chosen status cannot carry are dropped from the
						// cached copy, but they are still streamed to the server.
						if (newUserStatusCache.StatusMessageDetails.CanHaveDate)
						{
							newUserStatusCache.UntilDate = _UserStatusCache.UntilDate;
						}
						else
						{
							newUserStatusCache.UntilDate = null;
						}
					
						if (newUserStatusCache.StatusMessageDetails.CanHaveTime)
						{
							newUserStatusCache.UntilTime = _UserStatusCache.UntilTime;
						}
						else
						{
							newUserStatusCache.UntilTime = null;
						}

						// Compared by reference, so an equal but separate StatusMessageDetails
						// instance counts as a status change.
						if (newUserStatusCache.StatusMessageDetails == userStatus.StatusMessageDetails)
						{
							// When the user makes a change to their status the StatusChanged value should not change to the current time
							// since this could allow for changes that would affect their visibility to others based on schedule. As a result
							// we should re-apply the previous status changed time so that it doesn't appear as it did on the previous status.
							newUserStatusCache.StatusChanged = userStatus.StatusChanged;

							// Keep the old ForwardNumber if new ForwardNumber was null since this is "blank".
							if (newUserStatusCache.ForwardNumber == null)
							{
								newUserStatusCache.ForwardNumber = userStatus.ForwardNumber;
							}

							// Keep the old Notes if new Notes was null since this is "blank".
							if (newUserStatusCache.Notes == null)
							{
								newUserStatusCache.Notes = userStatus.Notes;
							}
						}
						else
						{
							// The status changed, so clear the fields that may have carried over
							// from the previous status and leave empty values instead.

							newUserStatusCache.StatusChanged = DateTime.Now;

							// Clear the forward-to number.
							if (newUserStatusCache.ForwardNumber == null)
							{
								newUserStatusCache.ForwardNumber = string.Empty;
							}

							// Clear the notes.
							if (newUserStatusCache.Notes == null)
							{
								newUserStatusCache.Notes = string.Empty;
							}
						}

						// Keep the cached On-The-Phone value.
						newUserStatusCache.OnPhone = userStatus.OnPhone;
						newUserStatusCache.OnPhoneChanged = userStatus.OnPhoneChanged;

						// Keep the cached inteliCenter servers.
						newUserStatusCache.ICServers = new string[userStatus.ICServers.Count];
						userStatus.ICServers.CopyTo(newUserStatusCache.ICServers, 0);

						// Keep the cached stations list.
						newUserStatusCache.Stations = new string[userStatus.Stations.Count];
						userStatus.Stations.CopyTo(newUserStatusCache.Stations, 0);
					}

					Message requestMessage = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SetCurrentStatus);
					StreamUpdateUserStatusRequest(_PeopleManager.Session, requestMessage.Payload.Writer);
					// Throws on an error reply, so the local cache is updated only after the
					// server accepts the change.
					_PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);

					// Sync cached value after making the change.
					if(newUserStatusCache != null)
					{
						userStatusListCache.UpdateUserStatusCache(newUserStatusCache);
					}					
				}
				catch(Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Submits a request to update the user status to inteliCenter.
		/// </summary>
		public void UpdateRequest()
		{
			using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
			{
				using (TraceTopics.People.scope())
				{
					// Reads StatusMessageDetails.Id, so this throws if no status was ever set,
					// even before the session check.
					TraceTopics.People.status("UserId={0}, StatusKey={1}, Notes={2}, " +
									"Forward={3}, UntilDate={4}, UntilTime={5}, InstanceId={6}",
									UserId, StatusMessageDetails.Id, Notes, ForwardNumber,
									UntilDate, UntilTime, _InstanceId);
					try
					{
						UpdateRequestImpl();
					}
					catch(Exception exception)
					{
						TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Submits a request to update the user status to inteliCenter asynchronously.
		/// </summary>
		/// <param name="completedCallback">Method to call when the request is complete.</param>
		/// <param name="userState">User-defined state defined to be passed back to the caller.</param>
		public void UpdateRequestAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task ID is created before the trace contexts so that logging and the async state
			// share it.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using(TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.People.status("UserId={0}, StatusKey={1}, Notes={2}, " +
								"Forward={3}, UntilDate={4}, UntilTime={5}, InstanceId={6}",
								UserId, StatusMessageDetails.Id, Notes, ForwardNumber,
								UntilDate, UntilTime, _InstanceId);
				try
				{
					AsyncUserStatusUpdateState asyncState = new AsyncUserStatusUpdateState(taskId, completedCallback, userState);
					// Work runs in UpdateRequestAsyncPerformTask; errors are handed to the
					// completion callback through the async state, not thrown to this caller.
					_AsyncTaskTracker.PerformTask(asyncState, 
												UpdateRequestAsyncPerformTask, 
												UpdateRequestAsyncCompleted);
				}
				catch(Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
					throw;
				}
			}
		}

		private void UpdateRequestAsyncPerformTask(AsyncUserStatusUpdateState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.People.scope())
			{
				TraceTopics.People.note("InstanceId={0}", _InstanceId);
				try
				{
					UpdateRequestImpl();
				}
				catch(Exception exception)
				{
					TraceTopics.People.exception(exception, "InstanceId={0}", _InstanceId);
					throw;
				}
			}
		}

		private void UpdateRequestAsyncCompleted(AsyncUserStatusUpdateState asyncState)
		{
			using(TraceContext.SessionIdFromSession(_PeopleManager.Session))
			using(TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// Raised through EventHelper.SafeRaise, which also receives the trace topic and
				// instance ID, and the callback may be null.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.People, _InstanceId);
			}
		}

		private class AsyncUserStatusUpdateState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler _CompletedCallback;

			public AsyncUserStatusUpdateState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}
		}
		#endregion
		#endregion
	}
}
