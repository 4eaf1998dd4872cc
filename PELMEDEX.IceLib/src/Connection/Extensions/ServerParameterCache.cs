/*
 * Keeps one cache of server parameter values per session, handed out by GetInstance from a
 * weak-reference cache. Each watcher registers its own list of names. Every start, change or stop
 * merges all lists in ReconcileWatchedParameters and then sends the whole merged list to the
 * server in SendRequest, whose response ReadParameters loads into _Params. While watchers exist,
 * change notifications are parsed into the cache and NotifyWatchers passes each watcher only the
 * parameters on its list. GetServerParameters is a separate one-off read that never adds entries;
 * where both locks are taken, _ManagedWatchers is locked before _Params.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    internal class ServerParameterCache
    {
        /// <summary>
        /// These ids are passed to CreateMessage and RegisterMessageHandler; the notification id is
        /// also matched against EventID in HandleChangeNotification.
        /// </summary>
        private const uint GetParametersMessageId = 13;
        private const uint WatchServerParametersMessageId = 14;
        private const uint ServerParametersChangeNotificationMessageId = 9;

        private readonly IceLib.Connection.Session _Session;
        /// <summary>
        /// Keys compare ignoring case. Entries are added only by watch responses and change
        /// notifications, and removed when no watcher names them any more. An existing entry is
        /// updated in place, so arrays handed out earlier see later values.
        /// </summary>
        private readonly Dictionary<string, ServerParameter> _Params = new Dictionary<string, ServerParameter>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each watcher to its own name list, and serves as the lock for all watcher state.
        /// Lookups in these lists use List.Contains, which is case-sensitive, while the merge in
        /// ReconcileWatchedParameters ignores case.
        /// </summary>
        private readonly Dictionary<IceLib.Connection.Extensions.ServerParameters, List<string>> _ManagedWatchers = new Dictionary<IceLib.Connection.Extensions.ServerParameters, List<string>>();
        /// <summary>
        /// Holds the merged names as last sent to the server. It is replaced whole and never
        /// changed in place. It starts empty, so the first reconcile reports every name as added.
        /// </summary>
        private string[] _WatchedParameters = new string[0];
        /// <summary>
        /// Holds one ServerParameterCache per session, keyed by the session object.
        /// </summary>
        private static ManagedWeakReferenceCache<IceLib.Connection.Session, ServerParameterCache> _ServerParameterCaches = new ManagedWeakReferenceCache<IceLib.Connection.Session, ServerParameterCache>(IceLib.Internal.TraceTopics.Session);
        private readonly static ReaderWriterLock _ServerParameterCachesLock = new ReaderWriterLock();

        /// <summary>
        /// The constructor is private, so instances come only from GetInstance, which keeps one per
        /// session.
        /// </summary>
        private ServerParameterCache(IceLib.Connection.Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            _Session = session;
        }

        /// <summary>
        /// Returns the cache tied to this session, building it on the first call. Later calls with
        /// the same session get the same instance for as long as the weak cache still holds it.
        /// </summary>
        public static ServerParameterCache GetInstance(IceLib.Connection.Session session)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(session))
            {
                Guard.ArgumentNotNull(session, "session");

                IceLib.Internal.TraceTopics.Session.note("Invoked.");

                return _ServerParameterCaches.GetOrCreate(session, () => new ServerParameterCache(session));
            }
        }

        public IceLib.Connection.Session Session
        {
            get { return _Session; }
        }

        /// <summary>
        /// Sends the names in a GetParameters message and parses the reply without adding new
        /// entries to _Params. Names already cached still have their shared objects updated in
        /// place. Throws if the names are null or empty or the connection is not up, and traces
        /// every exception before rethrowing it.
        /// </summary>
        public ServerParameter[] GetServerParameters(string[] serverParameterNames)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    IceLib.Internal.TraceTopics.Session.note(
                        "[{}]",
                        IceLib.Internal.StreamHelpers.TraceArray("serverParameterNames=", serverParameterNames, null));
                    
                    Guard.ArgumentCollectionNotNullOrEmpty(serverParameterNames, "serverParameterNames");

                    // The state is checked before a message is built, so a dropped connection
                    // fails fast with a localized error.
                    if (_Session.ConnectionState != ConnectionState.Up)
                    {
                        throw new IceLibException(Localization.LoadString(_Session, "NO_SESSION_ERROR"));
                    }

                    ThinBridge.Message request = _Session.CreateMessage(GetParametersMessageId);
                    request.Payload.Writer.Write(serverParameterNames);

                    ThinBridge.Message response = _Session.SendMessageAndThrowIfError(request);

                    // Passing false means names not yet cached come back as fresh objects that the
                    // cache does not keep.
                    return ReadParameters(response, false);
                }
                catch (Exception e)
                {
                    IceLib.Internal.TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Registers the change handler when the first watcher appears and deregisters it once the
        /// last one is gone. It then sends the full merged list, not the difference. For example,
        /// with watchers A [x] and B [y], adding C [z] sends x, y, z.
        /// </summary>
        private void SendRequest(bool watchOn, string[] unionParams, ICollection<string> addedParams, List<string> removedParams)
        {
            // The count is 1 here right after StartWatching has added the first watcher to an
            // empty map.
            if (watchOn && _ManagedWatchers.Count == 1)
            {
                EventHandler<IceLib.Internal.MessageReceivedEventArgs> handler = HandleChangeNotification;

                _Session.RegisterMessageHandler(ServerParametersChangeNotificationMessageId, handler);
            }
            else if (!watchOn && _ManagedWatchers.Count == 0)
            {
                EventHandler<IceLib.Internal.MessageReceivedEventArgs> handler = HandleChangeNotification;

                _Session.DeregisterMessageHandler(ServerParametersChangeNotificationMessageId, handler);
            }

            // If nothing was added and the session is down, the method returns without sending.
            // StopWatching on a dropped connection therefore still updates local state and removes
            // the handler. If names were added, the request is sent whatever the state.
            if (addedParams == null || addedParams.Count == 0)
            {
                if (_Session.ConnectionState != ConnectionState.Up)
                {
                    IceLib.Internal.TraceTopics.Session.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return;
                }
            }

            ThinBridge.Message request = _Session.CreateMessage(WatchServerParametersMessageId);
            request.Payload.Writer.Write(watchOn);
            if (unionParams != null && unionParams.Length != 0)
            {
                request.Payload.Writer.Write(unionParams);
            }
            else
            {
                // An empty merged list goes out as a single integer zero in place of the name
                // array.
                request.Payload.Writer.Write(0);
            }

            ThinBridge.Message response = _Session.SendMessageAndThrowIfError(request);

            // Only a watch-on request with names produces a parameter list worth reading. It is
            // read with updateCache true, so newly watched names enter _Params before
            // StartWatching looks them up.
            if (watchOn && unionParams != null && unionParams.Length != 0)
            {
                ReadParameters(response, true);
            }
        }

        /// <summary>
        /// A null name asks only whether the watcher is registered at all. A given name must match
        /// the stored list with the same case.
        /// </summary>
        public bool IsWatching(IceLib.Connection.Extensions.ServerParameters watcher, string serverParamName)
        {
            List<string> watchedParams;

            lock (_ManagedWatchers)
            {
                if (!_ManagedWatchers.TryGetValue(watcher, out watchedParams))
                {
                    return false;
                }

                return serverParamName == null || watchedParams.Contains(serverParamName); 
            }
        }
        
        /// <summary>
        /// Registers the watcher with its names and throws if it is already registered. Under the
        /// lock it adds the watcher, reconciles and sends. After the lock is released it delivers
        /// the current values of the requested names to this watcher alone, so the callback may
        /// call back into the cache without holding the lock.
        /// </summary>
        public void StartWatching(IceLib.Connection.Extensions.ServerParameters watcher, string[] serverParamNames)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    lock (_ManagedWatchers)
                    {
                        if (_ManagedWatchers.ContainsKey(watcher))
                        {
                            throw new InvalidOperationException(IceLib.Internal.CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        _Session.CheckSession();

                        // The stored list and the initial delivery below both use the array that
                        // ObjectSpec returns.
                        serverParamNames = new ObjectNames<string>(serverParamNames).ObjectSpec;

                        List<string> serverParamNameList = new List<string>(serverParamNames);
                        // The watcher is added before reconciling, so the merge includes its
                        // names. It is also added before SendRequest, so the count check there
                        // sees 1 for a first watcher.
                        _ManagedWatchers.Add(watcher, serverParamNameList);

                        List<string> addedParams;
                        List<string> removedParams;
                        ReconcileWatchedParameters(out addedParams, out removedParams);

                        SendRequest(true, _WatchedParameters, addedParams, removedParams);
                    }

                    if (serverParamNames != null
                        && serverParamNames.Length > 0)
                    {
                        try
                        {
                            // Don't call SelectWatchedParameters because it returns all the server params
                            // We want to "watch" and return only the specified server params
                            int serverParamCount = serverParamNames.Length;
                            ServerParameter[] serverParams = new ServerParameter[serverParamCount];
                            for (int i = 0; i < serverParamCount; i++)
                            {
                                // Each name is expected in _Params after the watch response. If
                                // one is missing, NotCachedException propagates after the watcher
                                // is already registered.
                                serverParams[i] = GetCachedServerParameter(serverParamNames[i]);
                            }

                            ServerParametersChangedEventArgs serverParameterEvent = new ServerParametersChangedEventArgs(serverParams);
                            watcher.OnServerParametersChanged(serverParameterEvent);
                        }
                        catch (Exception e)
                        {
                            IceLib.Internal.TraceTopics.Session.exception(e);
                            throw;
                        }
                    }
                }
                catch (Exception e)
                {
                    IceLib.Internal.TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// With replaceExisting set, the list becomes exactly the names to add, and the names to
        /// remove are ignored. Otherwise both arrays are merged into the existing list: [a,b] plus
        /// [b,c] minus [a] gives [b,c]. Then it reconciles and sends, and delivers values for every
        /// name in the add array.
        /// </summary>
        public void ChangeWatchedParameters(IceLib.Connection.Extensions.ServerParameters watcher, string[] serverParameterNamesToAdd, string[] serverParameterNamesToRemove, bool replaceExisting)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    lock (_ManagedWatchers)
                    {
                        if (!_ManagedWatchers.ContainsKey(watcher))
                        {
                            throw new InvalidOperationException(IceLib.Internal.CommonResourceStrings.ObjectNotWatched());
                        }

                        _Session.CheckSession();

                        List<string> watchedParamList;
                        if (replaceExisting)
                        {
                            // Don't call the ObjectNames helper here because we need to add all the final server params
                            if (serverParameterNamesToAdd == null)
                            {
                                watchedParamList = new List<string>();
                            }
                            else
                            {
                                watchedParamList = new List<string>(serverParameterNamesToAdd);
                            }
                        }
                        else
                        {
                            // The stored list itself is edited in place. The assignment below
                            // stores the same object again.
                            watchedParamList = _ManagedWatchers[watcher];
                            if (serverParameterNamesToAdd != null)
                            {
                                foreach (string serverParamName in serverParameterNamesToAdd)
                                {
                                    if (!watchedParamList.Contains(serverParamName))
                                    {
                                        watchedParamList.Add(serverParamName);
                                    }
                                }
                            }
                            if (serverParameterNamesToRemove != null)
                            {
                                foreach (string serverParamName in serverParameterNamesToRemove)
                                {
                                    if (watchedParamList.Contains(serverParamName))
                                    {
                                        watchedParamList.Remove(serverParamName);
                                    }
                                }
                            }
                        }

                        // In the replace case this swaps the new list in for the old one.
                        _ManagedWatchers[watcher] = watchedParamList;

                        List<string> addedParams;
                        List<string> removedParams;
                        ReconcileWatchedParameters(out addedParams, out removedParams);

                        SendRequest(true, _WatchedParameters, addedParams, removedParams);
                    }

                    if (serverParameterNamesToAdd != null
                        && serverParameterNamesToAdd.Length > 0)
                    {
                        try
                        {
                            // Don't call SelectWatchedParameters because it returns all the server params
                            // We want to "watch" and return only the specified server params
                            int serverParamCount = serverParameterNamesToAdd.Length;
                            ServerParameter[] serverParams = new ServerParameter[serverParamCount];
                            for (int i = 0; i < serverParamCount; i++)
                            {
                                // This includes names that were already watched before the call,
                                // since the whole add array is delivered.
                                serverParams[i] = GetCachedServerParameter(serverParameterNamesToAdd[i]);
                            }
                            ServerParametersChangedEventArgs serverParameterEvent = new ServerParametersChangedEventArgs(serverParams);
                            watcher.OnServerParametersChanged(serverParameterEvent);
                        }
                        catch (Exception e)
                        {
                            IceLib.Internal.TraceTopics.Session.exception(e);
                            throw;
                        }
                    }
                }
                catch (Exception e)
                {
                    IceLib.Internal.TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the watcher and reconciles, which drops cached values no remaining watcher
        /// names. It then sends a watch-off request carrying the remaining merged list, and throws
        /// if the watcher was not registered.
        /// </summary>
        public void StopWatching(IceLib.Connection.Extensions.ServerParameters watcher)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    lock (_ManagedWatchers)
                    {
                        List<string> addedParams;
                        List<string> removedParams;

                        if (_ManagedWatchers.ContainsKey(watcher))
                        {
                            _ManagedWatchers.Remove(watcher);

                            ReconcileWatchedParameters(out addedParams, out removedParams);
                        }
                        else
                        {
                            throw new InvalidOperationException(IceLib.Internal.CommonResourceStrings.ObjectNotWatched());
                        }

                        // A watch-off response is not read, so nothing is added to the cache here.
                        SendRequest(false, _WatchedParameters, addedParams, removedParams);
                    }
                }
                catch (Exception e)
                {
                    IceLib.Internal.TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Expects an int32 count, then for each entry a name string, an int32 flag and a value
        /// string. Returns every entry in wire order. Existing cache entries are updated whatever
        /// updateCache is, and new ones are stored only when it is true. The trace text is built
        /// only when note-level tracing is on.
        /// </summary>
        private ServerParameter[] ReadParameters(ThinBridge.Message response, bool updateCache)
        {
            int serverParamCount = response.Payload.Reader.ReadInt32();
            List<ServerParameter> serverParameters = new List<ServerParameter>();

            StringBuilder sb = null;
            bool shouldTrace = IceLib.Internal.TraceTopics.Session.should_trace(I3Trace.TraceLevel_Note);
            bool hasDefault;
            string value;
            
            if(shouldTrace)
            {
                sb = new StringBuilder();
            }
            
            for (int i = 0; i < serverParamCount; i++)
            {
                string name = response.Payload.Reader.ReadString();
                // Any flag value other than 1 counts as no value defined.
                hasDefault = response.Payload.Reader.ReadInt32() == 1;
                value = response.Payload.Reader.ReadString();

                if(shouldTrace)
                {
                    if(hasDefault)
                    {
                        sb.AppendFormat("'{0}' = '{1}'", name, value);
                        sb.AppendLine();
                    }
                    else
                    {
                        sb.AppendFormat("'{0}' = [not defined]", name);
                        sb.AppendLine();
                    }
                }

                ServerParameter serverParam;
                // The lock is taken per entry, so readers of _Params are not held up for the whole
                // parse.
                lock (_Params)
                {
                    if (_Params.TryGetValue(name, out serverParam))
                    {
                        serverParam.Update(hasDefault, value);
                    }
                    else
                    {
                        serverParam = new IceLib.Connection.Extensions.ServerParameter(name, hasDefault, value);
                        if (updateCache)
                        {
                            _Params.Add(name, serverParam);
                        }
                    }
                    serverParameters.Add(serverParam);
                }
            }

            if(shouldTrace)
            {
                IceLib.Internal.TraceTopics.Session.note(
                    "Server parameters received: count={}\n{}",
                    serverParamCount,
                    sb.ToString());
            }

            serverParamCount = serverParameters.Count;
            ServerParameter[] retVal = new ServerParameter[serverParamCount];
            serverParameters.CopyTo(retVal);

            return retVal;
        }

        /// <summary>
        /// Handles only the notification id. With no watchers the payload is not even parsed. The
        /// cache update runs under the _ManagedWatchers lock so it cannot interleave with a
        /// reconcile. Watchers are notified after that lock is released.
        /// </summary>
        private void HandleChangeNotification(object sender, IceLib.Internal.MessageReceivedEventArgs e)
        {
            ServerParameter[] changedParameters;

            using (IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (IceLib.Internal.TraceTopics.Session.scope())
                {
                    IceLib.Internal.TraceTopics.Session.status(
                        "EventID={}",
                        e.Message.EventID);
                    
                    switch (e.Message.EventID)
                    {
                        case ServerParametersChangeNotificationMessageId:
                            lock (_ManagedWatchers)
                            {
                                if (0 == _ManagedWatchers.Count)
                                {
                                    IceLib.Internal.TraceTopics.Session.note(
                                        "No watchers for server parameters change, ignoring...");

                                    return;
                                }

                                changedParameters = ReadParameters(e.Message, true);
                            }

                            NotifyWatchers(changedParameters);

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each watcher gets the updated parameters that appear on its own list, and a watcher with
        /// no matches gets no callback. For example, an update of x and y sends [y] to a watcher
        /// that wants [y,z].
        /// </summary>
        private void NotifyWatchers(IEnumerable<ServerParameter> updatedParameters)
        {
            if (updatedParameters == null)
            {
                return;
            }

            IDictionary<IceLib.Connection.Extensions.ServerParameters, List<string>> targetWatchers;
            lock (_ManagedWatchers)
            {
                // A snapshot is taken so callbacks run without the lock and may add or remove
                // watchers while the loop goes on. The name lists are copied as well.
                targetWatchers = new Dictionary<IceLib.Connection.Extensions.ServerParameters, List<string>>();
                foreach (KeyValuePair<IceLib.Connection.Extensions.ServerParameters, List<string>> pair in _ManagedWatchers)
                {
                    targetWatchers.Add(pair.Key, new List<string>(pair.Value));
                }
            }

            foreach (IceLib.Connection.Extensions.ServerParameters watcher in targetWatchers.Keys)
            {
                List<string> desiredParams = targetWatchers[watcher];
                ServerParameter[] intersection = GetIntersection(desiredParams, updatedParameters);
                if (intersection.Length > 0)
                {
                    ServerParametersChangedEventArgs e = new ServerParametersChangedEventArgs(intersection);
                    watcher.OnServerParametersChanged(e);
                }
            }
        }

        /// <summary>
        /// The lookup ignores case. A name absent from the cache throws NotCachedException with the
        /// session's culture rather than returning null.
        /// </summary>
        public ServerParameter GetCachedServerParameter(string parameterName)
        {
            ServerParameter retVal;
            lock (_Params)
            {
                if (!_Params.TryGetValue(parameterName, out retVal))
                {
                    throw new NotCachedException(_Session.CultureInfo, parameterName);
                }
            }
            return retVal;
        }

        public List<ServerParameter> GetCachedServerParameters(IceLib.Connection.Extensions.ServerParameters watcher)
        {
            List<string> targetParams;
            // This takes the _ManagedWatchers lock, then the _Params lock. Names a watcher
            // wants but the cache lacks are left out silently.
            lock (_ManagedWatchers)
            lock (_Params)
            {
                // Results follow the order of the watcher's list. An unregistered watcher throws
                // InvalidOperationException.
                if (_ManagedWatchers.TryGetValue(watcher, out targetParams))
                {
                    List<ServerParameter> retVal = new List<ServerParameter>();
                    foreach (string paramName in targetParams)
                    {
                        ServerParameter retrieved;
                        if (_Params.TryGetValue(paramName, out retrieved))
                        {
                            retVal.Add(retrieved);
                        }
                    }
                    return retVal;
                }
                else
                {
                    throw new InvalidOperationException(IceLib.Internal.CommonResourceStrings.ObjectNotWatched());
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String,System.String)", Justification = "Already comparing with StringComparison.OrdinalIgnoreCase")]
        private static bool ContainsParameterName(IEnumerable<string> paramNames, string target)
        {
            // A null name list matches nothing.
            if (null == paramNames)
            {
                return false;
            }

            foreach (string lhs in paramNames)
            {
                if (string.Equals(lhs, target, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String,System.String)", Justification = "Already comparing with StringComparison.OrdinalIgnoreCase")]
        private static ServerParameter[] GetIntersection(IEnumerable<string> paramNames1, IEnumerable<ServerParameter> serverParams)
        {
            List<ServerParameter> retVal = new List<ServerParameter>();
            foreach (ServerParameter rhs in serverParams)
            {
                if (ContainsParameterName(paramNames1, rhs.Name))
                {
                    retVal.Add(rhs);
                }
            }
            ServerParameter[] retArray = new ServerParameter[retVal.Count];
            retVal.CopyTo(retArray);
            return retArray;
        }

        /// <summary>
        /// Builds the merged, case-insensitive set of all watchers' names. addedParams gets names
        /// missing from _WatchedParameters, and removedParams gets old names no longer wanted.
        /// Removed names are also dropped from _Params. Both outputs stay null rather than empty
        /// when there is nothing to report. For example, old [a,b] and wanted [B,c] give added [c]
        /// and removed [a], and leave the new list [B,c].
        /// </summary>
        private void ReconcileWatchedParameters(out List<string> addedParams, out List<string> removedParams)
        {
            Dictionary<string, ServerParameter> masterList;
            
			// Callers already hold this lock, and C# locks are re-entrant, so taking it again does
			// not block.
			lock (_ManagedWatchers)
			{
				List<string> watchedObjectList;

				masterList = new Dictionary<string, ServerParameter>(StringComparer.OrdinalIgnoreCase);

				foreach (IceLib.Connection.Extensions.ServerParameters watcher in _ManagedWatchers.Keys)
				{
					watchedObjectList = _ManagedWatchers[watcher];
					foreach (string serverParam in watchedObjectList)
					{
						if (false == masterList.ContainsKey(serverParam))
						{
							// Only the keys matter. The dictionary works as a case-insensitive set
							// of names, and its values stay null.
							masterList.Add(serverParam, null);
						}
					}
				}

				addedParams = null;
				foreach (string newKey in masterList.Keys)
				{
					string paramName1 = newKey;
					if (-1 == Array.FindIndex<string>(_WatchedParameters, delegate(string findString)
						{
							return string.Equals(findString, paramName1, StringComparison.OrdinalIgnoreCase);
						}))
					{
						if (null == addedParams)
						{
							addedParams = new List<string>();
						}
                        addedParams.Add(newKey);
					}
				}

				removedParams = null;
				foreach (string oldKey in _WatchedParameters)
				{
					if (false == masterList.ContainsKey(oldKey))
					{
						if (null == removedParams)
						{
							removedParams = new List<string>();
						}
						removedParams.Add(oldKey);

                        // This nests the _Params lock inside _ManagedWatchers, the same order
                        // GetCachedServerParameters uses.
                        lock (_Params)
                        {
                            if (_Params.ContainsKey(oldKey))
                            {
                                _Params.Remove(oldKey);
                            }
                        }
					}
				}

				// The array is replaced only after both differences are computed, because they
				// compare against the old contents.
				_WatchedParameters = new string[masterList.Count];
				masterList.Keys.CopyTo(_WatchedParameters, 0);
			}
        }
    }
}
