using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using Microsoft.Win32;

namespace PELMEDEX.IceLib.Connection
{
	public partial class Session : IDisposable
	{
		#region SessionState Methods

		private void ChangeConnectionState(ConnectionState state, ConnectionStateReason reason, string message)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// The update and the event happen only when the state or the reason actually
				// differs. Calling again with the same state and reason does nothing, not even
				// update the message.
				if ((_ConnectionState != state) || (_ConnectionStateReason != reason))
				{
					TraceTopics.Session.status(
						"Changing connection state:\n" +
						"From: State={}, Reason={}\n" +
						"To: State={}, Reason={}\n" +
						"Message: {}\n" +
						"InstanceId={}",
						_ConnectionState, _ConnectionStateReason,
						state, reason,
						message,
						_InstanceId);

					//Set new state.
					_ConnectionState = state;
					_ConnectionStateReason = reason;
					_ConnectionStateMessage = message;

					//If the session just went down, make sure we clear a valid session ID.
					if (_ConnectionState == ConnectionState.Down && _SessionId != 0)
					{
						TraceTopics.Session.warning("ConnectionState changed to Down, and SessionId is not 0 (cleared). Clearing SessionId. InstanceId={}", _InstanceId);
						SetSessionId(0);
					}

					//Update connection members
					if (_ConnectionState == ConnectionState.Up)
					{
						//Populate the ICServer names list.
						String[] icServerNames = GetICServerNamesOrSessionManagerName(SessionManagerClusterCache.GetClusterForHostKey(_HostSettings));
						// Joins the sorted names with "_", so the result stays stable no matter
						// what order the servers are listed in. For example, servers B and A give
						// "A_B".
						_ICNamePairOrSessionManagerName = String.Join("_", icServerNames);

						//Populate the InteractiveUpdateProvider hints.
						_InteractiveUpdateProviderHints = !String.IsNullOrEmpty(_InteractiveUpdateProviderUri)
															  ? new[] { _InteractiveUpdateProviderUri }
															  : icServerNames;
					}

					//Raise event
					OnConnectionStateChanged(new ConnectionStateChangedEventArgs(_ConnectionState, _ConnectionStateReason, message));
				}
			}
		}

		#endregion

		#region Event Message Processing Methods

		private void ProcessConnectionEvent(ConnectionEvent evt, ConnectionStateReason reason, String message)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Events that aren't listed for the current state are logged and ignored, so the
				// state stays as it was. ConnectionLost while Down is dropped silently.
				switch (_ConnectionState)
				{
					case ConnectionState.Attempting:
						switch (evt)
						{
							case ConnectionEvent.Connected:
								ChangeConnectionState(ConnectionState.Up, reason, message);
								break;

							case ConnectionEvent.SessionEnded:
							case ConnectionEvent.ServerDown:
							case ConnectionEvent.LogOnFailed:
								ChangeConnectionState(ConnectionState.Down, reason, message);
								break;

							default:
								TraceTopics.Session.warning(
									"Invalid state transition requested:\n" +
									"ConnectionState={}\n" +
									"ConnectionStateReason={}\n" +
									"Specified ConnectionEvent={}\n" +
									"Specified ConnectionStateReason={}\n" +
									"Message: {}\n" +
									"InstanceId={}",
									_ConnectionState, _ConnectionStateReason,
									evt,
									reason,
									message,
									_InstanceId);
								break;
						}
						break;

					case ConnectionState.Down:
						switch (evt)
						{
							case ConnectionEvent.Connected:
								ChangeConnectionState(ConnectionState.Up, reason, message);
								break;

							case ConnectionEvent.Connecting:
							case ConnectionEvent.Reconnecting:
								ChangeConnectionState(ConnectionState.Attempting, reason, message);
								break;

							case ConnectionEvent.ConnectionLost:
								break;

							// The state is already Down, so the call changes nothing unless the
							// reason differs. A new reason still raises the event.
							case ConnectionEvent.SessionEnded:
							case ConnectionEvent.ServerDown:
							case ConnectionEvent.LogOnFailed:
								// Session attempted to transition from Down state back to Down state (e.g., receiving another
								// "session ended" event after actually receiving a "server down" event).
								// Don't change state, but raise the state changed event.
								ChangeConnectionState(ConnectionState.Down, reason, message);
								break;

							default:
								TraceTopics.Session.warning(
									"Invalid state transition requested:\n" +
									"ConnectionState={}\n" +
									"ConnectionStateReason={}\n" +
									"Specified ConnectionEvent={}\n" +
									"Specified ConnectionStateReason={}\n" +
									"Message: {}\n" +
									"InstanceId={}",
									_ConnectionState, _ConnectionStateReason,
									evt,
									reason,
									message,
									_InstanceId);
								break;
						}
						break;

					case ConnectionState.Up:
						switch (evt)
						{
							case ConnectionEvent.SessionEnded:
							case ConnectionEvent.ConnectionLost:
							case ConnectionEvent.ServerDown:
								ChangeConnectionState(ConnectionState.Down, reason, message);
								break;

							default:
								TraceTopics.Session.warning(
									"Invalid state transition requested:\n" +
									"ConnectionState={}\n" +
									"ConnectionStateReason={}\n" +
									"Specified ConnectionEvent={}\n" +
									"Specified ConnectionStateReason={}\n" +
									"Message: {}\n" +
									"InstanceId={}",
									_ConnectionState, _ConnectionStateReason,
									evt,
									reason,
									message,
									_InstanceId);
								break;
						}
						break;

					case ConnectionState.None:
						switch (evt)
						{
							case ConnectionEvent.Connecting:
								ChangeConnectionState(ConnectionState.Attempting, reason, message);
								break;
							default:
								TraceTopics.Session.warning(
									"Invalid state transition requested:\n" +
									"ConnectionState={}\n" +
									"ConnectionStateReason={}\n" +
									"Specified ConnectionEvent={}\n" +
									"Specified ConnectionStateReason={}\n" +
									"Message: {}\n" +
									"InstanceId={}",
									_ConnectionState, _ConnectionStateReason,
									evt,
									reason,
									message,
									_InstanceId);
								break;
						}
						break;

					default:
						TraceTopics.Session.warning(
							"Invalid state transition requested:\n" +
							"ConnectionState={}\n" +
							"ConnectionStateReason={}\n" +
							"Specified ConnectionEvent={}\n" +
							"Specified ConnectionStateReason={}\n" +
							"Message: {}\n" +
							"InstanceId={}",
							_ConnectionState, _ConnectionStateReason,
							evt,
							reason,
							message,
							_InstanceId);
						break;
				}
			}
		}

		#endregion

		#region Raise Events Methods

		private void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				TraceTopics.Session.note("ConnectionState={}, ConnectionStateReason={}, Message={}\nInstanceId={}", e.State, e.Reason, e.Message, _InstanceId);
				// Only a successful Up arms auto-reconnect again and resets the reconnect counters
				// and the list of too-busy endpoints. This keeps a failed reconnect from looping
				// forever without ever coming up.
				if (_ConnectionState == ConnectionState.Up)
				{
					//Used to tell if the InteractiveUpdateClient should automatically attempt to reconnect.
					//ConnectionStateReason is not checked because we could be reconnecting because of any reason
					//as long as AutoReconnectEnabled is true.
					_ConnectionUpSinceLastReconnect = true;

					//Reset out reconnect tracking variables
					_ReconnectAttemptStart = DateTime.MinValue;
					_LastReconnectAttemptStart = DateTime.MinValue;
					_LocationBasedReconnectCount = 0;

					_SessionManagerTooBusyEndPoints.Clear();
				}
				else if (_ConnectionState == ConnectionState.Down)
				{
					// This flag is set only while the handlers run, and it is cleared after the
					// external event.
					_DisconnectInProgress = true;
				}
				// Should we automatically reconnect?
				var autoReconnecting = ConnectionStateEligibleForAutoReconnect(_ConnectionState, _ConnectionStateReason)
				                 && _AutoReconnectEnabled
				                 && _ConnectionUpSinceLastReconnect
				                 && _Hibernating == false;
				_AutoReconnecting = autoReconnecting;

				// Raise secondary internal events.
				OnInternalConnectionStateChanged(e);

				// Raise external event.
				EventHelper.SafeRaise(ConnectionStateChanged, this, e, TraceTopics.Session, _InstanceId);

				_DisconnectInProgress = false;

				//If the ConnectionStateReason can be automatically reconnected from and AutoReconnectEnabled 
				//is true and the connection has been up since the last time we tried to reconnect 
				//(which starts out as the initial connection), then attempt to reconnect
				//the connection automatically.
				if (autoReconnecting)
				{
					TraceTopics.Session.note("AutoReconnectEnabled=true, Connection has been up, Attempting reconnect. InstanceId={}", _InstanceId);

					AutoReconnectEnabledChanged();
				}
			}
		}

		/// <summary>
		/// Private changed event for InteractiveUpdateClient.
		/// <remarks>
		/// Should be raised after the subscriptions have been cleared.
		/// </remarks>
		/// </summary>
		private void OnInternalConnectionStateChanged(ConnectionStateChangedEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalConnectionStateChanged, this, e, TraceTopics.Session, _InstanceId);
			}
		}

		/// <summary>
		/// Private changed event for StationAttributesController.
		/// <remarks>
		/// Should be raised when the StationSettings have been updated, as a result of
		/// a Connect operation or a Change operation.
		/// </remarks>
		/// </summary>
		private void OnInternalStationChanged(EventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalStationChanged, this, e, TraceTopics.Session, _InstanceId, _StationSettings);
			}
		}

		private void OnStationSettingsChanged(EventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(StationSettingsChanged, this, e, TraceTopics.Session, _InstanceId, _StationSettings);
			}
		}

		private void OnEffectiveStationChanged(EffectiveStationChangedEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalEffectiveStationChanged, this, e, TraceTopics.Session, _InstanceId, _StationSettings);

				// Raise event
				EventHelper.SafeRaise(EffectiveStationChanged, this, e, TraceTopics.Session, _InstanceId, _StationSettings);
			}
		}

		private void OnInternalRequestSent(MessageEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalRequestSent, this, e, TraceTopics.Session, _InstanceId);
			}
		}

		private void OnInternalResponseReceived(MessageEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalResponseReceived, this, e, TraceTopics.Session, _InstanceId);
			}
		}

		private void OnInternalNotificationReceived(MessageEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				// Raise event
				EventHelper.SafeRaise(InternalNotificationReceived, this, e, TraceTopics.Session, _InstanceId);
			}
		}

		#endregion

		#region SetThreadUICulture Method

		private void SetThreadUICulture()
		{
			// After the first failure, the culture is never set again for this session. This
			// avoids an exception and a log entry on every call.
			if(_AttemptToSetThreadCulture && _CultureInfo != null)
			{
				try
				{
					Thread.CurrentThread.CurrentUICulture = _CultureInfo;
				}
				catch(Exception e)
				{
					TraceTopics.Session.exception(e, "Failed to set thread cultures to '{}'. Not trying again for this Session connection. InstanceId={}", _CultureInfo.Name, _InstanceId);
					_AttemptToSetThreadCulture = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Only servers of the OnServer type are counted. When none are found, the result falls
		/// back to the session manager name, so the array always holds at least one entry. The
		/// cluster must not be null.
		/// </summary>
		private String[] GetICServerNamesOrSessionManagerName(SessionManagerCluster sessionManagerCluster)
		{
			List<String> servers = new List<String>();

			foreach(SessionManagerInstance instance in sessionManagerCluster.SessionManagerInstances)
			{
				if(instance.InstanceType == SessionManagerInstanceType.OnServer)
				{
					servers.Add(instance.ServerName);
				}
			}

			if(servers.Count == 0)  //No servers, return the session manager name.
			{
				return new[] { SessionManagerName };
			}
			if(servers.Count == 1)  //Single server, just return it.
			{
				return new[] {servers[0]};
			}

			//At this point, we have more than one IC server name.
			//Sort them and return the array: MT #:204380
			servers.Sort();
			return servers.ToArray();
		}

		#region AsyncSessionState

		/// <summary>
		/// Carries the arguments of one asynchronous operation. Each constructor fills only the
		/// fields that its operation uses, so the other fields keep their default values.
		/// </summary>
		private class AsyncSessionState : AsyncTaskState
		{
			public readonly AsyncCompletedEventHandler CompletedCallback;
			public readonly EventHandler<GetAuthenticationTokenCompletedEventArgs> GetAuthenticationTokenCallback;
			public readonly SessionSettings SessionSettings;
			public readonly HostSettings HostSettings;
			public readonly AuthSettings AuthSettings;
			public readonly StationSettings StationSettings;
			public readonly bool PersistLogin;
			public readonly ApplicationTrackingParameters ApplicationTrackingParameters;
			public readonly InteractiveUpdateClientStatusParameters InteractiveUpdateClientStatusParameters;
			public readonly String UserIdToForceLogout;
			public readonly StationConnectionMode StationConnectionMode;
			public readonly Int32 ApplicationGroupId;
			public String AuthenticationToken;
			public Guid AuthenticationTokenSeed;

			/// <summary>
			/// Used for GetSessionCredentials, DisconnectAsync, Invalidate, and ReRetrieveSettingsAsync
			/// </summary>
			public AsyncSessionState(Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for ConnectAsync
			/// </summary>
			public AsyncSessionState(SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, Int64 taskId, 
									 AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				SessionSettings = sessionSettings;
				HostSettings = hostSettings;
				AuthSettings = authSettings;
				StationSettings = stationSettings;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for Open
			/// </summary>
			public AsyncSessionState(StationSettings stationSettings, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				StationSettings = stationSettings;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for ConnectAsStationAsync
			/// </summary>
			public AsyncSessionState(StationConnectionMode stationConnectionMode, Int32 applicationGroupId, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				StationConnectionMode = stationConnectionMode;
				ApplicationGroupId = applicationGroupId;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for DisconnectAsync and Logout
			/// </summary>
			public AsyncSessionState(Boolean persistLogin, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				PersistLogin = persistLogin;
				CompletedCallback = completedCallback;
			}
			/// <summary>
			/// Used for retrieving an authentication token
			/// </summary>
			public AsyncSessionState(Int64 taskId, EventHandler<GetAuthenticationTokenCompletedEventArgs> completedCallback, Object userState)
				: base(taskId, userState)
			{
				GetAuthenticationTokenCallback = completedCallback;
			}

			/// <summary>
			/// Used for SetApplicationTrackingParameters
			/// </summary>
			public AsyncSessionState(ApplicationTrackingParameters parameters, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				ApplicationTrackingParameters = parameters;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for RequestClientStatusUpdate
			/// </summary>
			public AsyncSessionState(InteractiveUpdateClientStatusParameters parameters, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				InteractiveUpdateClientStatusParameters = parameters;
				CompletedCallback = completedCallback;
			}

			/// <summary>
			/// Used for ForceLogout
			/// </summary>
			public AsyncSessionState(String userIdToForceLogout, Int64 taskId, AsyncCompletedEventHandler completedCallback, Object userState)
				: base(taskId, userState)
			{
				UserIdToForceLogout = userIdToForceLogout;
				CompletedCallback = completedCallback;
			}
		}
		#endregion

		#region ConnectionExceptionComparer

		/// <summary>
		/// Orders connection exceptions so the most important error sorts first. A lower index from
		/// GetPriority means higher priority. Fatal high-priority codes come before non-fatal ones
		/// because they are added to the list first.
		/// </summary>
		private class ConnectionExceptionComparer
			: IComparer<IceLibException>
		{
			#region Private Methods

			private static readonly List<int> _HighPriorityCodes;
			private static readonly List<int> _LowPriorityCodes;

			/// <summary>
			/// The high list keeps the fatal codes ahead of the non-fatal codes. Changing the
			/// AddRange order changes which error wins when several are collected.
			/// </summary>
			static ConnectionExceptionComparer()
			{
				_HighPriorityCodes = new List<int>();
				_HighPriorityCodes.AddRange(_FatalHighPriorityErrorCodes);
				_HighPriorityCodes.AddRange(_NonFatalHighPriorityErrorCodes);

				_LowPriorityCodes = new List<int>();
				_LowPriorityCodes.AddRange(_LowPriorityErrorCodes);
			}

			private static int GetPriority(IceLibException iceEx)
			{
				int index = _HighPriorityCodes.IndexOf(iceEx.ErrorCode);
				// Codes found in neither list still rank after every high-priority code: IndexOf
				// gives -1, so the rank becomes low count + high count. With 3 high and 2 low
				// codes, high codes rank 0..2, low codes rank 4..5, and an unlisted code ranks 3,
				// ahead of the low-priority codes.
				if (-1 == index)
				{
					// Adds the count of the high priority codes to put it after the 
					// high priority error codes collection in priority.
					index = (_LowPriorityCodes.IndexOf(iceEx.ErrorCode) + _HighPriorityCodes.Count + 1);
				}
				return index;
			}

			#endregion

			#region IComparer<IceLibException> members

			public int Compare(IceLibException lhs, IceLibException rhs)
			{
				int lhsIndex = GetPriority(lhs);
				int rhsIndex = GetPriority(rhs);
				// Ascending order puts high-priority codes first. Two exceptions that share a
				// code, or are both unlisted, compare as equal.
				return lhsIndex.CompareTo(rhsIndex);
			}
			#endregion
		}
		#endregion

		#region SystemEventsMonitor class

		/// <summary>
		/// Shares a single process-wide PowerModeChanged subscription among all live sessions,
		/// which are held weakly. The handler is attached when the first session registers and
		/// detached when the last one leaves.
		/// </summary>
		private static class SystemEventsMonitor
		{
			private static readonly object _LockObject = new object();
			private static readonly ManagedWeakReferenceCache<Session> _Sessions = new ManagedWeakReferenceCache<Session>(TraceTopics.Session);
			private static Boolean _Watching = false;

			// This method must happen under the _LockObject lock.
			public static void RegisterSession(Session session)
			{
				lock (_LockObject)
				{
					// The handler is attached only on the transition from an empty list to a
					// non-empty one.
					if (_Sessions.Count == 0)
					{
						AddStaticEventHandler();
					}
					_Sessions.Add(session);
				}
			}

			// This method must happen under the _LockObject lock.
			public static void DeRegisterSession(Session session)
			{
				lock (_LockObject)
				{
					_Sessions.Remove(session);
					if (_Sessions.Count == 0)
					{
						RemoveStaticEventHandler();
					}
				}
			}

			// All access to this static is covered by the _LockObject lock.
			private static void SystemEventsPowerModeChanged(object sender, PowerModeChangedEventArgs e)
			{
			    lock (_LockObject)
				{
					// Returning true removes the entry. An entry whose session is null has been
					// collected, so it is pruned here. A session that throws is logged and kept.
					Predicate<Session> action = delegate(Session x)
						{
							if (x != null)
							{
								try
								{
									x.SystemEventsPowerModeChanged(e);
								}
								catch (Exception error)
								{
									TraceTopics.Session.exception(error);
								}
								return false;
							}
							return true;
						};

					// Pruning collected sessions can empty the list, so the subscription is
					// dropped here as well.
					_Sessions.RemoveAll(action);
					if (_Sessions.Count == 0)
					{
						RemoveStaticEventHandler();
					}
				}
			}

			private static void AddStaticEventHandler()
			{
				// If registration failed earlier, _Watching stays false, and the next first
				// registration tries again.
				if (!_Watching)
				{
					TraceTopics.Session.note("Registering for SystemEvents.PowerModeChanged event.");
					try
					{
						//Watching for power mode changed event here to avoid weak references.
						//Registering for the power change event needs to occur outside of 
						//work items.
						SystemEvents.PowerModeChanged += SystemEventsPowerModeChanged;
						_Watching = true;
					}
					catch (InvalidOperationException e)
					{
						//couldn't register, outside of an event message pump, just ignore it.
						TraceTopics.Session.note("Unable to register for SystemEvents.PowerModeChanged event, ignoring.\nException={} [{}]", e.Message, e.GetType().FullName);
					}
				}
			}

			private static void RemoveStaticEventHandler()
			{
				if (_Watching)
				{
					TraceTopics.Session.note("Deregistering for SystemEvents.PowerModeChanged event.");
					try
					{
						//unregister externally.
						_Watching = false;
						SystemEvents.PowerModeChanged -= SystemEventsPowerModeChanged;
					}
					catch (InvalidOperationException e)
					{
						//couldn't deregister, outside of an event message pump, just ignore it.
						TraceTopics.Session.note("Unable to deregister for SystemEvents.PowerModeChanged event, ignoring.\nException={} [{}]", e.Message, e.GetType().FullName);
					}
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// An object of this class is thrown when there is a connection problem during a command
	/// </summary>
	[Serializable]
	public class SessionDisconnectedException : IceLibException
	{
		#region Constructors

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException ()
			: base(Localization.LoadStringWithThreadCulture("NO_SESSION_ERROR"))
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException (CultureInfo cultureInfo)
			: base(Localization.LoadString(cultureInfo, "NO_SESSION_ERROR"))
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException (Exception innerException)
			: base(Localization.LoadStringWithThreadCulture("NO_SESSION_ERROR"), innerException)
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException (String message)
			: base(message)
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException (String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		public SessionDisconnectedException (CultureInfo cultureInfo, Exception innerException)
			: base(Localization.LoadString(cultureInfo, "NO_SESSION_ERROR"), innerException)
		{
		}

		#endregion

		#region Serialization Support

		/// <summary>
		/// Initializes a new instance of the SessionDisconnectedException class 
		/// with serialized data.
		/// </summary>
		/// <param name="info">The SerializationInfo that holds the serialized object data.</param>
		/// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
		protected SessionDisconnectedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The base constructor has already run by the time this check executes.
			Guard.ArgumentNotNull(info, "info");
		}
 
		/// <summary>
		/// Retrieves instance data for serialization purposes.
		/// </summary>
		/// <param name="info">A <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance.</param>
		/// <param name="context">A <see cref="T:System.Runtime.Serialization.StreamingContext" /> instance.</param>
		/// <exception cref="T:System.ArgumentNullException">
		///    <paramref name="info" /> is a null reference.</exception>
		/// <PermissionSet>
		///    <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="*AllFiles*" PathDiscovery="*AllFiles*" />
		///    <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter" />
		/// </PermissionSet>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Guard.ArgumentNotNull(info, "info");
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
