using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.IceLib.Connection
{
    public partial class Session
    {
        #region Private method: static bool ConnectionStateEligibleForAutoReconnect(ConnectionState state, ConnectionStateReason reason)

        /// <summary>
        /// Returns true only for a Down connection whose reason is not one of the listed deliberate
        /// or administrative ends. Up, Attempting and None never qualify. Any other state, and any
        /// Down reason not listed, falls through to true.
        /// </summary>
        private static bool ConnectionStateEligibleForAutoReconnect(ConnectionState state, ConnectionStateReason reason)
        {
            switch (state)
            {
                case ConnectionState.Up:
                case ConnectionState.Attempting:
                case ConnectionState.None:
                    return false;

                // These reasons come from a logoff, deletion, deactivation or a competing logon,
                // so reconnecting would either fail or undo an intended end.
                case ConnectionState.Down:
                    switch (reason)
                    {
                        case ConnectionStateReason.LogOnFailed:
                        case ConnectionStateReason.AdminLogOff:
                        case ConnectionStateReason.UserDeleted:
                        case ConnectionStateReason.StationDeleted:
                        case ConnectionStateReason.StationDeactivated:
                        case ConnectionStateReason.AnotherLogOn:
                        case ConnectionStateReason.UserLogOff:
                            return false;
                    }
                    break;
            }

            return true;
        }

        #endregion

        #region Private method: void CleanupBridgeClient()

        /// <summary>
        /// Order matters here. Pending requests are failed first so blocked callers get an
        /// exception instead of waiting. Handlers are detached before Dispose so no late
        /// Disconnected or MessageReceived reaches this session. Calling this a second time does
        /// nothing because the field is nulled.
        /// </summary>
        void CleanupBridgeClient()
        {
            if (_BridgeClient != null)
            {
                // first cleanup any pending requests so that any pending calls to throw an async throw an exception
                _BridgeClient.CleanupPendingRequests();

                // unregister our events
                _BridgeClient.MessageReceived -= BridgeClientMessageReceived;
                _BridgeClient.RequestSent -= BridgeClientRequestSent;
                _BridgeClient.ResponseReceived -= BridgeClientResponseReceived;
                _BridgeClient.Disconnected -= BridgeClientDisconnected;
                _BridgeClient.Dispose();
                _BridgeClient = null;
            }
        }

        #endregion

        #region Private Method: void AutoReconnectEnabledChanged()

        /// <summary>
        /// The timer starts only when three things hold: auto-reconnect is on, the state is
        /// eligible, and the connection came up at least once since the last reconnect cycle.
        /// Otherwise a running timer is stopped.
        /// </summary>
        private void AutoReconnectEnabledChanged()
        {
            using (new TraceContext.SessionId(_SessionId))
            {
                TraceTopics.Session.status("Invoked. AutoReconnectEnabled: {}, ConnectionState: {}, ConnectionStateReason: {}, ConnectionUpSinceLastReconnect: {}",
                    AutoReconnectEnabled, ConnectionState, ConnectionStateReason, _ConnectionUpSinceLastReconnect);

                if (_AutoReconnectEnabled && ConnectionStateEligibleForAutoReconnect(_ConnectionState, _ConnectionStateReason) && _ConnectionUpSinceLastReconnect)
                {
                    // enable reconnect timer
                    _ReconnectTimer.Interval = _ReconnectAttemptInterval;

                    // record the time of the first reconnect
                    _FirstReconnectAttemptTime = DateTime.Now;
                    // The interval, the start time and the attempt count are all reset together,
                    // so a new reconnect cycle always begins at the initial interval.
                    _LastUpdateReconnectInterval = DateTime.Now;
                    _ConsecutiveReconnects = 0;
                    TraceTopics.Session.note("ReconnectTimer.Interval reset to ReconnectAttemptInterval ({}), Consecutive reconnect attempt count reset to 0, First reconnect attempt time set to Now ({}). InstanceId={}",
                        _ReconnectAttemptInterval, _FirstReconnectAttemptTime, _InstanceId);

                    // enable auto-reconnect
                    SetReconnectTimerState(true);
                }
                else if (_ReconnectTimer.Enabled)
                {
                    // disable auto-reconnect
                    SetReconnectTimerState(false);
                }
            }
        }

        #endregion

        #region Public method: void SetAutoReconnectInterval(int interval)

        /// <summary>
        /// Sets the interval in seconds to attempt reconnect during the specified number of automatic reconnect attempts of TELBERO after a disconnect.  SetAutoReconnectInterval(10) would cause the engine to try reconnecting every 10 seconds.	
        /// </summary>
        /// <param name="interval">Length of time between reconnect attempts in seconds</param>
        public void SetAutoReconnectInterval(int interval)
        {
            // A second argument of -1 means there is no later interval; the initial interval
            // applies to every attempt.
            SetAutoReconnectInterval(interval, -1);
        }

        /// <summary>
        /// Sets the interval in seconds to attempt reconnect during the specified number of automatic reconnect attempts of the API
        /// after a disconnect.  After the specified subsequent number of attempts, the interval will switch to the value specified
        /// in the subsequentInterval argument.   SetAutoReconnectInterval(10, 180) would cause the API to try reconnecting every 10 seconds
        /// the first 180 times after a disconnect. On automatic reconnect attempt #181, the interval would change to subsequentInterval.
        /// subsequentInterval defaults to -1 which is interpreted as infinity.
        /// </summary>
        /// <param name="initialInterval">Length of time between reconnect attempts in seconds</param>
        /// <param name="subsequentIntervals">Length of time between subsequent reconnect attempts in seconds</param>
        public void SetAutoReconnectInterval(int initialInterval, int subsequentIntervals)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("initialInterval={}, subsequentIntervals={}, InstanceId={}", initialInterval, subsequentIntervals, _InstanceId);
                try
                {
                    // Zero and negative values are rejected because they would give a timer
                    // interval of 0 or less.
                    if (initialInterval <= 0)
                    {
                        throw new ArgumentOutOfRangeException("initialInterval",
                            Localization.LoadString(_CultureInfo, "INTERVAL_OUT_OF_RANGE_ERROR"));
                    }

                    // Seconds are stored as milliseconds. For example, 10 becomes 10 *
                    // _MillisecondsPerSecond, which is 10000 when that constant is 1000. Large
                    // inputs overflow int silently unless the build checks arithmetic.
                    _ReconnectAttemptInterval = initialInterval * _MillisecondsPerSecond;

                    // Any subsequent value of 0 or less is normalised to -1, meaning the initial
                    // interval never changes. For example, (10, 180) stores 180000 when the
                    // constant is 1000.
                    if (subsequentIntervals <= 0)
                    {
                        _SubsequentReconnectAttemptInterval = -1;
                    }
                    else
                    {
                        _SubsequentReconnectAttemptInterval = subsequentIntervals * _MillisecondsPerSecond;
                    }

                    TraceTopics.Session.note("Reconnect interval set to {}, Subsequent reconnect interval set to {}. InstanceId={}",
                        _ReconnectAttemptInterval, _SubsequentReconnectAttemptInterval, _InstanceId);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion


        #region Item - Authentication Tokens

        #region Private method: string GetAuthenticationTokenImpl(Guid authTokenSeed)

        /// <summary>
        /// The seed is sent to the server as its string form and returned to the caller alongside
        /// the token, so the external application can match the two. A fresh Guid is drawn on every
        /// call.
        /// </summary>
        private string GetAuthenticationTokenImpl(Guid authTokenSeed)
        {
            CheckSession();

            // Server errors in the reply surface as exceptions from SendMessageAndThrowIfError,
            // before any string is read.
            Message message = CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetAuthenticationToken);

            message.Payload.Writer.Write(
                authTokenSeed.ToString());

            Message responseMessage = SendMessageAndThrowIfError(message);

            return responseMessage.Payload.Reader.ReadString();
        }

        #endregion

        #region Public method: GetAuthenticationTokenResult GetAuthenticationToken()

        /// <summary>
        /// Retrieves an authentication token from IC Server that can be used perform an single pass (SSO-SAML1.1) login to an external app.
        /// </summary>
        /// <returns>Token to be passed to an external app that will authenticate the station/user through IC Server.</returns>
        /// <exception cref="IceLibException">IceLibException</exception> 
        public GetAuthenticationTokenResult GetAuthenticationToken()
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // The disposed check happens before a seed is generated, so a disposed session
                    // never contacts the server.
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    Guid authTokenSeed = Guid.NewGuid();
                    string authenticationToken = GetAuthenticationTokenImpl(authTokenSeed);

                    return new GetAuthenticationTokenResult(authenticationToken, authTokenSeed);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Internal method: string GetAuthenticationToken(out Guid authTokenSeed)

        /// <summary>
        /// Same as the public overload, but returns the raw token and hands back the seed through
        /// the out parameter instead of a result object.
        /// </summary>
        internal string GetAuthenticationToken(out Guid authTokenSeed)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    authTokenSeed = Guid.NewGuid();
                    return GetAuthenticationTokenImpl(authTokenSeed);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Public method: void GetAuthenticationTokenAsync(EventHandler<GetAuthenticationTokenCompletedEventArgs> completedCallback, object userState)

        /// <summary>
        /// Retrieves an authentication token from IC Server that can be used perform an single pass (SSO-SAML1.1) login to an external app.
        /// </summary>
        public void GetAuthenticationTokenAsync(EventHandler<GetAuthenticationTokenCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes, so the synchronous checks below are
            // logged under the same id as the background work.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(taskId))
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    // Store data from this method that's needed for the remainder of the operation.
                    var asyncState = new AsyncSessionState(taskId, completedCallback, userState);

                    // Perform the async task and give it the other two functions for when executing the task is complete
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        GetAuthenticationTokenAsyncPerformTask,
                        GetAuthenticationTokenAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void GetAuthenticationTokenAsyncPerformTask(AsyncSessionState asyncState)

        /// <summary>
        /// This runs on the tracker's worker. The token and seed are stored on the state object for
        /// the completion step. A rethrown exception is presumably recorded into
        /// asyncState.Exception by the tracker.
        /// </summary>
        private void GetAuthenticationTokenAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);

                try
                {
                    asyncState.AuthenticationTokenSeed = Guid.NewGuid();
                    asyncState.AuthenticationToken = GetAuthenticationTokenImpl(asyncState.AuthenticationTokenSeed);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void GetAuthenticationTokenAsyncCompleted(AsyncSessionState asyncState)

        private void GetAuthenticationTokenAsyncCompleted(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            {
                // A failed or cancelled task still raises the callback. In that case the token may
                // be null, and the exception and cancelled flags tell the caller why.
                var eventArgs = new GetAuthenticationTokenCompletedEventArgs(
                    asyncState.AuthenticationToken,
                    asyncState.AuthenticationTokenSeed,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // Raise the event for the asynchronous task.
                EventHelper.SafeRaise(
                    asyncState.GetAuthenticationTokenCallback,
                    this,
                    eventArgs,
                    TraceTopics.Session,
                    _InstanceId);
            }
        }

        #endregion

        #endregion

        #region Item - Disconnect

        #region Private method: void DisconnectImpl(bool persistStationLogin)

        /// <summary>
        /// Every failure that is not already an IceLibException is wrapped in one, so callers of
        /// all Disconnect overloads see one exception type.
        /// </summary>
        private void DisconnectImpl(bool persistStationLogin)
        {
            try
            {
                // false marks this as a user call rather than disposal.
                Disconnect(false, persistStationLogin);
            }
            catch (IceLibException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IceLibException(e.Message, e);
            }
        }

        #endregion

        #region Private method: bool ShouldLegacyDisconnectPersistStationLogin()

        /// <summary>
        /// The parameterless Disconnect forms keep the station login only when the station's mode
        /// is IndependentOfSession.
        /// </summary>
        private bool ShouldLegacyDisconnectPersistStationLogin()
        {
            return _StationSettings.StationConnectionMode == StationConnectionMode.IndependentOfSession;
        }

        #endregion

        #region Public method: void Disconnect()

        /// <summary>
        /// Closes the connection to Interaction Center.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if the <see cref="Session"/> has already been disposed.</exception>
        public void Disconnect()
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. ConnectionState={}, InstanceId={}", _ConnectionState, _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        TraceTopics.Session.error("Disconnect called on a disposed object. InstanceId={}", _InstanceId);
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    DisconnectImpl(ShouldLegacyDisconnectPersistStationLogin());
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Public method: void DisconnectAsync(AsyncCompletedEventHandler completedCallback, object userState)

        /// <summary>
        /// Asynchronously closes the connection to Interaction Center by calling Disconnect. 
        /// </summary>
        /// <param name="completedCallback">The method to execute when the disconnect operation has completed.</param>
        /// <param name="userState">A user-specified object that is passed to the disconnect completion method when the operation completes.</param>
        public void DisconnectAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(taskId))
            {
                TraceTopics.Session.status("Invoked. ConnectionState={}, InstanceId={}", _ConnectionState, _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        TraceTopics.Session.error("Disconnect called on a disposed object. InstanceId={}", _InstanceId);
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    // Store data from this method that's needed for the remainder of the operation.
                    var asyncState = new AsyncSessionState(ShouldLegacyDisconnectPersistStationLogin(), taskId, completedCallback, userState);

                    // Perform the async task and give it the other two functions for when executing the task is complete
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        DisconnectAsyncPerformTask,
                        DisconnectAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Public method: void Disconnect(bool persistStationLogin)

        /// <summary>
        /// Closes the connection to Interaction Center.
        /// </summary>
        /// <param name="persistStationLogin">Setting this flag to true means that if the station is still logged into when the WorkstationService hears of a crash through the service manager, it should logon the last user that was logged onto that station even if the persistence timer has expired.</param>
        /// <exception cref="ObjectDisposedException">Thrown if the <see cref="Session"/> has already been disposed.</exception>
        public void Disconnect(bool persistStationLogin)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. ConnectionState={}", _ConnectionState);

                try
                {
                    if (_Disposed)
                    {
                        TraceTopics.Session.error("Disconnect called on a disposed object");
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    DisconnectImpl(persistStationLogin);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        #endregion

        #region Public method: void DisconnectAsync(bool persistStationLogin, AsyncCompletedEventHandler completedCallback, object userState)

        /// <summary>
        /// Asynchronously closes the connection to Interaction Center by calling Disconnect. 
        /// </summary>
        /// <param name="persistStationLogin">Setting this flag to true means that if the station is still logged into when the WorkstationService hears of a crash through the service manager, it should logon the last user that was logged onto that station even if the persistence timer has expired.</param>
        /// <param name="completedCallback">The method to execute when the disconnect operation has completed.</param>
        /// <param name="userState">A user-specified object that is passed to the disconnect completion method when the operation completes.</param>
        public void DisconnectAsync(bool persistStationLogin, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(taskId))
            {
                TraceTopics.Session.status("Invoked. ConnectionState={}", _ConnectionState);

                try
                {
                    if (_Disposed)
                    {
                        TraceTopics.Session.error("Disconnect called on a disposed object");
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    // Store data from this method that's needed for the remainder of the operation.
                    var asyncState = new AsyncSessionState(persistStationLogin, taskId, completedCallback, userState);

                    // Perform the async task and give it the other two functions for when executing the task is complete
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        DisconnectAsyncPerformTask,
                        DisconnectAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void DisconnectAsyncPerformTask(AsyncSessionState asyncState)

        private void DisconnectAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);

                try
                {
                    DisconnectImpl(asyncState.PersistLogin);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void DisconnectAsyncCompleted(AsyncSessionState asyncState)

        private void DisconnectAsyncCompleted(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Raise the event for the asynchronous task.
                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Session,
                    _InstanceId);
            }
        }

        #endregion

        #region Private method: void Disconnect(bool duringDispose, bool persistWorkstationLogin)

        /// <summary>
        /// The duringDispose flag only appears in the trace; the steps below are the same whether
        /// or not disposal is in progress.
        /// </summary>
        private void Disconnect(bool duringDispose, bool persistWorkstationLogin)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("ConnectionState={}, DuringDispose={}, InstanceId={}", _ConnectionState, duringDispose, _InstanceId);

                // The keep-alive timer is stopped first so it cannot fire against a connection
                // that is being closed.
                StopKeepAliveTimer();

                // Nothing is sent, torn down or raised when the session id is 0 or the state is
                // already Down, so a repeated Disconnect is a no-op apart from stopping the
                // keep-alive timer.
                if (_SessionId != 0 && _ConnectionState != ConnectionState.Down)
                {
                    // The logoff message is sent only while Up; in any other non-Down state the
                    // local teardown below still runs without telling the server.
                    if (_ConnectionState == ConnectionState.Up)
                    {
                        var message = CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DestroySession);
                        // The persistence flag is written only when the server supports the new
                        // persistence model, so the payload matches what that server expects to
                        // read.
                        if (_SMSupportsNewPersistenceModel)
                        {
                            message.Payload.Writer.Write(persistWorkstationLogin);
                        }

                        try
                        {
                            _BridgeClient.Send(message);
                        }
                        catch (Exception e)
                        {
                            // If the logoff send fails, the session is still reported as ended
                            // before the exception is rethrown. The id, effective station and
                            // bridge client are left as they were in that case.
                            TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                            ProcessConnectionEvent(ConnectionEvent.SessionEnded, ConnectionStateReason.UserLogOff,
                                Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_ENDED"));

                            throw;
                        }
                    }

                    // The session id is cleared before the bridge client is released, so the next
                    // call finds the session already ended.
                    SetSessionId(0);
                    _EffectiveStation = String.Empty;

                    TraceTopics.Session.note("Cleaning up BridgeClient. InstanceId={}", _InstanceId);
                    CleanupBridgeClient();

                    // set this to clean up any interaction items
                    Instructions = Instructions;
                    // SessionEnded is raised last, after the bridge client is gone, so handlers
                    // observe a fully torn-down session. The reason is always UserLogOff on this
                    // path, which keeps ConnectionStateEligibleForAutoReconnect from restarting
                    // the timer.
                    ProcessConnectionEvent(ConnectionEvent.SessionEnded, ConnectionStateReason.UserLogOff,
                        Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_ENDED"));
                }
            }
        }

        #endregion

        #endregion
    }

    #region Item - Station

    public partial class Session
    {
        #region Private method: void ChangeStationImpl(StationSettings stationSettings)

        /// <summary>
        /// The current effective station is captured before the request is sent, so the change
        /// event below fires only when the station really differs.
        /// </summary>
        private void ChangeStationImpl(StationSettings stationSettings)
        {
            CheckSession();

            string currentEffectiveStation = EffectiveStation;

            Dictionary<string, string> strParams = new Dictionary<string, string>();

            stationSettings.SetParameters(strParams);
            // Station parameters are written first and session parameters after, into the same
            // dictionary, so a session key overwrites a station key of the same name.
            _SessionSettings.SetParameters(strParams);

            TraceParams(strParams, "ChangeStation Executing with ParameterList", _InstanceId);

            // xml stream now contains everything we need. blast it off.
            Message message = new Message(ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId, InternalThinManagerEventIds.eThinManagerReq_ChangeStation, Instructions);

            message.Payload.Writer.Write("<PARAMETERLIST>");
            message.Payload.Writer.Write(strParams);
            // This send goes to _BridgeClient directly. A null client throws here, before the
            // later null check runs.
            Message responseMessage = _BridgeClient.Send(message);

            // process the reply
            NotifierReader reader = responseMessage.Payload.Reader;
            // Server errors throw before any local state is touched, so a failed change keeps the
            // old station settings and info.
            StreamErrorInformation.ReadAndThrowIfError(_CultureInfo, reader);
            if (_BridgeClient == null)
            {
                throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR"));
            }

            // read station stuff from the wire
            _StationInfo = StationInfo.Read(reader);
            _StationSettings = stationSettings;
            // The id is taken from the requested settings rather than from the reply.
            _StationInfo.Id = _StationSettings.StationId;

            // The reply may stop after the station info. Each trailing field is read only if bytes
            // remain, so a shorter reply is accepted and the fields keep their previous values.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                // This reads through the payload's Reader property again rather than the local
                // reader; both read the same stream.
                _StationInfo.DNDStatusSyncAvailable = responseMessage.Payload.Reader.ReadBoolean();
            }

            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                // This value is read only to move past it, so the supported-media field after it
                // is read at the right offset.
                reader.ReadBoolean();
            }

            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                _SupportedMedia = StationSettings.ToSupportedMedia(reader.ReadInt32());
            }

            // The internal change event is raised before the public settings event, and both fire
            // before any effective-station event.
            OnInternalStationChanged(EventArgs.Empty);
            OnStationSettingsChanged(EventArgs.Empty);

            // raise effective station change if it's different than before
            string currentStation = _StationSettings is StationlessSettings ? String.Empty : _StationSettings.StationId;
            if (String.Compare(currentEffectiveStation, currentStation, StringComparison.OrdinalIgnoreCase) != 0)
            {
                _EffectiveStation = currentStation;
                OnEffectiveStationChanged(new EffectiveStationChangedEventArgs(UserId, _EffectiveStation));
            }
        }

        #endregion

        #region Public method: void ChangeStation(StationSettings stationSettings)

        /// <summary>
        /// Change the current station.
        /// </summary>
        /// <param name="stationSettings">Station settings to use.</param>
        /// <exception cref="ArgumentNullException">Thrown if stationSettings is null.</exception>
        /// <exception cref="StationIsSharedException">Thrown if the new station is marked Shared.</exception>
        /// <exception cref="StationNotFoundException">Thrown if the station is not found.</exception>
        /// <exception cref="StationNotLoggedOnException">Thrown if the StationLoginId is specified but the login is not available for this station.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the <see cref="Session"/> has already been disposed.</exception>
        public void ChangeStation(StationSettings stationSettings)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. stationSettings={}, InstanceId={}", stationSettings, _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    // The null check comes after the disposed check, so a disposed session reports
                    // ObjectDisposedException even when the argument is null.
                    Guard.ArgumentNotNull(stationSettings, "stationSettings");
                    ChangeStationImpl(stationSettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Public method: void ChangeStationAsync(StationSettings stationSettings, AsyncCompletedEventHandler completedCallback, object userState)

        /// <summary>
        /// Asynchronously change the current station.
        /// </summary>
        /// <param name="stationSettings">Station settings to use.</param>
        /// <param name="completedCallback">The method to call when the change station operation has completed.</param>
        /// <param name="userState">A user-supplied object that is passed to the change station completed callback when the operation completes.</param>
        /// <exception cref="ArgumentNullException">Thrown if stationSettings is null.</exception>
        /// <exception cref="StationIsSharedException">Thrown if the new station is marked Shared.</exception>
        /// <exception cref="StationNotFoundException">Thrown if the station is not found.</exception>
        /// <exception cref="StationNotLoggedOnException">Thrown if the StationLoginId is specified but the login is not available for this station.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the <see cref="Session"/> has already been disposed.</exception>
        public void ChangeStationAsync(StationSettings stationSettings, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(taskId))
            {
                TraceTopics.Session.status("Invoked. stationSettings={}, InstanceId={}", stationSettings, _InstanceId);

                try
                {
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    // The argument is validated on the caller's thread, so a null throws right
                    // away instead of reaching the completion callback.
                    Guard.ArgumentNotNull(stationSettings, "stationSettings");

                    // Store data from this method that's needed for the remainder of the operation.
                    var asyncState = new AsyncSessionState(stationSettings, taskId, completedCallback, userState);

                    // Perform the async task and give it the other two functions for when executing the task is complete
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        ChangeStationAsyncPerformTask,
                        ChangeStationAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void ChangeStationAsyncPerformTask(AsyncSessionState asyncState)

        private void ChangeStationAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);

                try
                {
                    ChangeStationImpl(asyncState.StationSettings);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private method: void ChangeStationAsyncCompleted(AsyncSessionState asyncState)

        private void ChangeStationAsyncCompleted(AsyncSessionState asyncState)
        {
            using (new TraceContext.SessionId(_SessionId))
            using (new TraceContext.IceLibTaskId(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Raise the event for the asynchronous task.
                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Session,
                    _InstanceId);
            }
        }

        #endregion
    }

    #endregion

    public partial class Session
    {
        #region Private method: void SetStationConnectionModeImpl(StationConnectionMode stationConnectionMode, int applicationGroupId)

        /// <summary>
        /// Nothing is sent when the login is kept by the new persistence model, so in that case the
        /// mode stored in the station settings is also left unchanged.
        /// </summary>
        private void SetStationConnectionModeImpl(StationConnectionMode stationConnectionMode, int applicationGroupId)
        {
            if (_StationSettings.InternalPersistStationLogin && _SMSupportsNewPersistenceModel)
            {
                TraceTopics.Session.verbose("Not sending request to SM since the new persistence model is being used.");
                return;
            }

            CheckSession();

            // The requested mode travels as its internal expiration level, followed by the
            // application group id.
            Message message = new Message(ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId, InternalThinManagerEventIds.eThinManagerReq_SetCSLoginExpiration, Instructions);
            message.Payload.Writer.Write(StationSettings.ToInternalLoginExpirationLevel(stationConnectionMode));
            message.Payload.Writer.Write(applicationGroupId);

            Message responseMessage = _BridgeClient.Send(message);
            // An error reply throws before the settings are replaced, so on failure the old mode
            // stays in effect.
            StreamErrorInformation.ReadAndThrowIfError(_CultureInfo, responseMessage.Payload.Reader);

            if (responseMessage.Payload.Reader.BaseStream.Position != responseMessage.Payload.Reader.BaseStream.Length)
            {
                _SupportedMedia = StationSettings.ToSupportedMedia(responseMessage.Payload.Reader.ReadInt32());
            }

            // The settings object is cloned and then replaced, never edited in place, so anyone
            // holding the previous StationSettings instance does not see it change.
            StationSettings newStationSettings = _StationSettings.Clone();
            newStationSettings.StationConnectionMode = stationConnectionMode;
            _StationSettings = newStationSettings;

            OnStationSettingsChanged(EventArgs.Empty);
        }

        #endregion
    }
}
