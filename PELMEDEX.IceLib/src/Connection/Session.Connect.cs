/*
 * Connects a Session to a server, either blocking (Connect) or through an async task tracker
 * (ConnectAsync); both validate their arguments, cache a culture for localized messages and then
 * call ConnectImpl. EstablishConnection walks the endpoint list that a cached session manager
 * cluster returns, trying each host in turn. It can rebuild that list when a cluster update is
 * flagged, and it remembers endpoints that reported a busy session manager. ConnectWithEndpoint
 * creates a bridge proxy for one endpoint and logs in through it, disposing the proxy if either
 * step fails. Static helpers sort error codes into fatal, busy and connection-error groups and map
 * them to connection exception type numbers.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using PELMEDEX.Security;

using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>Thin client session that is used to communicate with PELMEDEX server components.  The class is thread safe 
    /// and allows for a single instance to be shared between multiple threads.  Some methods are asynchronous and throw 
    /// exceptions via their completed event handler rather than throwing it synchronously from the method.</summary>
    /// <threadsafety static="true" instance="true" />
    public partial class Session : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Stores the culture used to load localized messages into _CultureInfo. Any exception from
        /// the CultureInfo constructor, whether from a null, malformed or unknown language, falls
        /// back to the calling thread's current UI culture, so _CultureInfo is always set when this
        /// returns.
        /// </summary>
        private void CacheCultureInfoForIsoLanguage(string isoLanguage)
        {
            try
            {
                TraceTopics.Session.note("Creating CultureInfo for ISO language '{}'. InstanceId={}", isoLanguage, _InstanceId);
                _CultureInfo = new CultureInfo(isoLanguage);
            }
            catch (Exception ex) // Covers ArgumentNullException, ArgumentException, CultureNotFoundException
            {
                TraceTopics.Session.exception(ex, "Invalid ISO language '{}' (using current '{}' instead). InstanceId={}", isoLanguage, System.Threading.Thread.CurrentThread.CurrentUICulture.Name, _InstanceId);
                _CultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            }
        }
        #endregion

        #region Public methods

        /// <summary>Connects the specified session using the specified settings and blocking until the connection is either established or fails.  
        /// OnConnectionStateChange events will not be sent when this method is used.</summary>
        /// <param name="sessionSettings">The session settings to use for general session behavior.</param>
        /// <param name="hostSettings">The host settings to use the specific server or servers to connect to.  Connections are attempted in order.</param>
        /// <param name="authSettings">The authentication settings to use for authenticating the connection.</param>
        /// <param name="stationSettings">The settings to use for how a specific station connects to the server.</param>
        public void Connect(SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings)
        {
            // The trace scope covers validation and the connect itself. Any exception is logged
            // with the instance id and rethrown with a bare throw, so callers see the original
            // exception and stack.
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. sessionSettings={}\nhostSettings={}\nauthSettings={}\nstationSettings={}\nInstanceId={}", sessionSettings, hostSettings, authSettings, stationSettings, _InstanceId);
                try
                {
                    // The disposed check comes before the null guards, so a disposed session
                    // reports ObjectDisposedException even if the arguments are also null.
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    Guard.ArgumentNotNull(sessionSettings, "sessionSettings");
                    Guard.ArgumentNotNull(hostSettings, "hostSettings");
                    Guard.ArgumentNotNull(authSettings, "authSettings");
                    Guard.ArgumentNotNull(stationSettings, "stationSettings");
                    // The culture is cached before connecting so that messages built while
                    // connecting use the caller's language.
                    CacheCultureInfoForIsoLanguage(sessionSettings.IsoLanguage);

                    // False is passed for useLocationOnlyIfAvailable. Only InternalConnect lets a
                    // caller choose it.
                    ConnectImpl(sessionSettings, hostSettings, authSettings, stationSettings, false);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>Connects the specified session asynchronously using the specified settings.  OnConnectionStateChange 
        /// events will not be sent when this method is used.  Completion of this method is through the 
        /// <see cref="E:System.ComponentModel.AsyncOperation.Completed" /> event.</summary>
        /// <param name="sessionSettings">The session settings to use for general session behavior.</param>
        /// <param name="hostSettings">The host settings to use the specific server or servers to connect to.  Connections are attempted in order.</param>
        /// <param name="authSettings">The authentication settings to use for authenticating the connection.</param>
        /// <param name="stationSettings">The settings to use for how a specific station connects to the server.</param>
        /// <param name="completedCallback">An <see cref="T:System.ComponentModel.AsyncCompletedEventHandler" /> object that is raised 
        /// when the method completes.</param>
        /// <param name="userState">A <see cref="T:System.Object" /> that is passed to the <see cref="T:System.ComponentModel.AsyncCompletedEventHandler" /> when 
        /// the <see cref="E:System.ComponentModel.AsyncOperation.Completed" /> event is raised.</param>
        public void ConnectAsync(SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is made first so that every trace line from this call, and later from
            // the worker and completion methods, carries the same IceLibTaskId.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. sessionSettings={}\nhostSettings={}\nauthSettings={}\nstationSettings={}\nInstanceId={}", sessionSettings, hostSettings, authSettings, stationSettings, _InstanceId);
                try
                {
                    // The disposed check and the argument checks run on the caller's thread, so
                    // these errors are thrown straight from ConnectAsync and never reach
                    // completedCallback.
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    Guard.ArgumentNotNull(sessionSettings, "sessionSettings");
                    Guard.ArgumentNotNull(hostSettings, "hostSettings");
                    Guard.ArgumentNotNull(authSettings, "authSettings");
                    Guard.ArgumentNotNull(stationSettings, "stationSettings");
                    CacheCultureInfoForIsoLanguage(sessionSettings.IsoLanguage);

                    // All four settings, the task id, the callback and the user state go into one
                    // state object, which is the only thing handed to the worker and the
                    // completion methods.
                    var asyncState = new AsyncSessionState(sessionSettings, hostSettings, authSettings, stationSettings,
                                                            taskId, completedCallback, userState);

                    // The tracker is given the work delegate and the completion delegate together.
                    // ConnectAsyncPerformTask does the connect and ConnectAsyncCompleted reports
                    // the result.
                    _AsyncTaskTracker.PerformTask(asyncState, ConnectAsyncPerformTask, ConnectAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ConnectAsyncPerformTask(AsyncSessionState asyncState)
        {
            // The task id trace context is opened again here because this method runs under the
            // tracker, not inside ConnectAsync's using block.
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (TraceTopics.Session.scope())
                {
                    TraceTopics.Session.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // Exceptions are logged and rethrown rather than handled, so the failure
                        // is left for the tracker and reaches the caller only through the state's
                        // Exception value in ConnectAsyncCompleted.
                        ConnectImpl(asyncState.SessionSettings, asyncState.HostSettings, asyncState.AuthSettings, asyncState.StationSettings, false);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void ConnectAsyncCompleted(AsyncSessionState asyncState)
        {
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event args take the state's exception, its cancelled flag and the caller's
                // userState, so a failed connect shows up as a non-null Error in the callback.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise with the trace topic and
                // instance id rather than invoked directly.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.Session, _InstanceId);
            }
        }
        #endregion

        #region Internal methods

        private void InternalConnect(SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, bool useLocationOnlyIfAvailable)
        {
            using (TraceTopics.Session.scope())
            {
                // Unlike Connect, this path does not refresh the cached culture and lets the
                // caller set useLocationOnlyIfAvailable. Otherwise the disposed and null checks
                // match Connect.
                TraceTopics.Session.status("Invoked. sessionSettings={}\nhostSettings={}\nauthSettings={}\nstationSettings={}\nInstanceId={}", sessionSettings, hostSettings, authSettings, stationSettings, _InstanceId);
                try
                {
                    if (_Disposed)
                    {
                        throw new ObjectDisposedException(GetType().FullName);
                    }

                    Guard.ArgumentNotNull(sessionSettings, "sessionSettings");
                    Guard.ArgumentNotNull(hostSettings, "hostSettings");
                    Guard.ArgumentNotNull(authSettings, "authSettings");
                    Guard.ArgumentNotNull(stationSettings, "stationSettings");

                    ConnectImpl(sessionSettings, hostSettings, authSettings, stationSettings, useLocationOnlyIfAvailable);
                }
                catch (Exception ex)
                {
                    var iceEx = ex as IceLibException;
                    // One error code, 0x80040146, is logged only as a warning, with the localized
                    // SERVER_TOO_BUSY_ERROR text added to the message. Every other exception is
                    // logged as an exception. In both cases the exception is rethrown.
                    if (iceEx != null && iceEx.ErrorCode == unchecked((int)0x80040146))
                    {
                        TraceTopics.Session.warning("{} {}", ex.Message, Localization.LoadString(CultureInfo, "SERVER_TOO_BUSY_ERROR"));
                    }
                    else
                    {
                        TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    }
                    throw;
                }
            }
        }

        private static bool IsSessionManagerNotAcceptingConnectionsError(Exception ex)
        {
            // Any exception that is not an IceLibException, including null, counts as not busy.
            var iceEx = ex as IceLibException;
            if (iceEx == null)
            {
                return false;
            }

            return IsSessionManagerNotAcceptingConnectionsError(iceEx.ErrorCode);
        }

        private static bool IsSessionManagerNotAcceptingConnectionsError(int errorCode)
        {
            // Returns true for exactly these four codes. EstablishConnection uses the result to
            // record the endpoint in _SessionManagerTooBusyEndPoints and to decide whether to
            // retry after a cluster update.
            return
                errorCode == unchecked((int)0x80040146) || //-2147221434
                errorCode == unchecked((int)0x80040158) || //-2147221416
                errorCode == unchecked((int)0x80040213) || //-2147221229
                errorCode == unchecked((int)0x80040214);   //-2147221228
        }

        private static bool IsFatalConnectionError(Exception ex)
        {
            // Fatal means either an IceLibException whose ErrorCode is listed in
            // _FatalHighPriorityErrorCodes, or a ThinBridge.InvalidStringLengthException. A fatal
            // result stops EstablishConnection from trying any further endpoints.
            var fatalEx = false;
            if (ex is IceLibException)
            {
                var iceEx = ex as IceLibException;
                fatalEx = _FatalHighPriorityErrorCodes.Any(e => e == iceEx.ErrorCode);
            }
            else if (ex is ThinBridge.InvalidStringLengthException)
            {
                fatalEx = true;
            }

            return fatalEx;
        }

        // Determine what connection exception type the error corresponds to if any.
        internal static bool IsConnectionError(int error, out int connectionExceptionType)
        {
            // The return value comes only from membership in the union of the fatal, non-fatal and
            // low-priority code lists. The out value comes separately from the switch below, so
            // the two results are not derived from each other.
            var isConnectionEx = (_FatalHighPriorityErrorCodes.Union(_NonFatalHighPriorityErrorCodes)).Union(_LowPriorityErrorCodes).Any(x => x == error);

            // Each listed code maps to a fixed type number. For example, 0x80040146 gives 15 and
            // 0x80070005 gives 1. Any code not listed gives 0.
            switch (error)
            {
                case unchecked((int)0X80040107): //-2147221497
                    connectionExceptionType = 2;
                    break;
                case unchecked((int)0X80040208): //-2147221240
                    connectionExceptionType = 3;
                    break;
                case unchecked((int)0X80040209): //-2147221239
                    connectionExceptionType = 4;
                    break;
                case unchecked((int)0X8004020A): //-2147221238
                    connectionExceptionType = 5;
                    break;
                case unchecked((int)0x80040101): //-2147221503
                    // This case takes its value from a ConnectionErrorTypeCode constant, while the
                    // other cases use integer literals.
                    connectionExceptionType = ConnectionErrorTypeCode.AuthenticationSetupError;
                    break;
                case unchecked((int)0X80040108): //-2147221496
                    connectionExceptionType = 7;
                    break;
                case unchecked((int)0X8004010E): //-2147221490
                    connectionExceptionType = 8;
                    break;
                case unchecked((int)0X8004010D): //-2147221491
                    connectionExceptionType = 9;
                    break;
                case unchecked((int)0X80040193): //-2147221357
                    connectionExceptionType = 10;
                    break;
                case unchecked((int)0X8004010B): //-2147221493
                    connectionExceptionType = 11;
                    break;
                case unchecked((int)0X80070005): //-2147024891
                    connectionExceptionType = 1;
                    break;
                case unchecked((int)0X80040158): //-2147221416
                    connectionExceptionType = 12;
                    break;
                case unchecked((int)0X80040159): //-2147221415
                    connectionExceptionType = 19;
                    break;
                case unchecked((int)0X80040105): //-2147221499
                    connectionExceptionType = 14;
                    break;
                case unchecked((int)0X80040160): //-2147221408
                    connectionExceptionType = 17;
                    break;
                case unchecked((int)0X80040146): //-2147221434
                    connectionExceptionType = 15;
                    break;
                case unchecked((int)0x80040110): //-2147221488
                    connectionExceptionType = 16;
                    break;
                case unchecked((int)0X80004005): //-2147467259
                    connectionExceptionType = 21;
                    break;

                default:
                    connectionExceptionType = 0;
                    break;
            } //switch(error)

            return isConnectionEx;
        }

        private void EstablishConnection(bool useLocationOnlyIfAvailable)
        {
            using (TraceTopics.Session.scope())
            {
                // connected, isFatalException and hostSearchIndex control the outer loop over
                // endpoints. errorList collects one exception per abandoned endpoint.
                // attemptedHosts holds host names only, so once a host has been tried, any other
                // port on the same host is skipped.
                bool connected = false;
                var errorList = new List<IceLibException>();
                var attemptedHosts = new Collection<string>();

                SessionManagerCluster cluster = SessionManagerClusterCache.GetClusterForHostKey(_HostSettings);
                bool isFatalException = false;
                bool isSessionManagerBusyException = false;
                int hostSearchIndex = 0;
                // A null UserId is passed as an empty string. The reconnect count and the busy
                // endpoint list are passed in so the cluster can build its endpoint list with
                // them.
                var alternateEndpointParameters = new AlternateEndpointParameters(_StationSettings.StationId, _AuthSettings.UserId ?? string.Empty, _HostSettings.HostEndpoint, useLocationOnlyIfAvailable, _LocationBasedReconnectCount, _SessionManagerTooBusyEndPoints);
                HostEndpoint[] alternateEndpoints = cluster.GetAlternateEndpoints(alternateEndpointParameters);
                // The flag is cleared before any attempt, so a later true value means the cluster
                // was updated while this method was connecting.
                _SessionManagerClusterUpdated = false;

                // If the cluster has no alternate endpoints we try to connect to the server using the host provided by the caller.
                if (alternateEndpoints.Length == 0)
                {
                    // For example, a cluster with no alternates leaves a one-element list holding
                    // the caller's endpoint, so exactly one host is tried.
                    alternateEndpoints = new HostEndpoint[] { _HostSettings.HostEndpoint };
                }

                while (hostSearchIndex < alternateEndpoints.Length && !connected && !isFatalException)
                {
                    var hostEndpoint = alternateEndpoints[hostSearchIndex];
                    TraceTopics.Session.note("Trying endpoint: {}. InstanceId={}", hostEndpoint, _InstanceId);

                    bool retry = true;
                    var removeFromCluster = false;
                    // The inner loop retries the same endpoint. It ends on success, when a host is
                    // skipped, or whenever a catch path sets retry to false.
                    while (retry == true && !connected)
                    {
                        try
                        {
                            isSessionManagerBusyException = false;
                            TraceTopics.Session.verbose("We have already tried {} hosts. InstanceId={}", attemptedHosts.Count, _InstanceId);
                            //first check and see if we've tried connecting to this endPoint already
                            if (!attemptedHosts.Contains(hostEndpoint.Host))
                            {
                                ProcessConnectionEvent(ConnectionEvent.Connecting, ConnectionStateReason.LogOn, Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_CONNECTING"));
                                TraceTopics.Session.verbose("Host '{}' is one which we have not tried connecting, so try it here. InstanceId={}", hostEndpoint.Host, _InstanceId);
                                // Returning from ConnectWithEndpoint without an exception is
                                // treated as a successful logon, unless a forced logout has been
                                // flagged.
                                ConnectWithEndpoint(hostEndpoint);

                                // If we get to this point, it means SessionLogon succeeded.
                                if (_ForcedLogoutReceived == true)
                                {
                                    retry = false;
                                    // A forced logout seen after logon counts as fatal: the outer
                                    // loop stops and the SessionEnded handling below runs.
                                    isFatalException = true;
                                }
                                else
                                {
                                    connected = true;
                                }
                            }
                            else
                            {
                                TraceTopics.Session.verbose("We already tried host '{}', so let's move on to the next. InstanceId={}", hostEndpoint.Host, _InstanceId);
                                // A host already tried is not connected again. Because
                                // removeFromCluster is false here, the code after the inner loop
                                // advances to the next index.
                                retry = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            connected = false;
                            isFatalException = IsFatalConnectionError(ex);
                            isSessionManagerBusyException = IsSessionManagerNotAcceptingConnectionsError(ex);

                            if (isSessionManagerBusyException)
                            {
                                _SessionManagerTooBusyEndPoints.Add(hostEndpoint);
                            }

                            removeFromCluster = false;
                            // When the cluster changed during the attempt, the endpoint list is
                            // rebuilt from the cache by host name and the search starts again at
                            // index 0. The rebuilt list takes the updated busy list into account.
                            if (_SessionManagerClusterUpdated)
                            {
                                _SessionManagerClusterUpdated = false;
                                var updatedCluster = SessionManagerClusterCache.GetClusterForHostKey(_HostSettings.HostEndpoint.Host);
                                if (updatedCluster != null)
                                {
                                    alternateEndpoints = updatedCluster.GetAlternateEndpoints(new AlternateEndpointParameters(_StationSettings.StationId, _AuthSettings.UserId ?? string.Empty,
                                                                                                                              _HostSettings.HostEndpoint, useLocationOnlyIfAvailable,
                                                                                                                              _LocationBasedReconnectCount, _SessionManagerTooBusyEndPoints));
                                    hostSearchIndex = 0;
                                    removeFromCluster = true;
                                }
                            }

                            if (isSessionManagerBusyException)
                            {
                                // Busy with a rebuilt list: the host is marked as tried and retry
                                // stays true. The next pass then finds the host in attemptedHosts
                                // and exits, and the outer loop continues at index 0 of the new
                                // list without recording this error.
                                if (removeFromCluster)
                                {
                                    TraceTopics.Session.verbose("Marking host '{}' as one we've already tried. InstanceId={}", hostEndpoint.Host, _InstanceId);
                                    AddToAttemptedHosts(attemptedHosts, hostEndpoint);
                                }
                                else
                                {
                                    // Busy with no cluster change is handled like any other
                                    // failure: the busy flag is cleared and the endpoint is given
                                    // up.
                                    isSessionManagerBusyException = false;
                                    retry = false;
                                }
                            }
                            else
                            {
                                retry = false;
                            }

                            if (retry == false)
                            {
                                // An error is recorded only when the endpoint is abandoned. Each
                                // one is converted to an IceLibException using the session culture
                                // and host settings.
                                errorList.Add(ConvertToIceLibException(ex, _CultureInfo, _HostSettings));
                            }
                        }
                    } // end while loop for retrying

                    // The index advances only after a non-fatal failure or a skipped host. After a
                    // rebuild, removeFromCluster keeps the index at the 0 that was set in the
                    // catch block.
                    if (!connected && !isFatalException && !removeFromCluster)
                    {
                        AddToAttemptedHosts(attemptedHosts, hostEndpoint);
                        ++hostSearchIndex;

                        // Reaching the end of the list leaves the loop here, so the remaining
                        // steps go straight to the failure reporting below.
                        if (hostSearchIndex == alternateEndpoints.Length)
                        {
                            TraceTopics.Session.note("No more alternate endpoints to try! InstanceId={}", _InstanceId);
                            break;
                        }
                    }

                    if (isSessionManagerBusyException)
                    {
                        hostSearchIndex = 0;
                    }
                }

                // Failure is reported if the state is not Up or the loop never connected.
                if (_ConnectionState != ConnectionState.Up || !connected)
                {
                    if (errorList.Count > 0)
                    {
                        // The errors are sorted with ConnectionExceptionComparer, so the exception
                        // thrown and the fatal message both come from whichever error sorts first.
                        errorList.Sort(new ConnectionExceptionComparer());
                    }

                    if (_ForcedLogoutReceived)
                    {
                        // A forced logout clears the session id, raises SessionEnded with the
                        // stored reason, and then resets both forced logout fields so the next
                        // connect starts clean.
                        SetSessionId(0);
                        ProcessConnectionEvent(ConnectionEvent.SessionEnded, _ForcedLogoutReason, Localization.LoadString(_CultureInfo,
                                                   "FORCED_LOGOUT_RECEIVED"));
                        _ForcedLogoutReceived = false;
                        _ForcedLogoutReason = ConnectionStateReason.None;
                    }
                    else if (isFatalException)
                    {
                        string message;
                        // Without recorded errors, for example when the forced logout flag stopped
                        // the loop, a localized unknown reason message is used instead.
                        if (errorList.Count > 0)
                        {
                            message = errorList[0].Message;
                        }
                        else
                        {
                            message = Localization.LoadString(_CultureInfo, "FAILED_TO_CONNECT_FOR_UNKNOWN_REASON");
                        }

                        ProcessConnectionEvent(ConnectionEvent.ServerDown, ConnectionStateReason.LogOnFailed, message);
                    }
                    else
                    {
                        ProcessConnectionEvent(ConnectionEvent.ServerDown, ConnectionStateReason.ServerNotResponding,
                                                   Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_SERVER_DOWN"));
                    }

                    // The first sorted error is thrown. If none was recorded, an
                    // IceLibConnectionException with code 0 and the unknown reason text is thrown.
                    if (errorList.Count > 0)
                    {
                        throw errorList[0];
                    }
                    else
                    {
                        throw new IceLibConnectionException(0, Localization.LoadString(_CultureInfo, "FAILED_TO_CONNECT_FOR_UNKNOWN_REASON"));
                    }
                }
            }
        }

        private void ConnectWithEndpoint(HostEndpoint endpoint)
        {
            TraceTopics.Session.note("Endpoint: {}. InstanceId={}", endpoint, _InstanceId);
            // A null or empty host makes this method return without creating a proxy or raising an
            // error.
            if (!String.IsNullOrEmpty(endpoint.Host))
            {
                // The proxy is created with the TLS message version and the endpoint's protocol
                // type. Setting ParentSession links it back to this session.
                PooledIPBridgeClientProxy bridgeClient = null;
                try
                {
                    bridgeClient = BridgeFactory(endpoint.Host, endpoint.Port, ThinBridge.Version.MSGVERSION_TLS, endpoint.ProtocolType);
                    bridgeClient.ParentSession = this;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.note("InstanceId={}. Exception={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);

                    // bridgeClient is non-null here only if the factory returned and the
                    // ParentSession assignment then failed, so only that proxy is disposed.
                    if (bridgeClient != null)
                    {
                        bridgeClient.Dispose();
                    }

                    throw;
                }
                
                // The HTTPS security upgrade attempt comes after the proxy is created and before
                // logon.
                SslProtocolVersion.AttemptHttpsSecurityUpgrade();

                try
                {
                    // If logon fails, the proxy is disposed and the exception rethrown for
                    // EstablishConnection to classify. If it succeeds, the proxy is not disposed
                    // here.
                    LoginToBridgeClient(bridgeClient, endpoint);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.note("InstanceId={}. Exception={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
                    bridgeClient.Dispose();

                    throw;
                }
            }
        }
        #endregion
    };
}
