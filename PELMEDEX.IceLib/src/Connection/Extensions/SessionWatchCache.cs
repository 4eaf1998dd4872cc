/*
 * Keeps one shared cache of session watches for each Session. The cache records which watcher
 * objects watch which user, station or machine watch ids, and the SessionWatchSettings the server
 * last reported for each id. StartWatching, ChangeWatch and StopWatching compare the union of all
 * watchers' ids before and after a change, so the server is asked to start or stop only the ids
 * that no other watcher still needs; ids that are already watched are answered from the cache.
 * RequestSessionWatches groups ids by type prefix, sends one request per type and parses each
 * reply into the cache. Server notifications about changed, added or removed sessions arrive
 * through HandleChangeNotification, update the cache and are passed on to each matching watcher;
 * when both locks are held, the _Watchers lock is taken before the _WatchedObjects lock, and
 * server requests and watcher callbacks run outside the _Watchers lock.
 */
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Instances are created only through GetInstance, because the constructor is private, so every
    /// caller working with the same Session shares one set of watcher registrations and one
    /// settings cache.
    /// </summary>
    class SessionWatchCache
    {

        #region Inner Types

        /// <summary>
        /// Wire values for the watch type. GetSessionWatchSettings reads them as a raw Int32 and
        /// ToSessionWatchType maps them to the public SessionWatchType.
        /// </summary>
        internal enum InternalSessionWatchType
        {
            User = 0,
            Station = 1,
            Machine = 2
        }

        /// <summary>
        /// Station kind codes read from each settings record. GetSessionWatchSettings uses them to
        /// choose which StationSettings subclass to build.
        /// </summary>
        internal enum InternalStationType
        {
            Invalid = 0,
            ConfiguredRemote = 1,
            DynamicRemote = 2,
            Workstation = 3,
            Stationless = 160
        }

        #endregion

        #region Members

        /// <summary>
        /// Static map from Session to its cache, shared by every instance. GetInstance looks a
        /// session up here and has an entry created on first use.
        /// </summary>
        private static readonly ManagedWeakReferenceCache<Session, SessionWatchCache> _SessionWatchCaches = new ManagedWeakReferenceCache<Session, SessionWatchCache>(TraceTopics.Session);
        private readonly Session _Session;
        /// <summary>
        /// Maps a watch id string to the settings records currently known for it. An entry with an
        /// empty list means the id is watched but no session has been reported for it yet.
        /// HandleUserSessionAdded only appends to ids that already have an entry. Keys compare
        /// ignoring case under the current culture.
        /// </summary>
        private readonly Dictionary<string, List<SessionWatchSettings>> _WatchedObjects = new Dictionary<string, List<SessionWatchSettings>>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Maps a watcher object to the set of watch id strings it asked for. Several watchers may
        /// list the same id, and the union of all sets is what the server has been asked to watch.
        /// Access is guarded by locking this dictionary itself.
        /// </summary>
        private readonly Dictionary<object, ObjectNames<string>> _Watchers = new Dictionary<object, ObjectNames<string>>();
        private static readonly ReaderWriterLock _SessionWatchCachesLock = new ReaderWriterLock();

        #endregion
        #region Private functions
        #region Construction and Initialization

        /// <summary>
        /// The notification handler is registered at once, so notifications can reach this cache
        /// before any watcher exists. HandleChangeNotification drops them while WatchCount is zero.
        /// </summary>
        private SessionWatchCache(Session session)
        {
            _Session = session;
            RegisterEventHandlers();
        }

        /// <summary>
        /// One delegate serves all three notifier ids; HandleChangeNotification tells them apart by
        /// the message's EventID.
        /// </summary>
        private void RegisterEventHandlers()
        {
            var handler = new EventHandler<MessageReceivedEventArgs>(HandleChangeNotification);
            _Session.RegisterMessageHandler((uint)NotifierIDs.nidSessionWatchedUserSessionChanged, handler);
            _Session.RegisterMessageHandler((uint)NotifierIDs.nidSessionWatchedUserSessionAdded, handler);
            _Session.RegisterMessageHandler((uint)NotifierIDs.nidSessionWatchedUserSessionRemoved, handler);
        }

        /// <summary>
        /// Looks up the cache for this session in the shared static map, or creates it there.
        /// Constructing a cache also registers its message handlers on the session.
        /// </summary>
        public static SessionWatchCache GetInstance(Session session)
        {
            using (TraceContext.SessionIdFromSession(session))
            {
                Guard.ArgumentNotNull(session, "session");

                TraceTopics.Session.note("Invoked.");

                SessionWatchCache existingCache = _SessionWatchCaches.GetOrCreate(session, () => new SessionWatchCache(session));

                return existingCache;
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Counts registered watchers, not watched ids. HandleChangeNotification uses a count of
        /// zero to skip notifications.
        /// </summary>
        public int WatchCount
        {
            get
            {
                int returnValue;

                lock (_Watchers)
                {
                    returnValue = _Watchers.Count;
                }

                return returnValue;
            }
        }

        public Session Session
        {
            get { return _Session; }
        }

        #endregion

        #region ChangeWatch

        /// <summary>
        /// Edits or replaces the ids of a watcher that is already registered and returns the
        /// settings for the ids it now watches. With replaceExisting, the watcher's set becomes
        /// exactly sessionWatchIdsToAdd (empty if null) and sessionWatchIdsToRemove is ignored.
        /// Otherwise the adds are appended to the old set and the removes are then subtracted.
        /// Throws InvalidOperationException when the watcher was never started.
        /// </summary>
        public ReadOnlyCollection<SessionWatchSettings> ChangeWatch(SessionWatch watcher,
            SessionWatchId[] sessionWatchIdsToAdd,
            SessionWatchId[] sessionWatchIdsToRemove,
            bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(watcher, "watcher");

                    {
                        ObjectNames<string> newWatchedObjects;
                        List<SessionWatchSettings> newWatchSettings = new List<SessionWatchSettings>();
                        List<SessionWatchSettings> cachedWatchSettings = new List<SessionWatchSettings>();
                        string[] objectsToRemove;
                        string[] objectsToAdd;

                        // The whole before/after diff is computed under the _Watchers lock, so no
                        // other watcher can change the union between the two snapshots. The server
                        // call below runs only after the lock is released.
                        lock (_Watchers)
                        {
                            ObjectNames<string> oldWatchedObjects;

                            if (!_Watchers.TryGetValue(watcher, out oldWatchedObjects))
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                            }

                            ObjectNames<string> originalWatchedObjects;

                            //
                            // Get all the session watch Ids being watched from watch objects
                            // since this watcher and other watcher may be watching the same SessionWatchId.
                            //
                            _Session.CheckSession();
                            // Snapshot of the union of all watchers' ids before this watcher's set
                            // changes. It is compared with the union afterwards to find what the
                            // server must start or stop.
                            originalWatchedObjects = GetCurrentlyWatchedObjects();

                            //
                            // Do some basic clean-up of passed-in collections.
                            //
                            if (replaceExisting)
                            {
                                if (sessionWatchIdsToAdd == null)
                                {
                                    // With replaceExisting and nothing to add, the watcher ends up
                                    // watching nothing, so every id that only this watcher had is
                                    // stopped below.
                                    newWatchedObjects = new ObjectNames<string>(StringComparer.InvariantCultureIgnoreCase);
                                }
                                else
                                {
                                    newWatchedObjects = CreateObjectNames(sessionWatchIdsToAdd);
                                }
                            }
                            else
                            {
                                // Append is called for its effect on the set, so the work is done
                                // on a clone rather than on the set still stored for the watcher.
                                newWatchedObjects = oldWatchedObjects.Clone();

                                if (sessionWatchIdsToAdd != null)
                                {
                                    // Add watches
                                    newWatchedObjects.Append(CreateObjectNames(sessionWatchIdsToAdd));
                                }

                                if (sessionWatchIdsToRemove != null)
                                {
                                    // Remove watches
                                    newWatchedObjects = newWatchedObjects.Subtract(CreateObjectNames(sessionWatchIdsToRemove));
                                }
                            }

                            // The watcher's new set is stored before the union is recomputed, so
                            // newTotalWatchedObjects reflects this change.
                            _Watchers[watcher] = newWatchedObjects;

                            ObjectNames<string> newTotalWatchedObjects = GetCurrentlyWatchedObjects();
                            // Ids in the new union that were absent from the old one, i.e. ids no
                            // watcher watched before; only these are sent as additions. Example:
                            // watcher1 has {A} and watcher2 has {B}, so the old union is {A,B}.
                            // Watcher1 replaces its set with {B,C}, making the new union {B,C}, so
                            // this set is {C}.
                            ObjectNames<string> intersection = newTotalWatchedObjects.Subtract(originalWatchedObjects);
                            // Ids in this watcher's new set that someone already watched before
                            // this call. The server is not asked about them, so their settings
                            // come from _WatchedObjects. In the example, {B,C} minus {C} gives
                            // {B}.
                            ObjectNames<string> alreadyWatchedObjects = newWatchedObjects.Subtract(intersection);
                            // Ids that were in the old union but are in no watcher's set now;
                            // these are the only ids the server is told to stop. In the example,
                            // {A,B} minus {B,C} gives {A}.
                            ObjectNames<string> removed = originalWatchedObjects.Subtract(newTotalWatchedObjects);

                            objectsToRemove = removed.ObjectSpec;
                            objectsToAdd = intersection.ObjectSpec;

                            lock (_WatchedObjects)
                            {
                                // Since we may not have made a trip to the server, check to see if we
                                // have a cached SessionWatchSettings that we can return.
                                foreach (string sessionWatchId in alreadyWatchedObjects.ObjectSpec)
                                {
                                    // Ids with no cache entry are skipped, so the cached part of
                                    // the result can have fewer records than the watcher has ids.
                                    if (_WatchedObjects.ContainsKey(sessionWatchId))
                                    {
                                        foreach (SessionWatchSettings cachedSettings in _WatchedObjects[sessionWatchId])
                                        {
                                            cachedWatchSettings.Add(cachedSettings);
                                        }
                                    }
                                }
                            }
                        }

                        // Skips the server round trip when the union did not change, for example
                        // when the watcher only adds ids that others already watch. In that case
                        // only cached settings are returned.
                        if ((objectsToRemove.Length > 0) || (objectsToAdd.Length > 0))
                        {
                            // stoppingWatch is false, so RequestSessionWatches calls CheckSession
                            // and sends the requests instead of working offline.
                            newWatchSettings = ChangeWatchingImpl(objectsToAdd, objectsToRemove, false);
                        }
                        
                        //
                        // Now add the cached SessionWatchSettings that we found for the objects names newly watched.
                        //
                        foreach (SessionWatchSettings watchSettings in cachedWatchSettings)
                        {
                            newWatchSettings.Add(watchSettings);
                        }

                        // Fresh settings from the server come first, followed by cached ones. The
                        // list is wrapped read-only so callers cannot alter it through the result.
                        return new ReadOnlyCollection<SessionWatchSettings>(newWatchSettings);
                    }
                }

                catch (Exception ex)
                {
                    // Failures are traced with the session id and rethrown unchanged. The new set
                    // stored in _Watchers is not restored when a later step throws.
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }
        /// <summary>
        /// Converts ids to their string form for set arithmetic; the resulting set compares names
        /// ignoring case under the invariant culture. A null array throws on Length, so callers
        /// check for null first.
        /// </summary>
        private static ObjectNames<string> CreateObjectNames(SessionWatchId[] sessionWatchIds)
        {
            string[] names = new string[sessionWatchIds.Length];
            int i = 0;
            foreach (SessionWatchId id in sessionWatchIds)
            {
                names[i++] = id.ToString();
            }
            return new ObjectNames<string>(names, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Sends removals before additions, each through RequestSessionWatches. Either array may be
        /// null to skip that half, and StopWatching passes null additions. Only the settings
        /// returned for additions are passed back; the result of the removal call is discarded.
        /// </summary>
        private List<SessionWatchSettings> ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects, bool stoppingWatch)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                List<SessionWatchSettings> newWatchData = new List<SessionWatchSettings>();
                try
                {
                    TraceTopics.Session.status("Invoked [{}]\n[{}]", StreamHelpers.TraceArray("newWatchedObjects=", newWatchedObjects, ","), StreamHelpers.TraceArray("oldWatchedObjects=", oldWatchedObjects, ","));

                    // Clear out objects to remove
                    if (oldWatchedObjects != null)
                    {
                        // A removal deletes the ids' entries from _WatchedObjects whether or not a
                        // message is actually sent.
                        RequestSessionWatches(oldWatchedObjects, false, stoppingWatch);
                    }

                    // Add the new objects
                    if (newWatchedObjects != null)
                    {
                        newWatchData = RequestSessionWatches(newWatchedObjects, true, stoppingWatch);
                    }

                    TraceTopics.Session.note("Success");
                    return newWatchData;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the union of every watcher's id set. Callers that already hold the _Watchers lock
        /// can call it, because lock uses Monitor, which is re-entrant on the same thread.
        /// </summary>
        private ObjectNames<string> GetCurrentlyWatchedObjects()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                try
                {
                    ObjectNames<string> returnWatchedObjects;

                    lock (_Watchers)
                    {
                        // A new set is built on each call, so callers can subtract from the result
                        // without touching any watcher's stored set.
                        returnWatchedObjects = new ObjectNames<string>(StringComparer.InvariantCultureIgnoreCase);

                        foreach (KeyValuePair<object, ObjectNames<string>> watcher in _Watchers)
                        {
                            ObjectNames<string> objectNames = watcher.Value;
                            returnWatchedObjects.Append(objectNames);
                        }
                    }

                    return returnWatchedObjects;

                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        #endregion

        #region StartWatching

        /// <summary>
        /// Returns false for an unknown watcher. A null sessionWatchId asks only whether the
        /// watcher is registered at all; otherwise the id's string form is looked up in the
        /// watcher's set.
        /// </summary>
        public bool IsWatching(SessionWatch watcher, SessionWatchId sessionWatchId)
        {
            ObjectNames<string> watchedObjects;
            bool returnValue;

            lock (_Watchers)
            {
                if (!_Watchers.TryGetValue(watcher, out watchedObjects))
                {
                    return false;
                }
                if (sessionWatchId == null)
                {
                    return true;
                }

                returnValue = watchedObjects.Contains(sessionWatchId.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// Registers a watcher that is not yet known and returns settings for its ids. Ids nobody
        /// watched before are requested from the server, and ids another watcher already has are
        /// answered from _WatchedObjects. Throws InvalidOperationException if the watcher is
        /// already registered; ChangeWatch is the path for altering an existing watcher.
        /// </summary>
        public ReadOnlyCollection<SessionWatchSettings> StartWatching(SessionWatch watcher, SessionWatchId[] sessionWatchIds)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Session.scope())
            {
                // Create a list to hold our return value
                List<SessionWatchSettings> newWatchData = new List<SessionWatchSettings>();
                List<SessionWatchSettings> cachedWatchSettings = new List<SessionWatchSettings>();

                // Copy the inputted ids
                Guard.ArgumentNotNull(sessionWatchIds, "sessionWatchIds");
                // Validation and conversion happen before the try, so a null array or a null
                // element fails without being traced by the catch below.
                string[] watchStrings = new string[sessionWatchIds.Length];
                int i = 0;
                foreach (SessionWatchId id in sessionWatchIds)
                {
                    watchStrings[i++] = id.ToString();
                }

                try
                {
                    Guard.ArgumentNotNull(watcher, "watcher");
                    bool otherWatchersOnSession = false;
                    string[] objectsToAdd;

                    lock (_Watchers)
                    {
                        ObjectNames<string> newWatchedObjects =
                            new ObjectNames<string>(watchStrings, StringComparer.InvariantCultureIgnoreCase);

                        // Union of all watchers' ids before this watcher is added; ids outside it
                        // are the only ones sent to the server.
                        ObjectNames<string> originalWatchedObjects = GetCurrentlyWatchedObjects();

                        // Ids this watcher wants that no one watches yet. Example: others watch
                        // {A,B} and the new watcher asks for {B,C}; this set is {C}, and the next
                        // line yields {B}.
                        ObjectNames<string> intersection =
                            newWatchedObjects.Subtract(originalWatchedObjects);

                        ObjectNames<string> alreadyWatchedObjects = newWatchedObjects.Subtract(intersection);

                        objectsToAdd = intersection.ObjectSpec;

                        //
                        // It is invalid to watch the same thing twice so let the caller know.
                        //
                        if (_Watchers.ContainsKey(watcher))
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        // The duplicate check and CheckSession both run before the watcher is
                        // stored, so if either throws, _Watchers is left as it was.
                        _Session.CheckSession();

                        // Taken before this watcher is stored, so it is true only when some other
                        // watcher already exists. It decides below between starting a fresh watch
                        // and extending the existing one.
                        otherWatchersOnSession = _Watchers.Count > 0;
                        _Watchers[watcher] = newWatchedObjects;

                        // Since we may not have made a trip to the server, check to see if we
                        // have a cached SessionWatchSettings that we can return.
                        lock (_WatchedObjects)
                        {
                            foreach (string sessionWatchId in alreadyWatchedObjects.ObjectSpec)
                            {
                                if (_WatchedObjects.ContainsKey(sessionWatchId))
                                {
                                    foreach (SessionWatchSettings cachedSettings in _WatchedObjects[sessionWatchId])
                                    {
                                        cachedWatchSettings.Add(cachedSettings);
                                    }
                                }
                            }
                        }
                    } // lock (_Watchers)

                    //
                    // Now start watching.
                    //
                    if (otherWatchersOnSession)
                    {
                        // change watching
                        if (objectsToAdd.Length > 0)
                        {
                            // Only additions are sent; the empty removal array gives
                            // RequestSessionWatches nothing to remove. If every id was already
                            // watched, no request is made at all.
                            newWatchData = ChangeWatchingImpl(objectsToAdd, new string[0], false);
                        }
                    }
                    else
                    {
                        // This is the first watcher on this session, so all its ids are new. With
                        // an empty objectsToAdd, StartWatchingImpl still checks the session but
                        // sends no type request.
                        newWatchData = StartWatchingImpl(objectsToAdd);
                    }
                }
                catch (Exception ex)
                {
                    // Exception? Caller has to deal with...
                    TraceTopics.Session.exception(ex);
                    throw;
                }

                //
                // Add the watch settings from the cache.
                //
                foreach (SessionWatchSettings watchSettings in cachedWatchSettings)
                {
                    newWatchData.Add(watchSettings);
                }

                // Server results come first, then the cached settings for ids other watchers
                // already held.
                return new ReadOnlyCollection<SessionWatchSettings>(newWatchData);
            }
        }

        /// <summary>
        /// Unregisters a watcher and tells the server to stop only the ids that no remaining
        /// watcher still lists. Throws InvalidOperationException for an unknown watcher.
        /// </summary>
        public void StopWatching(SessionWatch watcher)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                Guard.ArgumentNotNull(watcher, "watcher");
                try
                {
                    // Stop watching only what is not being watched by other objects
                    bool stopWatchingAll = false;
                    string[] removedObjects = null;
                    ObjectNames<string> originalWatchedObjects = null;

                    lock (_Watchers)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            originalWatchedObjects = _Watchers[watcher];
                            // The watcher is removed first so that the union computed next covers
                            // only the remaining watchers.
                            _Watchers.Remove(watcher);
                        }
                        else
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        ObjectNames<string> finalWatchedObjects = GetCurrentlyWatchedObjects();

                        string[] finalWatchedObjectsStr = finalWatchedObjects.ObjectSpec;
                        // No ids remain in any watcher's set, which includes the case where other
                        // watchers remain but have empty sets. In that case every id this watcher
                        // had is stopped.
                        if ((finalWatchedObjectsStr == null) || (finalWatchedObjectsStr.Length == 0))
                        {
                            stopWatchingAll = true;
                        }
                        else
                        {
                            // Ids that only this watcher had. Example: this watcher had {A,B} and
                            // the remaining union is {B,C}, so only {A} is stopped.
                            ObjectNames<string> removed = originalWatchedObjects.Subtract(finalWatchedObjects);
                            removedObjects = removed.ObjectSpec;
                        }
                    }

                    // Both paths pass stoppingWatch as true, so while the connection is not up the
                    // cache entries are cleared locally and no server message is sent.
                    if (stopWatchingAll)
                    {
                        StopWatchingImpl(originalWatchedObjects.ObjectSpec);
                    }
                    else
                    {
                        if (removedObjects != null && removedObjects.Length > 0)
                        {
                            ChangeWatchingImpl(null, removedObjects, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends additions only. stoppingWatch is false, so the session is checked and the requests
        /// are sent.
        /// </summary>
        private List<SessionWatchSettings> StartWatchingImpl(string[] objectNames)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                List<SessionWatchSettings> watchData = new List<SessionWatchSettings>();
                try
                {
                    TraceTopics.Session.status("Invoked [{}]", StreamHelpers.TraceArray("newWatchedObjects=", objectNames, ","));
                    watchData = RequestSessionWatches(objectNames, true, false);
                    TraceTopics.Session.note("Success");
                    return watchData;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        #endregion

        /// <summary>
        /// This reads _WatchedObjects under its own lock, taken inside the _Watchers lock. Ids
        /// with no cached list contribute nothing.
        /// </summary>
        public ReadOnlyCollection<SessionWatchSettings> GetWatchedObjects(SessionWatch watcher)
        {
            List<SessionWatchSettings> sessionWatchSettings = new List<SessionWatchSettings>();

            lock (_Watchers)
            {
                ObjectNames<string> watchedObjects;
                if (!_Watchers.TryGetValue(watcher, out watchedObjects))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                lock (_WatchedObjects)
                {
                    // Only this watcher's own ids are read, though their cached records may have
                    // been filled by requests made for other watchers.
                    foreach (string objName in watchedObjects.Names)
                    {
                        List<SessionWatchSettings> thisSettings;
                        if (_WatchedObjects.TryGetValue(objName, out thisSettings))
                        {
                            sessionWatchSettings.AddRange(thisSettings);
                        }
                    }
                }
            }

            return sessionWatchSettings.AsReadOnly();
        }

        #region Event handlers and supporting types

        /// <summary>
        /// Values outside the enum map to User with a warning instead of throwing, so one bad
        /// record does not abort reading a reply.
        /// </summary>
        private static SessionWatchType ToSessionWatchType(
            InternalSessionWatchType internalSessionWatchType)
        {
            switch (internalSessionWatchType)
            {
                case InternalSessionWatchType.User:
                    return SessionWatchType.User;
                case InternalSessionWatchType.Station:
                    return SessionWatchType.Station;
                case InternalSessionWatchType.Machine:
                    return SessionWatchType.Machine;
                default:
                    {
                        TraceTopics.Session.warning("Unknown internal session watch type enumeration value of {}",
                            (int)internalSessionWatchType);
                    }
                    return SessionWatchType.User;
            }
        }

        /// <summary>
        /// Reads one settings record from the reader's current position. Every field must be read,
        /// in exactly this order and including the discarded control flags, because the request
        /// helpers read several records back to back from the same reader.
        /// </summary>
        public static SessionWatchSettings GetSessionWatchSettings(NotifierReader reader)
        {
            SessionWatchSettings settings = new SessionWatchSettings();

            string username = reader.ReadString();
            string stationName = reader.ReadString();
            string machineName = reader.ReadString();

            // Extended info
            string applicationName = reader.ReadString();
            string isoLanguage = reader.ReadString();

            // Unknown class of service or device type values fall back to General with a warning.
            ClassOfService classOfService = FromInternalClassOfService((InternalClassOfService)reader.ReadInt32());
            DeviceType deviceType = FromInternalDeviceType((InternalDeviceType)reader.ReadInt32());
            uint sessionType = reader.ReadUInt32();

            int mediaSupported = reader.ReadInt32();

            InternalStationType internalStationType = (InternalStationType)reader.ReadInt32();
            string currentUserExtension = reader.ReadString();

            //
            // Did we win the auto-answer session election or not?
            //
            bool won = reader.ReadBoolean();

            // Control Flags
            reader.ReadBoolean();

            // Read as a raw Int32 and cast later; ToSessionWatchType handles values outside the
            // enum.
            int iSessionWatchType = reader.ReadInt32();
            string sessionWatchId = reader.ReadString();

            //
            // Map the received bits to the supported media.
            //
            SupportedMedia supportedMedia = StationSettings.ToSupportedMedia(mediaSupported);

            // Only 0, 1, 2 and 4 are mapped; 3 and any other value become Unknown with a warning.
            switch (sessionType)
            {
                case 0:
                    settings.SessionType = SessionType.Unknown;
                    break;

                case 1:
                    settings.SessionType = SessionType.FullClient;
                    break;

                case 2:
                    settings.SessionType = SessionType.Restricted;
                    break;

                case 4:
                    settings.SessionType = SessionType.Stationless;
                    break;

                default:
                    settings.SessionType = SessionType.Unknown;
                    TraceTopics.Session.warning(
                        "Invalid sessionType received {}, defaulting to SessionType.Unknown",
                        sessionType);
                    break;
            }

            StationSettings stationSettings;
            // Construct the station info
            switch (internalStationType)
            {
                // Each station kind builds its own StationSettings subclass. Only DynamicRemote
                // uses the auto-answer election flag, and only ConfiguredRemote uses the current
                // user extension.
                case InternalStationType.Invalid:
                    TraceTopics.Session.warning("invalid stationType received, defaulting to StationlessSettings.");
                    stationSettings = new StationlessSettings();
                    break;

                case InternalStationType.ConfiguredRemote:
                    stationSettings = new RemoteStationSettings(stationName, supportedMedia, currentUserExtension);
                    break;

                case InternalStationType.DynamicRemote:
                    stationSettings = new RemoteNumberSettings(supportedMedia, stationName, won);
                    break;

                case InternalStationType.Workstation:
                    stationSettings = new WorkstationSettings(stationName, supportedMedia);
                    break;

                case InternalStationType.Stationless:
                    stationSettings = new StationlessSettings();
                    break;

                default:
                {
                    TraceTopics.Session.warning(
                        "unknown stationType received - stationType = {}, stationName = '{}'",
                        internalStationType,
                        stationName);

                    // For an unknown station kind, an empty station name yields
                    // WorkstationSettings with that empty name, and any other name yields
                    // StationlessSettings.
                    if (stationName == string.Empty)
                    {
                        TraceTopics.Session.warning("defaulting to WorkstationSettings");
                        stationSettings = new WorkstationSettings(stationName, supportedMedia);
                    }
                    else
                    {
                        TraceTopics.Session.warning("defaulting to StationlessSettings");
                        stationSettings = new StationlessSettings();
                    }
                }
                    break;
            }

            settings.StationSettings = stationSettings;

            // SessionType and StationSettings are already set above; the remaining fields go into
            // a new SessionSettings.
            settings.SessionSettings = new SessionSettings();
            settings.UserName = username;

            settings.SessionSettings.ApplicationName = applicationName;
            settings.SessionSettings.ClassOfService = classOfService;
            settings.SessionSettings.DeviceType = deviceType;
            settings.SessionSettings.IsoLanguage = isoLanguage;
            settings.SessionSettings.MachineName = machineName;

            // The record's watch id is rebuilt from the type and id string read from the wire. The
            // request helpers use its string form as the cache key.
            SessionWatchType type = ToSessionWatchType((InternalSessionWatchType)iSessionWatchType);
            settings.SessionWatchId = new SessionWatchId(type, sessionWatchId);

            return settings;
        }

        /// <summary>
        /// Writes the payload as the watch flag, then the number of ids in the list, then for each
        /// id the second ':'-separated segment of its string. Example: "prefix:name" writes "name".
        /// A string with fewer than two non-empty segments writes nothing. Returns the reply
        /// obtained through SendMessageAndThrowIfError.
        /// </summary>
        private Message SendSessionWatchRequest(List<string> watchStrings, bool bWatch, Message request)
        {
            request.Payload.Writer.Write(bWatch);

            request.Payload.Writer.Write(watchStrings.Count);

            foreach (string watchStr in watchStrings)
            {
                string[] splitString = watchStr.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (splitString.Length > 1)
                {
                    request.Payload.Writer.Write(splitString[1]);
                }
            }

            return _Session.SendMessageAndThrowIfError(request);
        }

        /// <summary>
        /// When sendMessage is true, sends one user-type request covering all listed ids. If the
        /// call is a watch and a message was sent, the reply is a count followed by that many
        /// settings records; each valid record is cached under its own watch id and added to
        /// watchedUserData. In every other case the listed ids' cache entries are deleted, and any
        /// reply is not read.
        /// </summary>
        private void RequestUserSessionWatches(List<string> usersToWatch, List<SessionWatchSettings> watchedUserData, bool bWatch, bool sendMessage)
        {
            TraceTopics.Session.status("Invoked. [{}]\nbWatch={}\nsendMessage={}",
                StreamHelpers.TraceArray("usersToWatch=", usersToWatch.ToArray(), null), bWatch, sendMessage);

            Message responseMessage = null;

            if (sendMessage)
            {
                Message request = _Session.CreateMessage((ushort)RequestIDs.ridSessionWatchUserSession);
                responseMessage = SendSessionWatchRequest(usersToWatch, bWatch, request);
            }
            // Only a watch request that was actually sent has a reply to parse. Removals and
            // unsent requests go to the else branch.
            if (bWatch && sendMessage != false)
            {
                //
                // Add all cached watch settings to a list.
                //
                NotifierReader reader = responseMessage.Payload.Reader;
                // The reply's first field is the number of settings records that follow it.
                int userDataCount = reader.ReadInt32();
                lock (_WatchedObjects)
                {
                    // Every requested id gets an entry even when the server reports no session for
                    // it, so that later added notifications for that id are cached;
                    // HandleUserSessionAdded only appends to existing entries.
                    foreach (string userToWatch in usersToWatch)
                    {
                        if (!_WatchedObjects.ContainsKey(userToWatch))
                        {
                            _WatchedObjects[userToWatch] = new List<SessionWatchSettings>();
                        }
                    }

                    // Records are keyed by the id inside each record, not by the requested id, so
                    // a record whose id string matches no requested id gets an entry of its own.
                    for (int i = 0; i < userDataCount; i++)
                    {
                        SessionWatchSettings nextSessionData = GetSessionWatchSettings(reader);
                        string strWatchId = nextSessionData.SessionWatchId.ToString();

                        if (!_WatchedObjects.ContainsKey(strWatchId))
                        {
                            _WatchedObjects[strWatchId] = new List<SessionWatchSettings>();
                        }

                        // An invalid record still leaves an entry for its id but is neither cached
                        // nor returned.
                        if (nextSessionData.IsValid())
                        {
                            _WatchedObjects[strWatchId].Add(nextSessionData);
                            watchedUserData.Add(nextSessionData);
                        }
                        else
                        {
                            TraceTopics.Session.note("User session watch {} is invalid, skipping adding it to cache.", nextSessionData.SessionWatchId);
                        }
                    }
                }
            }
            else
            {
                // Clear user information
                lock (_WatchedObjects)
                {
                    // Dictionary.Remove just returns false for a missing key, so ids that were
                    // never cached pass through here without error.
                    foreach (string userToDelete in usersToWatch)
                    {
                        _WatchedObjects.Remove(userToDelete);
                    }
                }
            }
        }

        /// <summary>
        /// Same protocol and cache handling as RequestUserSessionWatches, using the station request
        /// id.
        /// </summary>
        private void RequestStationSessionWatches(List<string> stationsToWatch, List<SessionWatchSettings> watchedUserData, bool bWatch, bool sendMessage)
        {
            TraceTopics.Session.status("Invoked. [{}]\nbWatch={}\nsendMessage={}",
                StreamHelpers.TraceArray("stationsToWatch=", stationsToWatch.ToArray(), null), bWatch, sendMessage);

            Message responseMessage = null;

            if (sendMessage)
            {
                Message request = _Session.CreateMessage((ushort)RequestIDs.ridSessionWatchStationSession);
                responseMessage = SendSessionWatchRequest(stationsToWatch, bWatch, request);
            }

            if (bWatch && sendMessage != false)
            {
                //
                // Add all cached watch settings to a list.
                //
                NotifierReader reader = responseMessage.Payload.Reader;
                int userDataCount = reader.ReadInt32();
                lock (_WatchedObjects)
                {
                    foreach (string stationToWatch in stationsToWatch)
                    {
                        if (!_WatchedObjects.ContainsKey(stationToWatch))
                        {
                            _WatchedObjects[stationToWatch] = new List<SessionWatchSettings>();
                        }
                    }

                    for (int i = 0; i < userDataCount; i++)
                    {
                        SessionWatchSettings nextSessionData = GetSessionWatchSettings(reader);
                        string strWatchId = nextSessionData.SessionWatchId.ToString();

                        if (!_WatchedObjects.ContainsKey(strWatchId))
                        {
                            _WatchedObjects[strWatchId] = new List<SessionWatchSettings>();
                        }

                        if (nextSessionData.IsValid())
                        {
                            _WatchedObjects[strWatchId].Add(nextSessionData);
                            watchedUserData.Add(nextSessionData);
                        }
                        else
                        {
                            TraceTopics.Session.note("Station session watch {} is invalid, skipping adding it to cache.", nextSessionData.SessionWatchId);
                        }
                    }
                }
            }
            else
            {
                // Clear out watches
                lock (_WatchedObjects)
                {
                    foreach (string stationToDelete in stationsToWatch)
                    {
                        _WatchedObjects.Remove(stationToDelete);
                    }
                }
            }
        }


        /// <summary>
        /// Same protocol and cache handling as RequestUserSessionWatches, using the machine request
        /// id.
        /// </summary>
        private void RequestMachineSessionWatches(List<string> machinesToWatch, List<SessionWatchSettings> watchedUserData, bool bWatch, bool sendMessage)
        {
            TraceTopics.Session.status("Invoked. [{}]\nbWatch={}\nsendMessage={}",
                StreamHelpers.TraceArray("machinesToWatch=", machinesToWatch.ToArray(), null), bWatch, sendMessage);

            Message responseMessage = null;
            if (sendMessage)
            {
                Message request = _Session.CreateMessage((ushort)RequestIDs.ridSessionWatchMachineSession);
                responseMessage = SendSessionWatchRequest(machinesToWatch, bWatch, request);
            }
            if (bWatch && sendMessage != false)
            {
                //
                // Add all cached watch settings to a list.
                //
                NotifierReader reader = responseMessage.Payload.Reader;
                int userDataCount = reader.ReadInt32();
                lock (_WatchedObjects)
                {
                    foreach (string machineToWatch in machinesToWatch)
                    {
                        if (!_WatchedObjects.ContainsKey(machineToWatch))
                        {
                            _WatchedObjects[machineToWatch] = new List<SessionWatchSettings>();
                        }
                    }

                    for (int i = 0; i < userDataCount; i++)
                    {
                        SessionWatchSettings nextSessionData = GetSessionWatchSettings(reader);
                        string strWatchId = nextSessionData.SessionWatchId.ToString();

                        if (!_WatchedObjects.ContainsKey(strWatchId))
                        {
                            _WatchedObjects[strWatchId] = new List<SessionWatchSettings>();
                        }

                        if (nextSessionData.IsValid())
                        {
                            _WatchedObjects[strWatchId].Add(nextSessionData);
                            watchedUserData.Add(nextSessionData);
                        }
                        else
                        {
                            TraceTopics.Session.note("Machine session watch {} is invalid, skipping adding it to cache.", nextSessionData.SessionWatchId);
                        }
                    }
                }
            }
            else
            {
                // Clear out machines
                lock (_WatchedObjects)
                {
                    foreach (string machineToDelete in machinesToWatch)
                    {
                        _WatchedObjects.Remove(machineToDelete);
                    }
                }
            }
        }

        /// <summary>
        /// Every server watch request passes through here. It decides whether to contact the
        /// server, groups ids by type prefix and issues at most one request per type, in user,
        /// station, machine order, collecting the returned settings into one list.
        /// </summary>
        private List<SessionWatchSettings> RequestSessionWatches(string[] objectNames, bool bWatch, bool stoppingWatch)
        {
            bool doDynamicActions = true;

            //
            // If we are stoping watch and connection to server is down, set doDynamicActions to false in order to work
            // in unsynchronized mode.
            //
            if (stoppingWatch && _Session.ConnectionState != ConnectionState.Up)
            {
                // Only stops may proceed while disconnected. No message is sent, and the helpers
                // just delete the ids from the cache; starts and changes go through CheckSession
                // instead.
                doDynamicActions = false;
                TraceTopics.Session.status("Session.ConnectionState is not Up. Session is in the disconnected state");
            }
            else
            {
                _Session.CheckSession();
            }

            List<string> userNamesToWatch = new List<string>();
            List<string> stationNamesToWatch = new List<string>();
            List<string> machineNamesToWatch = new List<string>();
            List<SessionWatchSettings> watchedSessions = new List<SessionWatchSettings>();

            foreach (string watchIdString in objectNames)
            {
                // Ids are classified by their leading prefix. A string matching none of the three
                // prefixes is neither sent nor removed from the cache.
                if (watchIdString.StartsWith(SessionWatchTypeAttributes.UserWatch))
                {
                    userNamesToWatch.Add(watchIdString);
                }
                else if (watchIdString.StartsWith(SessionWatchTypeAttributes.StationWatch))
                {
                    stationNamesToWatch.Add(watchIdString);
                }
                else if (watchIdString.StartsWith(SessionWatchTypeAttributes.MachineWatch))
                {
                    machineNamesToWatch.Add(watchIdString);
                }
            }

            if (userNamesToWatch.Count > 0)
            {
                // watchedSessions is shared by the three helpers, so results for all types
                // accumulate in one list.
                RequestUserSessionWatches(userNamesToWatch, watchedSessions, bWatch, doDynamicActions);
            }

            if (stationNamesToWatch.Count > 0)
            {
                RequestStationSessionWatches(stationNamesToWatch, watchedSessions, bWatch, doDynamicActions);
            }

            if (machineNamesToWatch.Count > 0)
            {
                RequestMachineSessionWatches(machineNamesToWatch, watchedSessions, bWatch, doDynamicActions);
            }

            return watchedSessions;
        }

        /// <summary>
        /// Removes ids with stoppingWatch set to true, so while disconnected it only clears the
        /// local cache.
        /// </summary>
        private void StopWatchingImpl(string[] sessionWatchIdsToRemove)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    RequestSessionWatches(sessionWatchIdsToRemove, false, true);
                    TraceTopics.Session.note("Success");

                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unknown values map to General with a warning instead of throwing.
        /// </summary>
        private static ClassOfService FromInternalClassOfService(InternalClassOfService classOfService)
        {
            switch (classOfService)
            {
                case InternalClassOfService.eClassOfServiceGeneral:
                    return ClassOfService.General;

                case InternalClassOfService.eClassOfServiceHighlyAvailable:
                    return ClassOfService.HighlyAvailable;

                case InternalClassOfService.eClassOfServiceSparselyAvailable:
                    return ClassOfService.SparselyAvailable;

                default:
                    {
                        TraceTopics.Session.warning("Unknown class of service enumeration value of {}",
                            (int)classOfService);
                    }
                    return ClassOfService.General;
            }
        }

        /// <summary>
        /// Unknown values map to General with a warning instead of throwing.
        /// </summary>
        private static DeviceType FromInternalDeviceType(InternalDeviceType devType)
        {
            switch (devType)
            {
                case InternalDeviceType.eDeviceTypeGeneral:
                    return DeviceType.General;

                case InternalDeviceType.eDeviceTypeLinux:
                    return DeviceType.Linux;

                case InternalDeviceType.eDeviceTypeMac:
                    return DeviceType.Mac;

                case InternalDeviceType.eDeviceTypePhone:
                    return DeviceType.Phone;

                case InternalDeviceType.eDeviceTypePocketPC:
                    return DeviceType.PocketPC;

                case InternalDeviceType.eDeviceTypeSIP:
                    return DeviceType.Sip;

                case InternalDeviceType.eDeviceTypeWeb:
                    return DeviceType.Web;

                case InternalDeviceType.eDeviceTypeWin32:
                    return DeviceType.Win32;

                default:
                    {
                        TraceTopics.Session.warning("Unknown device type enumeration value of {}",
                            (int)devType);
                    }
                    return DeviceType.General;
            }
        }

        /// <summary>
        /// Reads the change notification (start flag, then user, station and machine names) and
        /// raises OnUserSessionChanged on each watcher whose set holds the matching user, station
        /// or machine id. A watcher is added once per matching id, so a watcher watching both the
        /// user and its station is notified twice. The cache is not touched.
        /// </summary>
        private void HandleUserSessionChanged(MessageReceivedEventArgs args)
        {
            Message message = args.Message;
            NotifierReader reader = message.Payload.Reader;
            bool isStart = reader.ReadBoolean();
            string userName = reader.ReadString();
            string stationName = reader.ReadString();
            string machineName = reader.ReadString();

            List<SessionWatch> watchers = new List<SessionWatch>();

            lock (_Watchers)
            {
                // We have to do this for every object being watched since we keep the watched
                // ids in an array instead of a map (this makes life easier when passing these
                // values to the server)
                foreach (KeyValuePair<object, ObjectNames<string>> watchPair in _Watchers)
                {
                    // Keys are SessionWatch instances, since StartWatching is the only place that
                    // adds new keys and it takes a SessionWatch.
                    SessionWatch watcher = watchPair.Key as SessionWatch;
                    ObjectNames<string> objectsWatched = watchPair.Value;
                    foreach (string objName in objectsWatched.ObjectSpec)
                    {
                        // All three ids are rebuilt for every watched name; string.Compare with
                        // ignoreCase true compares under the current culture.
                        if ((string.Compare(objName,
                            new SessionWatchId(SessionWatchType.User, userName).ToString(), true) == 0) ||
                            (string.Compare(objName,
                                new SessionWatchId(SessionWatchType.Station, stationName).ToString(), true) == 0) ||
                            (string.Compare(objName,
                                new SessionWatchId(SessionWatchType.Machine, machineName).ToString(), true) == 0))
                        {
                            watchers.Add(watcher);
                        }
                    }
                }
            }

            {
                // Set up the event args and call the handlers
                SessionWatchedUserChangedEventArgs userChangeArgs = new SessionWatchedUserChangedEventArgs(isStart,
                    userName, stationName, machineName);

                // Handlers run after the _Watchers lock is released, so they do not execute while
                // that lock is held.
                foreach (SessionWatch watcher in watchers)
                {
                    watcher.OnUserSessionChanged(userChangeArgs);
                }
            }
        }

        /// <summary>
        /// Reads the added session's settings and finds the watchers whose ids match its user,
        /// station or machine. It appends a new SessionWatchSettings under each matched id that
        /// already has a cache entry. It then notifies each matched watcher with args carrying the
        /// id that watcher matched.
        /// </summary>
        private void HandleUserSessionAdded(MessageReceivedEventArgs args)
        {
            SessionWatchedUserAddedRemovedEventArgs addedArgs =
                SessionWatchedUserAddedRemovedEventArgs.ReadFromMessage(args.Message.Payload.Reader);

            bool isWatchingUser, isWatchingStation, isWatchingMachine;
            SessionWatchId userWatchId, stationWatchId, machineWatchId;

            List<KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>> watcherDataPairs =
                BuildWatcherAndArgsList(addedArgs.Settings, out isWatchingUser, out isWatchingStation, out isWatchingMachine,
                    out userWatchId, out stationWatchId, out machineWatchId);
            // When no watcher matches, neither the cache nor any watcher is touched.
            if (watcherDataPairs.Count > 0)
            {
                lock (_WatchedObjects)
                {
                    SessionWatchSettings userSessionWatch = new SessionWatchSettings(addedArgs.Settings, userWatchId);
                    // Appends only to ids that already have an entry, which the request helpers
                    // create when an id is watched. Entries cleared by a stop are not recreated
                    // here.
                    if (isWatchingUser && _WatchedObjects.ContainsKey(userSessionWatch.SessionWatchId.ToString()))
                    {
                        _WatchedObjects[userSessionWatch.SessionWatchId.ToString()].Add(userSessionWatch);
                    }

                    SessionWatchSettings stationSessionWatch = new SessionWatchSettings(addedArgs.Settings, stationWatchId);
                    if (isWatchingStation && _WatchedObjects.ContainsKey(stationSessionWatch.SessionWatchId.ToString()))
                    {
                        _WatchedObjects[stationSessionWatch.SessionWatchId.ToString()].Add(stationSessionWatch);
                    }

                    SessionWatchSettings machineSessionWatch = new SessionWatchSettings(addedArgs.Settings, machineWatchId);
                    if (isWatchingMachine && _WatchedObjects.ContainsKey(machineSessionWatch.SessionWatchId.ToString()))
                    {
                        _WatchedObjects[machineSessionWatch.SessionWatchId.ToString()].Add(machineSessionWatch);
                    }
                }

                // Callbacks run after both locks are released.
                foreach (KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs> watcherDataPair in watcherDataPairs)
                {
                    watcherDataPair.Key.OnUserSessionAdded(watcherDataPair.Value);
                }
            }
        }

        /// <summary>
        /// Mirrors HandleUserSessionAdded: it removes one matching settings record per matched id
        /// from the cache, then notifies the matched watchers.
        /// </summary>
        private void HandleUserSessionRemoved(MessageReceivedEventArgs args)
        {
            SessionWatchedUserAddedRemovedEventArgs removedArgs =
                SessionWatchedUserAddedRemovedEventArgs.ReadFromMessage(args.Message.Payload.Reader);

            bool isWatchingUser, isWatchingStation, isWatchingMachine;
            SessionWatchId userWatchId, stationWatchId, machineWatchId;

            List<KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>> watcherDataPairs =
                BuildWatcherAndArgsList(removedArgs.Settings, out isWatchingUser, out isWatchingStation, out isWatchingMachine,
                    out userWatchId, out stationWatchId, out machineWatchId);
            if (watcherDataPairs.Count > 0)
            {
                lock (_WatchedObjects)
                {
                    // The same settings object is relabelled with each watch id in turn, because
                    // RemoveUserSessionWatchFromCache looks up the list by that id and matches
                    // entries with Equals. After this block the object carries the machine id.
                    removedArgs.Settings.SessionWatchId = userWatchId;
                    if (isWatchingUser && _WatchedObjects.ContainsKey(userWatchId.ToString()))
                    {
                        RemoveUserSessionWatchFromCache(removedArgs.Settings);
                    }

                    removedArgs.Settings.SessionWatchId = stationWatchId;
                    if (isWatchingStation && _WatchedObjects.ContainsKey(stationWatchId.ToString()))
                    {
                        RemoveUserSessionWatchFromCache(removedArgs.Settings);
                    }

                    removedArgs.Settings.SessionWatchId = machineWatchId;
                    if (isWatchingMachine && _WatchedObjects.ContainsKey(machineWatchId.ToString()))
                    {
                        RemoveUserSessionWatchFromCache(removedArgs.Settings);
                    }
                }

                foreach (KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs> watcherDataPair in watcherDataPairs)
                {
                    watcherDataPair.Key.OnUserSessionRemoved(watcherDataPair.Value);
                }
            }
        }

        /// <summary>
        /// Builds the three ids the session belongs to. For every watched name equal to one of
        /// them, it adds one pair of watcher and args carrying that id, and the out flags report
        /// whether any watcher watches each id. Each name is tested against the user id first, then
        /// station, then machine.
        /// </summary>
        private List<KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>> BuildWatcherAndArgsList(
            SessionWatchSettings settings,
            out bool isWatchingUser, out bool isWatchingStation, out bool isWatchingMachine,
            out SessionWatchId userWatchId, out SessionWatchId stationWatchId, out SessionWatchId machineWatchId)
        {
            List<KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>> dataPairs = new List<KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>>();

            userWatchId = new SessionWatchId(SessionWatchType.User, settings.UserName);
            // Reading StationId and MachineName requires the incoming settings to have
            // StationSettings and SessionSettings set.
            stationWatchId = new SessionWatchId(SessionWatchType.Station, settings.StationSettings.StationId);
            machineWatchId = new SessionWatchId(SessionWatchType.Machine, settings.SessionSettings.MachineName);
            isWatchingUser = false;
            isWatchingStation = false;
            isWatchingMachine = false;

            lock (_Watchers)
            {
                // We have to do this for every object being watched since we keep the watched
                // ids in an array instead of a map (this makes life easier when passing these
                // values to the server).
                foreach (KeyValuePair<object, ObjectNames<string>> watchPair in _Watchers)
                {
                    SessionWatch watcher = watchPair.Key as SessionWatch;
                    ObjectNames<string> objectsWatched = watchPair.Value;

                    foreach (string objName in objectsWatched.ObjectSpec)
                    {
                        SessionWatchId currentWatchId = null;
                        bool shouldAddIt = true;

                        if (string.Compare(objName, userWatchId.ToString(), true) == 0)
                        {
                            isWatchingUser = true;
                            currentWatchId = userWatchId;
                        }
                        else if (string.Compare(objName, stationWatchId.ToString(), true) == 0)
                        {
                            isWatchingStation = true;
                            currentWatchId = stationWatchId;
                        }
                        else if (string.Compare(objName, machineWatchId.ToString(), true) == 0)
                        {
                            isWatchingMachine = true;
                            currentWatchId = machineWatchId;
                        }
                        else
                        {
                            shouldAddIt = false;
                        }

                        if (shouldAddIt)
                        {
                            // Each pair gets its own args object, so two watchers matching the
                            // same id receive separate args.
                            dataPairs.Add(new KeyValuePair<SessionWatch, SessionWatchedUserAddedRemovedEventArgs>(watcher,
                                              new SessionWatchedUserAddedRemovedEventArgs(new SessionWatchSettings(settings,
                                                                                                                   currentWatchId)))
                                );
                        }
                    }
                }
            }

            return dataPairs;
        }

        #region Session watch caching

        /// <summary>
        /// Removes the first cached record equal to the given one from the list under its watch id;
        /// any later equal records stay. The caller must hold the _WatchedObjects lock and must
        /// have checked that the key exists, since the indexer throws for a missing key.
        /// </summary>
        private void RemoveUserSessionWatchFromCache(SessionWatchSettings userSessionWatch)
        {
            List<SessionWatchSettings> thisOne = _WatchedObjects[userSessionWatch.SessionWatchId.ToString()];
            bool found = false;
            int i = 0;
            for (; i < thisOne.Count; i++)
            {
                if (thisOne[i].Equals(userSessionWatch))
                {
                    found = true;
                    break;
                }
            }

            // When no equal record is found, nothing is removed and no error is raised.
            if (found)
            {
                thisOne.RemoveAt(i);
            }
        }

        #endregion

        /// <summary>
        /// Entry point for all three registered notifier ids. It returns early when no watcher is
        /// registered, and exceptions are traced and rethrown to the code that raised the event.
        /// </summary>
        private void HandleChangeNotification(object sender, MessageReceivedEventArgs args)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    // Checked before the payload is read, so with no watchers the message body is
                    // never parsed.
                    if (WatchCount == 0)
                    {
                        TraceTopics.Session.note("No watchers for user login/logout, ignoring...");
                        return;
                    }

                    // EventID is cast to NotifierIDs; any id other than the three registered ones
                    // falls through the switch without effect.
                    NotifierIDs id = (NotifierIDs)args.Message.EventID;
                    switch (id)
                    {
                        case NotifierIDs.nidSessionWatchedUserSessionChanged:
                            HandleUserSessionChanged(args);
                            break;

                        case NotifierIDs.nidSessionWatchedUserSessionAdded:
                            HandleUserSessionAdded(args);
                            break;

                        case NotifierIDs.nidSessionWatchedUserSessionRemoved:
                            HandleUserSessionRemoved(args);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        #endregion
        #endregion
    }
}
