using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;
using Version = System.Version;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// This class represents the session the client has with its 
	/// Client Communications Station (ClientCS).  This class is used
	/// for single sign-on between Interaction Client and its ClientCS,
	/// and for control over the ClientCS.
	/// </summary>
	public partial class Session : IDisposable
	{
		/// <summary>
		/// Performs the task started by the <see cref="StopApplicationTrackingAsync(object)"/> method.
		/// </summary>
		/// <param name="asyncState">The async state for the task.</param>
		private void StopApplicationTrackingAsyncPerformTask(AsyncSessionState asyncState)
		{
			// Each trace scope is opened on the worker thread because the caller's trace context
			// does not carry over to it.
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("InstanceId={}", _InstanceId);
				try
				{
					StopApplicationTrackingImpl();
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					// The exception is rethrown so the tracker can pass it to the completion
					// callback through asyncState.
					throw;
				}
			}
		}

		/// <summary>
		///  Called when <see cref="StopApplicationTrackingAsync(object)"/> completes.
		/// </summary>
		/// <param name="asyncState">The async state for the task.</param>
		private void StopApplicationTrackingAsyncCompleted(AsyncSessionState asyncState)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// The arguments are built from the async state filled in by the tracker after the
				// perform step.
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState); 
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Session, _InstanceId);
			}
		}

		/// <summary>
		/// Converts an <see cref="InteractiveUpdateClientStatus"/> to an internal interative update <see cref="PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus"/>.
		/// </summary>
		/// <param name="clientStatus">The clients status to convert.</param>
		/// <returns>internal <see cref="PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus"/>.</returns>
		internal static PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus ToInternalInteractiveUpdateClientStatus(InteractiveUpdateClientStatus clientStatus)
		{
			// Values with no case here, including None itself, fall through to None. Only values
			// outside the listed ones produce the warning.
			var result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.None;
			switch (clientStatus)
			{
				case InteractiveUpdateClientStatus.LocalProviderNotConfigured:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.LocalProviderNotConfigured;
					break;
				case InteractiveUpdateClientStatus.LocalProviderUnreachable:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.LocalProviderUnreachable;
					break;
				case InteractiveUpdateClientStatus.UnknownError:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.UnknownError;
					break;
				case InteractiveUpdateClientStatus.ClientServiceNotInstalled:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.ClientServiceNotInstalled;
					break;
				case InteractiveUpdateClientStatus.ClientServiceDisabled:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.ClientServiceDisabled;
					break;
				case InteractiveUpdateClientStatus.ClientServiceStopped:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.ClientServiceStopped;
					break;
				case InteractiveUpdateClientStatus.ClientServiceNotResponding:
					result = PELMEDEX.IceLib.Internal.Messages.InternalInteractiveUpdateClientStatus.ClientServiceNotResponding;
					break;
				default:
					// An unmapped status is reported as None rather than throwing, so a newer enum
					// value still sends a request.
					TraceTopics.Session.warning("Unexpected InteractiveUpdateClientStatus {}, defaulting to None.", clientStatus);
					break;
			}
			return result;
		}

		private void ReportInteractiveUpdateClientStatusImpl(InteractiveUpdateClientStatusParameters parameters)
		{
			// MachineId is sent as its string form. All four version parts are read, so
			// ClientServiceVersion must not be null. Build and Revision are -1 when the Version
			// was created without them.
			var request = new ReportInteractiveUpdateClientStatusRequest
			{
				MachineId = parameters.MachineId.ToString(),
				MachineName = parameters.MachineName,
				ClientStatus = ToInternalInteractiveUpdateClientStatus(parameters.ClientStatus),
				ClientServiceMajorVersion = parameters.ClientServiceVersion.Major,
				ClientServiceMinorVersion = parameters.ClientServiceVersion.Minor,
				ClientServiceBuildNumber = parameters.ClientServiceVersion.Build,
				ClientServiceRevisionNumber = parameters.ClientServiceVersion.Revision,
				AdditionalInformation = parameters.AdditionalInformation
			};

			// The call blocks until the server replies. An error carried in the reply surfaces
			// here as an exception.
			SendMessageAndThrowIfError<ReportInteractiveUpdateClientStatusRequest, ReportInteractiveUpdateClientStatusResponse>(request);
		}

		/// <summary>
		/// Reports the <see cref="InteractiveUpdateClientStatus"/> to the session, which can then send the information to the server manager. The invoked thread will be blocked until the call is completed. Note: you may set <see cref="AttemptToSetThreadCulture"/> to control whether the current library attempts to set the culture for the invoked thread to that of the server.
		/// </summary>
		/// <param name="parameters">The <see cref="InteractiveUpdateClientStatusParameters"/>.</param>
		internal void ReportInteractiveUpdateClientStatus(InteractiveUpdateClientStatusParameters parameters)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked. parameters={}, InstanceId={}", parameters, _InstanceId);
				try
				{
					// The null check sits inside the try block so that the ArgumentNullException
					// is traced before it is rethrown.
					Guard.ArgumentNotNull(parameters, "parameters");
					ReportInteractiveUpdateClientStatusImpl(parameters);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Reports the <see cref="InteractiveUpdateClientStatus"/> to the session, asynchronously.
		/// </summary>
		/// <param name="parameters">The <see cref="InteractiveUpdateClientStatusParameters"/>.</param>
		/// <param name="completedCallback">The completion callback, which will be invoked in the background when the operation completes. Optional.</param>
		/// <param name="userState">The user suppled state data that is passed to the callback when the operation is completed. Optional.</param>
		/// <exception cref="ArgumentNullException">Thrown if <c>parameters</c> is null.</exception>
		internal void ReportInteractiveUpdateClientStatusAsync(InteractiveUpdateClientStatusParameters parameters, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the trace scope, so every trace for this call,
			// including the failure, carries the same id.
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked. parameters={}, InstanceId={}", parameters, _InstanceId);
				try
				{
					// Validation happens on the calling thread, so a null argument throws
					// synchronously and never reaches the completion callback.
					Guard.ArgumentNotNull(parameters, "parameters");
					var asyncState = new AsyncSessionState(parameters, taskId, completedCallback, userState);
					// Once queued, the work runs in
					// ReportInteractiveUpdateClientStatusAsyncPerformTask. Any failure there is
					// delivered through the completion callback rather than thrown to this caller.
					_AsyncTaskTracker.PerformTask(asyncState, ReportInteractiveUpdateClientStatusAsyncPerformTask, ReportInteractiveUpdateClientStatusAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ReportInteractiveUpdateClientStatusAsyncPerformTask(AsyncSessionState asyncState)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("InstanceId={}", _InstanceId);
				try
				{
					// Exceptions are rethrown after logging so that the task tracker can record
					// them in asyncState for the completion callback.
					ReportInteractiveUpdateClientStatusImpl(asyncState.InteractiveUpdateClientStatusParameters);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ReportInteractiveUpdateClientStatusAsyncCompleted(AsyncSessionState asyncState)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Exception, Cancelled and UserState come from the tracked state, so the callback
				// sees the outcome of the perform step.
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState); 
				// SafeRaise is passed a callback that may be null, since the callback is optional.
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Session, _InstanceId);
			}
		}

		private void ForceUserLogoutImpl(string userId)
		{
			// CheckSession runs before the message is built, so its failure takes precedence over
			// any send error.
			CheckSession();
			// The event id and the single string payload written next form the whole request body.
			// The server reply is checked for an error block.
			var message = CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ForceUserLogout);
			message.Payload.Writer.Write(userId);
			SendMessageAndThrowIfError(message);
		}

		/// <summary>
		/// Forces logout for the user specified. The invoked thread will be blocked until the call is completed. Note: you may set <see cref="AttemptToSetThreadCulture"/> to control whether the current library attempts to set the culture for the invoked thread to that of the server.
		/// </summary>
		/// <param name="userId">The userId to logout.</param>
		/// <exception cref="IceLibException">Thrown when unable to logout a user.</exception>
		public void ForceUserLogout(string userId)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Invoked for user ID={}, InstanceId={}", userId, _InstanceId);
				try
				{
					// The disposed check comes before the argument check, so a disposed session
					// reports ObjectDisposedException even when userId is null.
					if (_Disposed)
					{
						TraceTopics.Session.error("Force logout called on a disposed object. InstanceId={}", _InstanceId);
						throw new ObjectDisposedException(GetType().FullName);
					}

					Guard.ArgumentNotNull(userId, "userId");
					ForceUserLogoutImpl(userId);
				}
				catch (Exception e)
				{
					// Unlike the other methods, this failure is traced under the People topic.
					TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Forces a logout for a user asynchronously.
		/// </summary>
		/// <param name="userId">The userid to logout.</param>
		/// <param name="completedCallback">The completed callback function.</param>
		/// <param name="userState">The users state.</param>
		public void ForceUserLogoutAsync(string userId, AsyncCompletedEventHandler completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Session.status("Invoked for user ID={}, InstanceId={}", userId, _InstanceId);
				try
				{
					// As in the synchronous method, disposal and null arguments are reported on
					// the calling thread before any task is queued.
					if (_Disposed)
					{
						TraceTopics.Session.error("Force logout called on a disposed object. InstanceId={}", _InstanceId);
						throw new ObjectDisposedException(GetType().FullName);
					}

					Guard.ArgumentNotNull(userId, "userId");
					// The user id travels in the async state and is read back as
					// UserIdToForceLogout by the perform step.
					var asyncState = new AsyncSessionState(userId, taskId, completedCallback, userState);
					_AsyncTaskTracker.PerformTask(asyncState, ForceUserLogoutAsyncPerformTask, ForceUserLogoutAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ForceUserLogoutAsyncPerformTask(AsyncSessionState asyncState)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("InstanceId={}", _InstanceId);
				try
				{
					// The disposed state is checked again inside CreateMessage, since the session
					// can be disposed between queuing and running.
					ForceUserLogoutImpl(asyncState.UserIdToForceLogout);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ForceUserLogoutAsyncCompleted(AsyncSessionState asyncState)
		{
			using (TraceContext.SessionId.create(_SessionId))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState); 
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Session, _InstanceId);
			}
		}

		/// <summary>
		/// Get the <c>UserId</c> of the current connected user.
		/// </summary>
		public string UserId => _UserId;

		/// <summary>
		/// Get name of the session manager you are connected to. FQDNs are resolved to just the machine name.  To get the FQDN, see <see cref="SessionManagerNameFQDN"/>.
		/// </summary>
		public string SessionManagerName => _SessionManagerNameRDN;

		/// <summary>
		/// Get the full name that was used to connect to the session manager. For example, if you created a new session based upon the hostname <c>fakeserver.example.local</c> then this function would return <c>fakeserver.example.local</c> not <c>fakeserver</c>.
		/// </summary>
		public string SessionManagerNameFQDN => _SessionManagerNameFQDN;

		/// <summary>
		/// Get the version of the session manager you are connected to.
		/// </summary>
		public Version SessionManagerVersion => _SessionManagerVersion;

		/// <summary>
		/// Get the release version of the Interaction Center server.
		/// </summary>
		public Version InteractionCenterReleaseVersion => _InteractionCenterReleaseVersion;

		/// <summary>
		/// Get the version of the session manager.
		/// </summary>
		public Version SessionManagerReleaseVersion => _SessionManagerReleaseVersion;

		/// <summary>
		/// Get the name of the server working in real time that initiated this session.
		/// </summary>
		public string ICServer => _ICServer;

		internal string ICNamePairOrSessionManagerName => _ICNamePairOrSessionManagerName;

		internal IEnumerable<string> InteractiveUpdateProviderHints => _InteractiveUpdateProviderHints;

		/// <summary>
		/// Name of the customer application for this session.
		/// </summary>
		public string CustomerName => _CustomerName;

		/// <summary>
		/// User log on ID used in the connection. This could be the same as the user ID.
		/// </summary>
		public string UserLogOnId => _UserLogOnId;

		/// <summary>
		/// The agreement configuration for the user of this session.
		/// </summary>
		public string UserAgreement => _UserAgreement;

		/// <summary>
		/// The display name for the user of this session.
		/// </summary>
		public string DisplayName => _DisplayName;

		/// <summary>
		/// Gets the client settings of this session.
		/// </summary>
		/// <returns>The client settings of this session.</returns>
		public SessionSettings GetSessionSettings()
		{
			// A clone is returned so that callers cannot change the session's own settings. The
			// same holds for the other Get*Settings methods and GetStationInfo.
			return _SessionSettings.Clone();
		}

		/// <summary>
		/// Gets host settings of this session.
		/// </summary>
		/// <returns>The host settings of this session.</returns>
		public HostSettings GetHostSettings()
		{
			return _HostSettings.Clone();
		}

		/// <summary>
		/// Gets the authorization settings of this session.
		/// </summary>
		/// <returns>The authorization settings of this session.</returns>
		public AuthSettings GetAuthSettings()
		{
			return _AuthSettings.Clone();
		}

		/// <summary>
		/// Gets the client communication settings of this session.
		/// </summary>
		/// <returns>The client communications settings of this session.</returns>
		public StationSettings GetStationSettings()
		{
			return _StationSettings.Clone();
		}

		/// <summary>
		/// Gets the station information for this session.
		/// </summary>
		/// <returns>The station information for this session.</returns>
		public StationInfo GetStationInfo()
		{
			return _StationInfo.Clone();
		}

		/// <summary>
		/// Gets the CultureInfo of the workstation this is running on. This may be null, if so use Thread.CurrentThread.CurrentUICulture to get the localized strings.
		/// </summary>
		public CultureInfo CultureInfo => _CultureInfo;

		/// <summary>
		/// Attempt to set the thread culture (current culture and current UI culture properties).
		/// Set this property prior to any connection request to attempt to set the thread culture
		/// This ensures the culture will be set prior to connection established callback.
		/// </summary>
		public bool AttemptToSetThreadCulture
		{
			// This value is read when the thread culture is applied, so it must be set before
			// connecting to take effect for the connection callback.
			get { return _AttemptToSetThreadCulture; }
			set { _AttemptToSetThreadCulture = value; }

		}

		/// <summary>
		/// The difference between Interaction Server time and local time.  When a conversion is done between a Interaction Server time and a local time, this value is used to compensate.
		/// </summary>
		public TimeSpan ClockSkew => _ClockSkew;

		/// <summary>
		/// Additional UTC offset to compensate for time syncing issues between the Interaction Server(s) and client.
		/// This is only used in the functions: LocalTimeToUtcString and UtcStringToLocalTime.
		/// </summary>
		public TimeSpan AdditionalUtcOffset
		{
			get { return _AdditionalUtcOffset; }
			set { _AdditionalUtcOffset = value; }
		}

		internal SessionManagerCertificate CertificateCache => _CertificateCache;

		internal Message CreateMessage(long eventId)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					TraceTopics.Session.note("eventId={}, InstanceId={}", eventId, _InstanceId);
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }

					// Every message built here carries the current session id, so a message
					// created before the session id is set carries that earlier value. The message
					// also shares the session's Instructions.
					var message = new Message(ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId, eventId, Instructions);
					return message;
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal void SendMessageNoResponse(Message message)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					// message.EventID is read for the trace before the null guard. A null message
					// therefore fails with NullReferenceException rather than
					// ArgumentNullException.
					TraceTopics.Session.note("eventId={}, InstanceId={}", message.EventID, _InstanceId);
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }
					Guard.ArgumentNotNull(message, "message");

					// The bridge client can be absent even when the session is not disposed. That
					// case gets its own localized IceLibException rather than a
					// NullReferenceException.
					if (_BridgeClient == null) { throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR")); }
					_BridgeClient.SendNoResponse(message);
				}
				catch (System.IO.IOException e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw new IceLibException(Localization.LoadString(_CultureInfo, "SERVER_COMMUNICATION_ERROR"), e);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal Message SendMessageAndThrowIfError(Message message)
		{
			Message response = SendMessage(message);
			// Callers get the response back only after its payload has been checked for an error
			// block. The reader has therefore already moved past that block when the response is
			// returned.
			StreamErrorInformation.ReadAndThrowIfError(_CultureInfo, response.Payload.Reader);
			return response;
		}

		/// <summary>
		/// Send a request and get the response.
		/// </summary>
		/// <param name="message">The <see cref="Message"/> to send to Session Manager.</param>
		/// <returns>The response from Session Manager.</returns>
		internal Message SendMessage(Message message)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					TraceTopics.Session.note("eventId={}, InstanceId={}", message.EventID, _InstanceId);
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }
					Guard.ArgumentNotNull(message, "message");

					if (_BridgeClient == null) { throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR")); }
					Message responseMessage = _BridgeClient.Send(message);
					// Responses are given the session's Instructions so that callers read their
					// payloads the same way the requests were written.
					responseMessage.Instructions = Instructions;
					return responseMessage;
				}
				catch (System.IO.IOException e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw new IceLibException(Localization.LoadString(_CultureInfo, "SERVER_COMMUNICATION_ERROR"), e);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Sends a request and get the response.
		/// </summary>
		/// <typeparam name="TRequest">The <see cref="PELMEDEX.IceLib.Internal.Messages.Request"/> type.</typeparam>
		/// <typeparam name="TResponse">The <see cref="PELMEDEX.IceLib.Internal.Messages.Response"/> type.</typeparam>
		/// <param name="request">The <see cref="PELMEDEX.IceLib.Internal.Messages.Request"/> to send to Session Manager.</param>
		/// <returns>The response returned by Session Manager.</returns>
		internal TResponse SendMessageAndThrowIfError<TRequest, TResponse>(TRequest request)
			where TRequest : PELMEDEX.IceLib.Internal.Messages.Request
			where TResponse : PELMEDEX.IceLib.Internal.Messages.Response, new()
		{
			TResponse response = SendMessage<TRequest, TResponse>(request);
			StreamErrorInformation.ReadAndThrowIfError(_CultureInfo, response);
			return response;
		}

		/// <summary>
		/// Sends a request and get the response.
		/// </summary>
		/// <typeparam name="TRequest">The <see cref="PELMEDEX.IceLib.Internal.Messages.Request"/> type.</typeparam>
		/// <typeparam name="TResponse">The <see cref="PELMEDEX.IceLib.Internal.Messages.Response"/> type.</typeparam>
		/// <param name="request">The <see cref="PELMEDEX.IceLib.Internal.Messages.Request"/> to send to Session Manager.</param>
		/// <returns>The response returned by Session Manager.</returns>
		internal TResponse SendMessage<TRequest, TResponse>(TRequest request)
			where TRequest : PELMEDEX.IceLib.Internal.Messages.Request
			where TResponse : PELMEDEX.IceLib.Internal.Messages.Response, new()
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					// request.ThinBridgeMessageId is traced before the null guard runs, so a null
					// request throws NullReferenceException here.
					TraceTopics.Session.note("ThinBridgeMessageId={}, InstanceId={}", request.ThinBridgeMessageId, _InstanceId);
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }
					Guard.ArgumentNotNull(request, "request");

					if (_BridgeClient == null) { throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR")); }
					TResponse response = _BridgeClient.SendRequest<TRequest, TResponse>(request);
					return response;
				}
				catch (System.IO.IOException e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw new IceLibException(Localization.LoadString(_CultureInfo, "SERVER_COMMUNICATION_ERROR"), e);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Send a request to Session Manager, asynchronously. The AsyncCallback function will be invoked when the call is completed ("fire and forget" style).
		/// </summary>
		/// <param name="message">The <see cref="Message"/> to send to Session Manager.</param>
		/// <param name="callback">user suppled callback.</param>
		/// <param name="state">user supplied state.</param>
		/// <returns>IAsyncResult indicating operation status.</returns>
		internal IAsyncResult BeginSendMessage(Message message, AsyncCallback callback, object state)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					// message is dereferenced for tracing before Guard.ArgumentNotNull runs.
					TraceTopics.Session.note("eventId={}, InstanceId={}", message.EventID, _InstanceId);
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }
					Guard.ArgumentNotNull(message, "message");

					if (_BridgeClient == null) { throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR")); }
					// The callback is handed straight to the bridge client. The matching
					// EndSendMessage must be called with the returned IAsyncResult to obtain the
					// response.
					IAsyncResult asyncResult = _BridgeClient.BeginSend(message, callback, state);
					return asyncResult;
				}
				catch (System.IO.IOException e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw new IceLibException(Localization.LoadString(_CultureInfo, "SERVER_COMMUNICATION_ERROR"), e);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Called to complete an asynchronous request from BeginSendMessage.
		/// </summary>
		/// <param name="asyncResult">IAsyncResult returned from BeginSendMessage function.</param>
		/// <returns>The response <see cref="Message"/> from Session Manager.</returns>
		internal Message EndSendMessage(IAsyncResult asyncResult)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				try
				{
					if (_Disposed) { throw new ObjectDisposedException(GetType().FullName); }
					Guard.ArgumentNotNull(asyncResult, "asyncResult");

					if (_BridgeClient == null) { throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR")); }
					TraceTopics.Session.note("End called. InstanceId={}", _InstanceId);
					// This call wraps IOException the same way the synchronous sends do. The
					// response is given the session Instructions before it is returned.
					Message response = _BridgeClient.EndSend(asyncResult);
					response.Instructions = Instructions;
					return response;
				}
				catch (System.IO.IOException e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw new IceLibException(Localization.LoadString(_CultureInfo, "SERVER_COMMUNICATION_ERROR"), e);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		internal void RegisterMessageHandler(long eventId, EventHandler<MessageReceivedEventArgs> eventHandler)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				TraceTopics.Session.note("eventId={}, InstanceId={}", eventId, _InstanceId);
				Guard.ArgumentNotNull(eventHandler, "eventHandler");

				// _MessageHandlers is locked for both registering and deregistering, so the
				// per-event lists must not be changed anywhere else without this lock.
				lock (_MessageHandlers)
				{
					// A list is created on the first registration for an event id. Registering the
					// same handler twice adds it twice.
					if (!_MessageHandlers.ContainsKey(eventId)) { _MessageHandlers[eventId] = new List<EventHandler<MessageReceivedEventArgs>>(5); }
					_MessageHandlers[eventId].Add(eventHandler);
				}
			}
		}

		internal void DeregisterMessageHandler(long eventId, EventHandler<MessageReceivedEventArgs> eventHandler)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				TraceTopics.Session.note("eventId={}, InstanceId={}", eventId, _InstanceId);
				Guard.ArgumentNotNull(eventHandler, "eventHandler");

				lock (_MessageHandlers)
				{
					List<EventHandler<MessageReceivedEventArgs>> eventHandlers = null;
					if (_MessageHandlers.ContainsKey(eventId)) { eventHandlers = _MessageHandlers[eventId]; }

					// remove first instance of this event handler
					if (eventHandlers != null)
					{
						// List.Remove drops only the first matching entry. A handler registered
						// twice must be deregistered twice, and removing an unknown handler does
						// nothing.
						eventHandlers.Remove(eventHandler);

						// Once the last handler is gone, the event id key is removed entirely. The
						// next registration then starts a fresh list.
						if (eventHandlers.Count == 0)
						{
							// no more handlers left so no need to keep the list
							_MessageHandlers[eventId] = null;
							_MessageHandlers.Remove(eventId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts a local time to a UTC string formatted `yyyyMMddHHmmssk` that can be understood by Interaction Clients.
		/// This method takes <see cref="ClockSkew"/> and <see cref="AdditionalUtcOffset"/> into account before performing the conversion.
		/// </summary>
		/// <param name="localTime">Local time represented as a <see cref="DateTime"/>.</param>
		/// <returns>Date in string format (yyyyMMddHHmmssk) to a UTC string.</returns>
		public string LocalTimeToUtcString(DateTime localTime)
		{
			// Both corrections are added to the local value before the UTC conversion.
			// UtcStringToLocalTime subtracts them, so a round trip returns the original time. With
			// a skew of 2 minutes, local 10:00 is written as 10:02 local, expressed in UTC.
			// ToUniversalTime treats an Unspecified Kind as local time, and a value that is
			// already Utc is left unshifted.
			var corrected = localTime + ClockSkew + AdditionalUtcOffset;
			// The output uses only _UtcDateTimeFormatDefault, while parsing accepts every entry in
			// _UtcDateTimeFormats.
			return corrected.ToUniversalTime().ToString(_UtcDateTimeFormatDefault);
		}

		/// <summary>
		/// Converts UTC `yyyyMMddHHmmssk`/`yyyyMMddHHmmssfffffffk` formatted string to a <see cref="DateTime"/> that can be understood by Interaction Clients.
		/// This method takes <see cref="ClockSkew"/> and <see cref="AdditionalUtcOffset"/> into account before performing the conversion.
		/// </summary>
		/// <param name="utcDateTime">UTC `yyyyMMddHHmmssk`/`yyyyMMddHHmmssfffffffk` formatted string to convert.</param>
		/// <returns>The <see cref="DateTime"/>.</returns>
		public DateTime UtcStringToLocalTime(string utcDateTime)
		{
			// The parsed value is converted to local time first and only then corrected, so
			// ClockSkew and AdditionalUtcOffset are subtracted in local terms. This mirrors
			// LocalTimeToUtcString, which adds both before converting. With a skew of 2 minutes
			// and no extra offset, a server string for 12:00:00Z in a UTC+1 zone gives 12:58:00
			// local. ParseExact throws FormatException when the string matches none of
			// _UtcDateTimeFormats, and ArgumentNullException on null.
			var result = DateTime.ParseExact(utcDateTime, _UtcDateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None).ToLocalTime() - ClockSkew - AdditionalUtcOffset;
			// The calendar comes from the session culture when one was set, otherwise from the
			// calling thread's UI culture. So the same input can give different results on
			// different threads when _CultureInfo is null.
			var cal = _CultureInfo != null ? _CultureInfo.Calendar : Thread.CurrentThread.CurrentUICulture.Calendar;
			// The year shift applies only to a Thai Buddhist calendar, and only when the result's
			// year in that calendar is earlier than the current year in that calendar.
			if (cal is ThaiBuddhistCalendar && cal.GetYear(result) < cal.GetYear(DateTime.Now))
			{
				// This moves the result forward by 543 years. For example, a parsed Gregorian year
				// of 2024 becomes 2567. Any result whose calendar year is not below the current
				// year is left unchanged.
				result = result.AddYears(543);
			}
			return result;
		}
	}
}
