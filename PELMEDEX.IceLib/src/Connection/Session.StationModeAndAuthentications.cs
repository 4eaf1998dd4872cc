#region Using references

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Globalization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Connection.StsMethods;
using PELMEDEX.IceLib.Connection.Internal;

using BridgeMessage = PELMEDEX.ThinBridge.Message;

#endregion

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Represents a UIC session that makes its own connection to the server.
    /// </summary>
    public partial class Session : IDisposable
    {
        #region SetStationConnectionMode() and SetStationConnectionModeAsync()

        /// <summary>
        /// Sets the station connection mode.
        /// </summary>
        /// <param name="stationConnectionMode">What mode to set the station connection to use.</param>
        /// <param name="applicationGroupId">When StationConnectionMode.Enabled is used, which application group ID to
        /// use when sending out remote control packets.</param>
        public void SetStationConnectionMode(StationConnectionMode stationConnectionMode, int applicationGroupId)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status(
                    "Invoked. stationConnectionMode={}, applicationGroupId={}, InstanceId={}",
                    stationConnectionMode, applicationGroupId, _InstanceId);
                try
                {
                    // The disposed check sits inside the try so the ObjectDisposedException is
                    // traced before it is rethrown.
                    if (_Disposed)
                        throw new ObjectDisposedException(GetType().FullName);

                    SetStationConnectionModeImpl(stationConnectionMode, applicationGroupId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    // The bare throw rethrows the original exception with its stack trace after
                    // the failure has been logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the station connection mode asynchronously.
        /// </summary>
        /// <param name="stationConnectionMode">What mode to set the station connection to use.</param>
        /// <param name="applicationGroupId">When StationConnectionMode.Enabled is used, which repeater to use when
        /// applying remote control packets.</param>
        /// <param name="completedCallback">The callback to call when the asynchronous operation has completed.</param>
        /// <param name="userState">The user state to pass back to the completion callback.</param>
        public void SetStationConnectionModeAsync(StationConnectionMode stationConnectionMode, int applicationGroupId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Create the async state.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status(
                    "Invoked. stationConnectionMode={}, applicationGroupId={}, InstanceId={}",
                    stationConnectionMode, applicationGroupId, _InstanceId);
                try
                {
                    if (_Disposed)
                        throw new ObjectDisposedException(GetType().FullName);

                    // The arguments are captured in the state object because the work runs later,
                    // on the tracker's schedule, rather than inside this call.
                    AsyncSessionState asyncState = new AsyncSessionState(stationConnectionMode, applicationGroupId,
                                                                         taskId, completedCallback, userState);

                    // The async tracker will make sure the completed event only fires for the very last
                    // async call made. Any previous async calls will be canceled.
                    _AsyncTaskTracker.PerformTask(asyncState, SetStationConnectionModeAsyncPerformTask,
                                                  SetStationConnectionModeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The delegate to run to asynchronously set the station connection mode.
        /// </summary>
        /// <param name="asyncState">The session's private state information that's necessary for the async work to
        /// complete.</param>
        private void SetStationConnectionModeAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);
                try
                {
                    // This runs outside the caller's try block. Exceptions thrown here are traced
                    // and then rethrown to the tracker, which passes them to the completed
                    // callback through asyncState.Exception.
                    SetStationConnectionModeImpl(asyncState.StationConnectionMode, asyncState.ApplicationGroupId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The completed event for the setting the station connection mode asynchronously.
        /// </summary>
        /// <param name="asyncState">The session's private state information from the async call.</param>
        private void SetStationConnectionModeAsyncCompleted(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The args carry either the error or the cancellation flag. A call that was
                // replaced by a newer async call reports Cancelled instead of its own result.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                                                                           asyncState.UserState);
                // SafeRaise is used so that a fault in the caller's callback is handled by the
                // helper rather than thrown into the tracker's thread.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.Session, _InstanceId);
            }
        }

        #endregion

        #region SetReadyForInteractions() and SetReadyForInteractionsAsync()

        /// <summary>
        /// Sets this session to ready for interactions
        /// </summary>
        private void SetReadyForInteractionsImpl()
        {
            CheckSession();
            // The request carries this session's ID and its Instructions value, so the server
            // applies ready state to this session only.
            BridgeMessage request = new BridgeMessage(ThinBridge.ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId, InternalThinManagerEventIds.eThinManagerReq_SendLoginNotification, Instructions);
            BridgeMessage response = _BridgeClient.Send(request);
            // Any error information in the response is turned into an exception here, before the
            // method returns.
            StreamErrorInformation.ReadAndThrowIfError(_CultureInfo, response.Payload.Reader);

            if (_BridgeClient == null)
            {
                throw new IceLibException(Localization.LoadString(_CultureInfo, "BRIDGECLIENT_NULL_ERROR"));
            }
        }

        /// <summary>
        /// Sets this session to ready for interactions
        /// </summary>
        public void SetReadyForInteractions()
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);
                try
                {
                    if (_Disposed)
                        throw new ObjectDisposedException(GetType().FullName);

                    SetReadyForInteractionsImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets this session to ready for interactions.
        /// </summary>
        /// <param name="completedCallback">The callback to call when the asynchronous operation has completed.</param>
        /// <param name="userState">The user state to pass back to the completion callback.</param>
        public void SetReadyForInteractionsAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Create the async state.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);
                try
                {
                    if (_Disposed)
                        throw new ObjectDisposedException(GetType().FullName);

                    // No arguments are needed for this call, so the state holds only the task ID,
                    // the callback and the user state.
                    AsyncSessionState asyncState = new AsyncSessionState(taskId, completedCallback, userState);

                    // The async tracker will make sure the completed event only fires for the very last
                    // async call made. Any previous async calls will be canceled.
                    _AsyncTaskTracker.PerformTask(asyncState, SetReadyForInteractionsAsyncPerformTask,
                                                  SetReadyForInteractionsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The delegate to run to asynchronously set this session to ready for interactions.
        /// </summary>
        /// <param name="asyncState">The session's private state information that's necessary for the async work to
        /// complete.</param>
        private void SetReadyForInteractionsAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);
                try
                {
                    // This runs the same steps as the blocking call, so both forms behave the same
                    // apart from how the result is reported.
                    SetReadyForInteractionsImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The completed event for setting this session to ready for interactions asynchronously.
        /// </summary>
        /// <param name="asyncState">The session's private state information from the async call.</param>
        private void SetReadyForInteractionsAsyncCompleted(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                                                                           asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.Session, _InstanceId);
            }
        }

        #endregion

        #region GetCachedAllowableAuthentications()

        /// <summary>
        /// Gets the cached allowable authentications (which can be used to construct an
        /// authentication provider within the <see cref="AuthProviderContext"/>.
        /// </summary>
        /// <param name="parameters">The parameters used for how to get the information.</param>
        /// <returns>null if no cached information, or all the allowable information if cached.</returns>
        public static AllowableAuthentications GetCachedAllowableAuthentications(CachedAllowableAuthenticationsParameters parameters)
        {
            // This goes straight to the cache and never contacts the server.
            return GetCachedAllowableAuthenticationsImpl(parameters);
        }

        /// <summary>
        /// Gets the cached allowable authentications (which can be used to construct an
        /// authentication provider within the <see cref="AuthProviderContext"/>.
        /// </summary>
        /// <param name="hostName">The hostname to try and retrieve to see if a cached connection has been
        /// made.</param>
        /// <returns>null if no cached information, or all the allowable information if cached.</returns>
        public static AllowableAuthentications GetCachedAllowableAuthentications(string hostName)
        {
            // This overload uses the parameter defaults for language, supported fields and cache
            // file.
            return GetCachedAllowableAuthentications(new CachedAllowableAuthenticationsParameters(hostName));
        }

        /// <summary>
        /// Gets the cached allowable authentications (which can be used to construct an
        /// authentication provider within the <see cref="AuthProviderContext"/>.
        /// </summary>
        /// <param name="hostName">The hostname to try and retrieve to see if a cached connection has been
        /// made.</param>
        /// <param name="isoLanguage">The ISO language used for determining language localization of the
        /// server error messages.</param>
        /// <returns>null if no cached information, or all the allowable information if cached.</returns>
        public static AllowableAuthentications GetCachedAllowableAuthentications(string hostName, string isoLanguage)
        {
            return GetCachedAllowableAuthentications(
                new CachedAllowableAuthenticationsParameters(hostName, isoLanguage));
        }

        /// <summary>
        /// Gets the cached allowable authentications (which can be used to construct an
        /// authentication provider within the <see cref="AuthProviderContext"/>.
        /// </summary>
        /// <param name="parameters">The parameters used for how to get the information.</param>
        /// <returns>null if no cached information, or all the allowable information if cached.</returns>
        private static AllowableAuthentications GetCachedAllowableAuthenticationsImpl(CachedAllowableAuthenticationsParameters parameters)
        {
            using (TraceTopics.Session.scope())
            {
                try
                {
                    // The argument is validated inside the try so that a null argument is traced
                    // before it is rethrown.
                    Guard.ArgumentNotNull(parameters, "parameters");
                    TraceTopics.Session.status("Invoked.  Parameters={}.", parameters);

                    // The culture is resolved first so that messages from the cache lookup can be
                    // localized in the caller's language.
                    CultureInfo cultureInfo = GetCultureInfo(parameters.IsoLanguage);

                    // The cache instance is selected by the file-name override, so a different
                    // file name uses a separate cache.
                    var cachedAllowables =
                        AllowableAuthenticationsCacheManager.GetInstance(parameters.FileNameOverrideForUnitTests).
                            GetAllowableAuthentications(parameters.HostName, cultureInfo);

                    // When the cache holds nothing for this host, the method returns null rather
                    // than throwing, so callers must handle null.
                    if (cachedAllowables == null)
                    {
                        TraceTopics.Session.note(
                            "No cached Allowable Authentications found, returning null.");
                        return null;
                    }

                    // Get a filtered list of auth provider definitions given the supported auth fields.
                    var filteredAuthProviderDefinitions = FilterAuthProviderDefinitions(
                        cachedAllowables.AuthProviderDefinitions, parameters.SupportedAuthenticationFields);

                    var results = new AllowableAuthentications(cachedAllowables.AllowICAuth,
                        cachedAllowables.AllowWindowsAuth, cachedAllowables.AllowAlternateWindowsAuth,
                        cachedAllowables.AllowCachedCredentials, filteredAuthProviderDefinitions);

                    TraceTopics.Session.note("Cached Allowable Authentications found: [{}]; filtered results: [{}].", 
                        cachedAllowables, results);
                    return results;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Connect Calls (Async/Sync, Auto Connect/GetAllowableAuthentications

        #region GetAllowableAuthenticationsImpl

        /// <summary>
        /// Intended as a not-published method, so therefore spelling out all parameters
        /// here, intended to be called by public methods.
        /// </summary>
        /// <param name="hostSettings">The connection settings.</param>
        /// <param name="isoLanguage">The iso language, for localizing errors.</param>
        /// <returns>The allowable authentications.</returns>
        private static AllowableAuthentications GetAllowableAuthenticationsImpl(HostSettings hostSettings, string isoLanguage)
        {
            using (TraceTopics.Session.scope())
            {
                // Failures from each endpoint are collected here so that the most relevant one can
                // be thrown after every endpoint has been tried.
                List<IceLibException> connectionExceptions = new List<IceLibException>();

                // Note: We do NOT use Connections.PooledConnections.TryGetConnection() here, because
                // it is too risky that it could return an invalid connection.

                SessionManagerCluster cluster = SessionManagerClusterCache.GetClusterForHostKey(hostSettings);

                // This stays false until an error is judged fatal, which stops the loop from
                // trying any more endpoints.
                bool isFatalConnError = false;

                int currentEndpointIndex = 0;
                // Alternates are requested with a stationless station ID and an empty second
                // argument, because no user session exists yet at this point.
                var endpoints = cluster.GetAlternateEndpoints(new AlternateEndpointParameters(
                                        new StationlessSettings().StationId, String.Empty,
                                        hostSettings.HostEndpoint, false));
                CultureInfo cultureInfo = GetCultureInfo(isoLanguage);

                // If the cluster lists no alternates, the configured host endpoint is used alone,
                // so at least one attempt is always made.
                if (endpoints.Length == 0)
                {
                    endpoints = new[] { hostSettings.HostEndpoint };
                }

                // The loop ends in one of three ways: an endpoint returns a result, every endpoint
                // has been tried, or a fatal error occurs. After a fatal error the index is not
                // advanced and the loop condition stops further tries, so the remaining backup
                // endpoints are skipped.
                while (currentEndpointIndex < endpoints.Length && !isFatalConnError)
                {
                    HostEndpoint currentEndpoint = endpoints[currentEndpointIndex];

                    TraceTopics.Session.note("Trying endpoint: {}.", currentEndpoint);
                    try
                    {
                        TraceTopics.Session.verbose("Host '{}' is one which we have not tried connecting, so try it here.",
                            currentEndpoint.Host);

                        // Each endpoint gets its own bridge client, which the finally block
                        // disposes whether the request succeeds or throws. No connection is kept
                        // after the query.
                        PooledIPBridgeClientProxy bridgeClient = BridgeFactory(currentEndpoint.Host, currentEndpoint.Port,
                                                                ThinBridge.Version.MSGVERSION_TLS, currentEndpoint.ProtocolType);
                        try
                        {
                            TraceTopics.Session.note("Connection to Host '{}' was successful, sending GetAllowableAuthenticationsRequest.",
                                currentEndpoint.Host);
                            // A throwaway Session is created only so the bridge client has a
                            // parent and the request message can be built. It never signs in.
                            var session = new Session();
                            bridgeClient.ParentSession = session;

                            // The payload order is: ISO language, then a count, then that many
                            // field values as ints. The server reads it in this exact order.
                            BridgeMessage request = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetAllowableAuthentications);

                            request.Payload.Writer.Write(isoLanguage);
                            // Support all the auth fields.
                            var allAuthFields = GetAllInternalAuthenticationFields();
                            // The count is written before the values so the server knows how many
                            // ints follow. For example, three fields are written as 3 followed by
                            // three ints.
                            request.Payload.Writer.Write(allAuthFields.Count);
                            foreach (InternalAuthenticationFields fieldEnumValue in allAuthFields)
                            {
                                request.Payload.Writer.Write((int)fieldEnumValue);
                            }

                            BridgeMessage response = bridgeClient.Send(request);
                            StreamErrorInformation.ReadAndThrowIfError(cultureInfo, response.Payload.Reader);

                            // The server sends these flags inverted.
                            bool allowICAuth = !response.Payload.Reader.ReadBoolean();
                            bool allowWindowsAuth = !response.Payload.Reader.ReadBoolean();
                            bool allowAlternateWindowsAuth = !response.Payload.Reader.ReadBoolean();
                            bool allowCachedCredentials = !response.Payload.Reader.ReadBoolean();

                            List<AuthProviderDefinition> authProviderDefinitions = new List<AuthProviderDefinition>();
                            // If auth client does not support any external STS builder then we should skip the rest of reading
                            if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                            {
                                HashSet<string> supportedStsMethods =
                                    new HashSet<string>(
                                        SecurityTokenServiceMethodFactory.GetAllSupportedMethods());

                                // Each provider record is: provider name, display name, an int of
                                // auth fields, a count followed by that many method names, then a
                                // count followed by that many key/value string pairs. Every part
                                // must be read even when the provider is later dropped, or the
                                // next record would be read from the wrong position.
                                int authCount = response.Payload.Reader.ReadInt32();
                                for (int i = 0; i < authCount; i++)
                                {
                                    string providerName = response.Payload.Reader.ReadString();
                                    string displayName = response.Payload.Reader.ReadString();
                                    // The int is cast straight to the enum. A value with no named
                                    // member still passes through, and the mapping to
                                    // AuthenticationFields decides how it is treated.
                                    InternalAuthenticationFields internalAuthenticationFields =
                                        (InternalAuthenticationFields)response.Payload.Reader.ReadInt32();
                                    AuthenticationFields authenticationFields =
                                        AuthProviderContext.ToAuthenticationFields(internalAuthenticationFields);

                                    // Reads the list of supported methods (names) on server side. A provider has to support at least one.
                                    List<string> serverSupportedMethods = new List<string>();
                                    int methodCount = response.Payload.Reader.ReadInt32();
                                    for (int j = 0; j < methodCount; j++)
                                    {
                                        serverSupportedMethods.Add(response.Payload.Reader.ReadString());
                                    }

                                    // Reads the property bag. Property bag is Dictonary<string, string>.
                                    Dictionary<string, string> propertiesMap = new Dictionary<string, string>();
                                    int propertiesCount = response.Payload.Reader.ReadInt32();
                                    for (int j = 0; j < propertiesCount; j++)
                                    {
                                        // If the server sends the same key twice, the later value
                                        // overwrites the earlier one instead of throwing.
                                        propertiesMap[response.Payload.Reader.ReadString()] =
                                            response.Payload.Reader.ReadString();
                                    }

                                    // Returns authentication provider only if intersection of methods supported on client side and server side is not empty
                                    if (supportedStsMethods.Intersect(serverSupportedMethods).Any())
                                    {
                                        authProviderDefinitions.Add(
                                            new AuthProviderDefinition(displayName, providerName, authenticationFields));
                                    }
                                }
                            }

                            var allowables = new AllowableAuthentications(
                                allowICAuth, allowWindowsAuth, allowAlternateWindowsAuth, allowCachedCredentials,
                                authProviderDefinitions.AsReadOnly());

                            return allowables;
                        }
                        finally
                        {
                            if (bridgeClient != null)
                            {
                                bridgeClient.Dispose();
                            }
                        }
                    }
                    catch (Exception connEx)
                    {
                        // Whether the error is fatal decides whether the next endpoint is tried.
                        // Every failure is still recorded so it can compete in the final choice
                        // below.
                        isFatalConnError = IsFatalConnectionError(connEx);

                        // Create an IceLib connection exception from the generic exception.
                        // In this case, we CAN localize the message, because we know we
                        // connected to the server.
                        connectionExceptions.Add(ConvertToIceLibException(connEx, cultureInfo, hostSettings));
                    }

                    if (!isFatalConnError)
                    {
                        currentEndpointIndex++;

                        // Then we need to fail - check to make sure we haven't exhausted our loop.
                        if (currentEndpointIndex == endpoints.Length)
                        {
                            TraceTopics.Session.note("No more alternate endpoints to try!");
                            break;
                        }
                    }
                }

                // Failures from all endpoints are ranked by ConnectionExceptionComparer, and only
                // the first after sorting is thrown. The others are discarded, so the comparer
                // alone decides which error the caller sees.
                if (connectionExceptions.Count > 0)
                {
                    connectionExceptions.Sort(new ConnectionExceptionComparer());
                    throw connectionExceptions[0];
                }

                // This is reached only when the loop ends without any endpoint returning and
                // without any recorded exception.
                throw new IceLibException(Localization.LoadString(cultureInfo, "FAILED_TO_CONNECT_FOR_UNKNOWN_REASON"));
            }
        }

        /// <summary>
        /// Builds the list of internal fields that this client can ask the server about. A public
        /// field is skipped when it is None or when it maps to InternalAuthenticationFields.eAuthenticationFields_None.
        /// For example, with public values None, X and Y, where Y maps to None, the result holds
        /// only X's internal value.
        /// </summary>
        private static ICollection<InternalAuthenticationFields> GetAllInternalAuthenticationFields()
        {
            List<InternalAuthenticationFields> allInternalAuthFields = new List<InternalAuthenticationFields>();
            foreach (AuthenticationFields authField in Enum.GetValues(typeof(AuthenticationFields)))
            {
                if (authField == AuthenticationFields.None)
                    continue;

                var internalAuthField = AuthProviderContext.FromAuthenticationFields(authField);
                if (internalAuthField == InternalAuthenticationFields.eAuthenticationFields_None)
                    continue;

                allInternalAuthFields.Add(internalAuthField);
            }

            return allInternalAuthFields;
        }

        #endregion

        #region GetAllowableAuthentications()

        /// <summary>
        /// Queries the server for allowable authentications.
        /// </summary>
        /// <param name="parameters">The parameters used for how to get the information.</param>
        ///  <returns>All the allowable authentications.</returns>
        public static AllowableAuthentications GetAllowableAuthentications(AllowableAuthenticationsParameters parameters)
        {
            using (TraceTopics.Session.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(parameters, "parameters");
                    TraceTopics.Session.status("Invoked.  Parameters={}.", parameters);

                    // This culture is used for the cache key and for error text, and falls back as
                    // GetCultureInfo does.
                    CultureInfo cultureInfo = GetCultureInfo(parameters.IsoLanguage);

                    // Get the allowable authentications from the server.
                    AllowableAuthentications retrievedAllowableAuthentications = 
                        GetAllowableAuthenticationsImpl(parameters.HostSettings, parameters.IsoLanguage);

                    // Cache the allowable authentications here, so that next time we connect, it'll load
                    // a bit faster still.
                    try
                    {
                        // The cache stores the unfiltered server answer. Each caller then filters
                        // it against its own supported fields, so callers with different field
                        // sets can share one cache entry.
                        AllowableAuthenticationsCacheManager.GetInstance(parameters.FileNameOverrideForUnitTests).
                            SetAllowableAuthentications(retrievedAllowableAuthentications,
                                parameters.HostSettings.HostEndpoint.Host, cultureInfo);
                    }
                    catch (Exception ex)
                    {
                        // A cache write failure is only traced. The caller still gets the server
                        // answer because the cache only speeds up later lookups.
                        TraceTopics.Session.exception(ex);
                        // purposely eat this exception, improving perf is nothing to cause an error.
                    }

                    // Get a filtered list of auth provider definitions given the supported auth fields.
                    var filteredAuthProviderDefinitions = FilterAuthProviderDefinitions(
                        retrievedAllowableAuthentications.AuthProviderDefinitions, parameters.SupportedAuthenticationFields);

                    var theAllowableAuthentications = new AllowableAuthentications(
                        retrievedAllowableAuthentications.AllowICAuth, retrievedAllowableAuthentications.AllowWindowsAuth, 
                        retrievedAllowableAuthentications.AllowAlternateWindowsAuth, retrievedAllowableAuthentications.AllowCachedCredentials, 
                        filteredAuthProviderDefinitions);

                    TraceTopics.Session.note("Allowable authentications received: [{}]; filtered results: [{}].", 
                        retrievedAllowableAuthentications, theAllowableAuthentications);

                    return theAllowableAuthentications;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queries the server for allowable authentications.
        /// </summary>
        /// <param name="hostSettings">The host settings used for connecting to the interaction server.</param>
        /// <returns>All the allowable authentications.</returns>
        public static AllowableAuthentications GetAllowableAuthentications(HostSettings hostSettings)
        {
            // This overload uses the parameter defaults for language and supported fields.
            return GetAllowableAuthentications(new AllowableAuthenticationsParameters(hostSettings));
        }

        /// <summary>
        /// Queries the server for allowable authentications.
        /// </summary>
        /// <param name="hostSettings">The host settings used for connecting to the interaction server.</param>
        /// <param name="isoLanguage">The ISO language, used for determining language localization of the
        /// server error messages.</param>
        /// <returns>All the allowable authentications.</returns>
        public static AllowableAuthentications GetAllowableAuthentications(HostSettings hostSettings, string isoLanguage)
        {
            return GetAllowableAuthentications(new AllowableAuthenticationsParameters(hostSettings, isoLanguage));
        }

        /// <summary>
        /// Filters the authentication list with the supported authentication fields. 
        /// </summary>
        /// <param name="authProviderDefinitions">The list of authentication definitions from the server.</param>
        /// <param name="supportedAuthenticationFields">The supported authentication fields of the client.</param>
        /// <returns>The read-only list of definitions whose authentication fields are supported.</returns>
        internal static ReadOnlyCollection<AuthProviderDefinition> FilterAuthProviderDefinitions(
            ICollection<AuthProviderDefinition> authProviderDefinitions, ICollection<AuthenticationFields> supportedAuthenticationFields)
        {
            // Each definition's field value must exactly equal an entry in the supported
            // collection. A definition whose fields combine two flags is kept only if that exact
            // combination is listed, not just each flag on its own. An empty supported collection
            // yields an empty list.
            List<AuthProviderDefinition> list = new List<AuthProviderDefinition>(authProviderDefinitions.Count);
            foreach (AuthProviderDefinition definition in authProviderDefinitions)
            {
                if (supportedAuthenticationFields.Contains(definition.ProviderContext.AuthenticationFields))
                {
                    list.Add(definition);
                }
            }
            // Returns a read-only wrapper, so callers cannot add or remove definitions.
            return list.AsReadOnly();
        }

        /// <summary>
        /// A null, empty-named or unknown culture name makes the constructor throw. In that case
        /// localization falls back to the calling thread's UI culture instead of failing the whole
        /// request.
        /// </summary>
        private static CultureInfo GetCultureInfo(string isoLanguage)
        {
            try
            {
                return new CultureInfo(isoLanguage);
            }
            catch (Exception)
            {
                return Thread.CurrentThread.CurrentUICulture;
            }
        }

        #endregion

        #endregion // Connect Calls

        #region StartApplicationTracking()

        /// <summary>
        /// Starts server side tracking of application usage.
        /// </summary>
        /// <param name="parameters">The parameters used for application tracking.</param>
        private void StartApplicationTrackingImpl(ApplicationTrackingParameters parameters)
        {
            StartApplicationTrackingRequest request = new StartApplicationTrackingRequest();
            // The additional information is copied into a new dictionary. Later changes the caller
            // makes to its own dictionary do not alter the request.
            request.AdditionalInformation =
                new Dictionary<string, string>(parameters.AdditionalInformation);
            request.RequestedFeatureLicense = parameters.RequestedFeatureLicense;
            // This throws if the server returns an error, so tracking is not assumed to have
            // started unless this call returns normally.
            SendMessageAndThrowIfError<StartApplicationTrackingRequest, StartApplicationTrackingResponse>(request);
        }

        /// <summary>
        /// Starts server side tracking of application usage.
        /// </summary>
        /// <param name="parameters">The parameters used for application tracking.</param>
        internal void StartApplicationTracking(ApplicationTrackingParameters parameters)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. parameters={}, InstanceId={}", parameters, _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(parameters, "parameters");
                    StartApplicationTrackingImpl(parameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Starts server side tracking of application usage.
        /// </summary>
        /// <param name="parameters">The parameters used for application tracking.</param>
        /// <param name="completedCallback">The callback to call when the asynchronous operation has completed.</param>
        /// <param name="userState">The user state to pass back to the completion callback.</param>
        internal void StartApplicationTrackingAsync(ApplicationTrackingParameters parameters, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Create the async state.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. parameters={}, InstanceId={}", parameters, _InstanceId);
                try
                {
                    // The parameters are checked before the task is queued, so a null argument
                    // throws to the caller at once instead of arriving later in the callback.
                    Guard.ArgumentNotNull(parameters, "parameters");
                    AsyncSessionState asyncState = new AsyncSessionState(parameters, taskId, completedCallback,
                                                                         userState);

                    // The async tracker will make sure the completed event only fires for the very last
                    // async call made. Any previous async calls will be canceled.
                    _AsyncTaskTracker.PerformTask(asyncState, StartApplicationTrackingAsyncPerformTask,
                                                  StartApplicationTrackingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }

        }

        /// <summary>
        /// The delegate to run to start server side tracking of application usage asynchronously.
        /// (Asynchronous implementation helper method)
        /// </summary>
        /// <param name="asyncState">The session's private state information that's necessary for the async work to
        /// complete.</param>
        private void StartApplicationTrackingAsyncPerformTask(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("InstanceId={}", _InstanceId);
                try
                {
                    // The parameters captured when the call was made are used here. Changing the
                    // original object after the call may still affect what is sent, because only
                    // the dictionary is copied when the request is built.
                    StartApplicationTrackingImpl(asyncState.ApplicationTrackingParameters);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The completed event for starting server side tracking of application usage asynchronously.
        /// (Asynchronous implementation helper method)
        /// </summary>
        /// <param name="asyncState">The session's private state information from the async call.</param>
        private void StartApplicationTrackingAsyncCompleted(AsyncSessionState asyncState)
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                                                                           asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.Session, _InstanceId);
            }
        }

        #endregion

        #region StopApplicationTracking()

        /// <summary>
        /// Stops server side tracking of application usage.
        /// </summary>
        private void StopApplicationTrackingImpl()
        {
            StopApplicationTrackingRequest request = new StopApplicationTrackingRequest();
            // This request has no payload. Errors in the response are thrown to the caller.
            SendMessageAndThrowIfError<StopApplicationTrackingRequest, StopApplicationTrackingResponse>(request);
        }

        /// <summary>
        /// Stops server side tracking of application usage.
        /// </summary>
        internal void StopApplicationTracking()
        {
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    StopApplicationTrackingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops server side tracking of application usage.
        /// </summary>
        /// <param name="completedCallback">The callback to call when the asynchronous operation has completed.</param>
        /// <param name="userState">The user state to pass back to the completion callback.</param>
        internal void StopApplicationTrackingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Create the async state.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionId.create(_SessionId))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);
                try
                {
                    // As with the other async calls, starting a new one cancels the completion of
                    // an earlier call that has not finished yet.
                    AsyncSessionState asyncState = new AsyncSessionState(taskId, completedCallback, userState);

                    // The async tracker will make sure the completed event only fires for the very last
                    // async call made. Any previous async calls will be canceled.
                    _AsyncTaskTracker.PerformTask(asyncState, StopApplicationTrackingAsyncPerformTask,
                                                  StopApplicationTrackingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion
    }
}
