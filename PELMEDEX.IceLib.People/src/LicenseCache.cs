using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Watch object for license change notifications.
    /// </summary>
    internal class LicenseCache
    {
        #region Private Members

        /// <summary>
        /// The message type used to register the watched licenses with the server.
        /// </summary>
        private const long LicenseSetRegisterMessageType = 251L;

        /// <summary>
        /// The object implementing the actual watch.
        /// </summary>
        private readonly PeopleManager _PeopleManager;

        /// <summary>
        /// List of all license watchers that need to be notified when an user's license is changed.  This key is the LicenseManagement
        /// object and the value is the list of license names.  If the value is null or empty, it means that the user wishes to be notified
        /// about any change to their license.
        /// </summary>
        private readonly Dictionary<LicenseManagement, List<string>> _Watchers = new Dictionary<LicenseManagement, List<string>>();

        /// <summary>
        /// The key is the license name and the value is whether or not the license is assigned.  This is kept so we can detect if the
        /// license changed when the server told us something changed.
        /// </summary>
        private readonly Dictionary<string, bool> _WatchedLicenses = new Dictionary<string, bool>();

        /// <summary>
        /// The instanceId associated with this object.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        /// <summary>
        /// An object to lock for synchronization.
        /// </summary>
        private readonly object _SyncRoot = new object();

        #endregion Private Members
        
        #region Constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="peopleManager">The manager to use to watch for changes.</param>
        public LicenseCache(PeopleManager peopleManager)
        {
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            _PeopleManager = peopleManager;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The watched object.
        /// </summary>
        public PeopleManager PeopleManager
        {
            get { return _PeopleManager; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Checks if the watcher is in the list of watchers.
        /// </summary>
        /// <param name="watcher">The watcher to check.</param>
        /// <param name="licenseName">The name of the license that should be checked.  If this parameter is null, then the watcher will be
        /// checked for and any name in the list of licenses will return true.</param>
        /// <returns>True if it is in the cache.</returns>
        public bool IsWatching(LicenseManagement watcher, string licenseName)
        {
            lock (_SyncRoot)
            {
                List<string> names;
                // An unknown watcher is not watching anything, whatever licence name is asked
                // about.
                if (!_Watchers.TryGetValue(watcher, out names))
                {
                    return false;
                }

                // A null name asks only whether the watcher is registered at all.
                if (licenseName == null)
                {
                    return true;
                }
                else
                {
                    return names.Contains(licenseName);
                }
            }
        }

        /// <summary>
        /// Starts watching for license change notifications.
        /// </summary>
        /// <param name="watcher">The watcher of events.</param>
        /// <param name="licenseNames">A list of license names to watch events for.  If this is null or empty, changed to any license
        /// will be reported.</param>
        public void StartWatching(LicenseManagement watcher, string[] licenseNames)
        {
            TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("licenseNames=", licenseNames, null), _InstanceId);
            Guard.ArgumentNotNull(watcher, "watcher");
            Guard.ArgumentNotNull(licenseNames, "licenseNames");

            int prevCount;
            List<string> oldLicenses = null;
            List<string> newLicenses = new List<string>(licenseNames);

            lock (_SyncRoot)
            {
                if (_Watchers.ContainsKey(watcher))
                {
                    // A watcher may register only once; later changes go through
                    // ChangedWatchedLicenses.
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                }

                // Checked inside the lock so a dead session fails before the watcher is added.
                _PeopleManager.Session.CheckSession();
                // Compared before the watcher is stored, because afterwards its names would
                // already count as existing.
                bool newLicensesFound = HasNewLicense(newLicenses);

                prevCount = WatchCount;
                _Watchers[watcher] = newLicenses;

                if (prevCount > 0)
                {
                    // If there was already at least one license watcher, then we need to update the server with the current list of watched licenses.
                    if (newLicensesFound)
                    {
                        // Captured inside the lock so the list sent to the server matches the
                        // watchers at this moment, including the new one.
                        oldLicenses = GetLicenses();
                    }
                }
            }

            // These items are not done inside of the lock statement because they probably interact with the server and we want to prevent
            // possible deadlocks if they do.
            if (prevCount == 0)
            {
                // The first watcher registers the whole list with the server instead of sending a
                // change.
                StartWatchingImpl(licenseNames);
            }
            else
            {
                if (oldLicenses != null && oldLicenses.Count > 0)
                {
                    // Update the server with new license list
                    ChangeWatchedLicensesImpl(oldLicenses.ToArray(), false);
                }
            }

            // An empty list registers the watcher but gives it no initial notification.
            if (licenseNames.Length > 0)
            {
                try
                {
                    NotifyLicensesUpdatedImpl(watcher, newLicenses);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the list of watched licenses.
        /// </summary>
        /// <param name="watcher">The watcher that is updating the watched licenses.</param>
        /// <param name="licenseNamesToAdd">The names of the licenses that are to be added to the watch list (not including the existing
        /// licenses that are already being watched).  If this parameter is null or empty and the replaceExisting parameter is false, the
        /// license list will be unchanged.</param>
        /// <param name="licenseNamesToRemove">The names of the licenses that are to be removed from the watch list (not including the licenses
        /// that were not already being watched). If this parameter is null or empty, the licenses will not be removed from the watch list.</param>
        /// <param name="replaceExisting">True to replace all of the existing watched licenses with the licenses specified by the licenseNames parameter.</param>
        public void ChangedWatchedLicenses(LicenseManagement watcher, string[] licenseNamesToAdd, string[] licenseNamesToRemove, bool replaceExisting)
        {
            TraceTopics.People.status("[{}] [{}] replace={}, InstanceId={}", StreamHelpers.TraceArray("add=", licenseNamesToAdd, null), StreamHelpers.TraceArray("remove=", licenseNamesToRemove, null), replaceExisting, _InstanceId);
            Guard.ArgumentNotNull(watcher, "watcher");

            // Passed through ObjectNames, which sets ObjectSpec from the given arrays; both are
            // then tested for null below.
            licenseNamesToAdd = new ObjectNames<string>(licenseNamesToAdd).ObjectSpec;
            licenseNamesToRemove = new ObjectNames<string>(licenseNamesToRemove).ObjectSpec;

            bool notifyServer = false;
            List<string> newLicenses;
            List<string> licensesToRemove = null;

            lock (_SyncRoot)
            {
                if (!_Watchers.ContainsKey(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                _PeopleManager.Session.CheckSession();

                // Replacing discards the watcher's old names; a null add list leaves it watching
                // nothing.
                if (replaceExisting)
                {
                    if (licenseNamesToAdd == null)
                    {
                        newLicenses = new List<string>();
                    }
                    else
                    {
                        newLicenses = new List<string>(licenseNamesToAdd);
                        licensesToRemove = new List<string>(licenseNamesToAdd);
                    }
                }
                else
                {
                    // Works on a copy so the stored list is swapped in whole after the edits
                    // below.
                    newLicenses = new List<string>(_Watchers[watcher]);

                    if (licenseNamesToAdd != null)
                    {
                        licensesToRemove = new List<string>(licenseNamesToAdd);

                        foreach (string license in licenseNamesToAdd)
                        {
                            // Skips duplicates, keeping each name at most once per watcher.
                            if (!newLicenses.Contains(license))
                            {
                                newLicenses.Add(license);
                            }
                        }
                    }

                    if (licenseNamesToRemove != null)
                    {
                        foreach (string license in licenseNamesToRemove)
                        {
                            if (newLicenses.Contains(license))
                            {
                                newLicenses.Remove(license);
                            }
                        }
                    }
                }

                if(licensesToRemove != null && licensesToRemove.Count > 0)
                {
                    // The server is told only if an added name is not already watched by some
                    // watcher.
                    notifyServer = HasNewLicense(licensesToRemove);
                }

                // Stored before RemoveUnusedLicenses so names this watcher dropped count as
                // unused.
                _Watchers[watcher] = newLicenses;

                // Also returns the combined name list of all watchers, which is what the server
                // receives.
                notifyServer |= RemoveUnusedLicenses(out newLicenses);
            }

            if (notifyServer)
            {
                // With nothing added, the update only trims the server list and is skipped while
                // disconnected.
                bool removeOnly = licenseNamesToAdd == null || licenseNamesToAdd.Length == 0;

                ChangeWatchedLicensesImpl(newLicenses.ToArray(), removeOnly);
            }

            if (licensesToRemove != null && licensesToRemove.Count > 0)
            {
                try
                {
                    // Only the added names are reported to the watcher, not the names it already
                    // had.
                    NotifyLicensesUpdatedImpl(watcher, licensesToRemove);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops watching license change notifications.
        /// </summary>
        /// <param name="watcher">The watcher of event.</param>
        public void StopWatching(LicenseManagement watcher)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            List<string> newLicenses;
            int watchCount;
            bool notifyServer;
            lock (_SyncRoot)
            {
                if (_Watchers.ContainsKey(watcher))
                {
                    _Watchers.Remove(watcher);
                }
                else
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                watchCount = WatchCount;
                // Drops cached assignment state for names no remaining watcher wants.
                notifyServer = RemoveUnusedLicenses(out newLicenses);
                // Unlike the other methods this talks to the server while holding the lock.
                if (watchCount == 0)
                {
                    // The last watcher gone clears the whole list on the server instead of sending
                    // an empty one.
                    StopWatchingImpl();
                }
                else if (notifyServer)
                {
                    ChangeWatchedLicensesImpl(newLicenses.ToArray(), true);
                }
            }
        }

        /// <summary>
        /// The number of objects being watched.
        /// </summary>
        public int WatchCount
        {
            get
            {
                int count;
                lock (_SyncRoot)
                {
                    count = _Watchers.Count;
                }
                return count;
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// True as soon as one name is absent from the union of all watchers' lists.
        /// </summary>
        private bool HasNewLicense(IEnumerable<string> licenseNames)
        {
            bool newLicensesFound = false;

            List<string> existingLicenses = GetLicenses();

            foreach (string licenseName in licenseNames)
            {
                if (!existingLicenses.Contains(licenseName))
                {
                    newLicensesFound = true;
                    break;
                }
            }

            return newLicensesFound;
        }

        /// <summary>
        /// Updates the cached license names to be removed and removed all unused licenses from watched licenses.
        /// </summary>
        /// <param name="licenses">The updated list of licenses to use to sync with the server.</param>
        private bool RemoveUnusedLicenses(out List<string> licenses)
        {
            bool notifyServer = false;

            // Taken before the lock, but the lock is reentrant, so nested callers keep a
            // consistent view.
            List<string> newLicenseList = GetLicenses();

            lock (_SyncRoot)
            {
                // Compute a list of items to remove and remove them in a way that doesn't invalidate the foreach loop.
                List<string> removeList = null;
                // Removals are collected first because changing the dictionary while enumerating
                // its keys would throw.
                foreach (string license in _WatchedLicenses.Keys)
                {
                    if (!newLicenseList.Contains(license))
                    {
                        if (removeList == null) { removeList = new List<string>(); }
                        removeList.Add(license);
                    }
                }
                if (removeList != null)
                {
                    foreach (string licenseToRemove in removeList)
                    {
                        _WatchedLicenses.Remove(licenseToRemove);
                    }
                    // Any dropped name means the server's registered list is now too long.
                    notifyServer = true;
                }
            }

            licenses = newLicenseList;

            return notifyServer;
        }

        /// <summary>
        /// Union of all watchers' names, without duplicates, in first-seen order.
        /// </summary>
        private List<string> GetLicenses()
        {
            List<string> newLicenseList = new List<string>();

            lock (_SyncRoot)
            {
                foreach (List<string> licenses in _Watchers.Values)
                {
                    foreach (string licenseToAdd in licenses)
                    {
                        if (!newLicenseList.Contains(licenseToAdd))
                        {
                            newLicenseList.Add(licenseToAdd);
                        }
                    }
                }
            }

            return newLicenseList;
        }

        /// <summary>
        /// Maps each watcher to only those of the given names it watches; watchers with none are
        /// left out.
        /// </summary>
        private Dictionary<LicenseManagement, List<string>> GetInterestedWatchers(IEnumerable<string> licenseNames)
        {
            Dictionary<LicenseManagement, List<string>> interestedWatchers = new Dictionary<LicenseManagement, List<string>>();

            lock (_SyncRoot)
            {
                foreach (KeyValuePair<LicenseManagement, List<string>> kvp in _Watchers)
                {
                    List<string> existingLicenseNames = kvp.Value;
                    List<string> intersection = GetIntersection(existingLicenseNames, licenseNames);

                    if (intersection != null && intersection.Count != 0)
                    {
                        interestedWatchers[kvp.Key] = intersection;
                    }
                }
            }

            return interestedWatchers;
        }
        
        /// <summary>
        /// Updates the _WatchedLicenses based on assignedLicenseNames.
        /// </summary>
        /// <param name="assignedLicenseNames">The list of licenses that are now assigned.</param>
        /// <returns>The list of licenses that changed.</returns>
        private List<string> UpdateLicenseCache(IEnumerable<string> assignedLicenseNames)
        {
            List<string> licensesChanged = new List<string>();

            // A set gives constant-time lookups inside the loop over watched names.
            HashSet<string> assignedSet = new HashSet<string>(assignedLicenseNames);

            lock (_SyncRoot)
            {
                // Only watched names are cached; assigned names nobody watches are ignored.
                foreach (string licenseName in GetLicenses())
                {
                    bool isLicenseAssigned = assignedSet.Contains(licenseName);
                    bool wasAssignedPrev;
                    if (_WatchedLicenses.TryGetValue(licenseName, out wasAssignedPrev))
                    {
                        if (wasAssignedPrev != isLicenseAssigned)
                        {
                            licensesChanged.Add(licenseName);
                        }
                    }
                    else
                    {
                        // Since this was just added, always trigger in this case.
                        licensesChanged.Add(licenseName);
                    }
                    // Every watched name is stored, so unassigned ones are cached as false rather
                    // than missing.
                    _WatchedLicenses[licenseName] = isLicenseAssigned;
                }
            }

            return licensesChanged;
        }

        private static List<string> GetIntersection(ICollection<string> existingLicenseNames, IEnumerable<string> licenseNames)
        {
            List<string> licenses = new List<string>();
            foreach (string licenseName in licenseNames)
            {
                if (existingLicenseNames.Contains(licenseName))
                {
                    licenses.Add(licenseName);
                }
            }
            return licenses;
        }

        /// <summary>
        /// This actually makes the call over SIP to the server.
        /// </summary>
        /// <param name="licenseNames">The list of license names to watch.</param>
        private void StartWatchingImpl(string[] licenseNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("licenseNames=", licenseNames, null), _InstanceId);

                    _PeopleManager.Session.CheckSession();
                    CheckSessionManagerVersion();

                    // The leading true marks an add/replace, as opposed to the clear-all form sent
                    // by StopWatchingImpl.
                    Message message = _PeopleManager.Session.CreateMessage(LicenseSetRegisterMessageType);

                    // Streamed bool == true to indicate to the server we're actually adding items, as opposed to the case where we're removing all
                    // licenses.
                    message.Payload.Writer
                        .Write(true)
                        .Write(licenseNames);

                    Message response = _PeopleManager.Session.SendMessageAndThrowIfError(message);

                    string[] assignedLicenseNames = response.Payload.Reader.ReadStrings();
                    if (TraceTopics.People.should_trace(I3Trace.TraceLevel_Note))
                        TraceTopics.People.note("Assigned License Names=({})", (object[])assignedLicenseNames);

                    // The server answers with the assigned names, which seed the cache for the
                    // newly watched licences.
                    UpdateLicenseCache(assignedLicenseNames);
                }
                catch (Exception exception)
                {
                    TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// This function sends the new watched licenses to the server.
        /// </summary>
        /// <param name="licenseNames">The names of the licenses to watch; this is normally the result of GetLicenseNames() before the
        /// watch count was decremented.</param>
        /// <param name="removeOnly">True if we're only calling this method to remove extraneous licenses from the sip server list.</param>
        private void ChangeWatchedLicensesImpl(string[] licenseNames, bool removeOnly)
        {
            using (TraceTopics.People.scope())
            {
                // Trimming is skipped when disconnected, but adding while down falls to
                // CheckSession below.
                if (removeOnly && _PeopleManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}",
                                              _InstanceId);
                    return;
                }

                try
                {
                    if (!removeOnly)
                    {
                        _PeopleManager.Session.CheckSession();
                    }

                    TraceTopics.People.status("[{}], InstanceId={}", StreamHelpers.TraceArray("licenseNames=", licenseNames, null), _InstanceId);
                    CheckSessionManagerVersion();

                    Message message = _PeopleManager.Session.CreateMessage(LicenseSetRegisterMessageType);

                    // Streamed bool == true to indicate to the server we're actually adding items, as opposed to the case where we're removing all
                    // licenses.
                    message.Payload.Writer
                        .Write(true)
                        .Write(licenseNames);

                    Message response = _PeopleManager.Session.SendMessageAndThrowIfError(message);

                    // Same reply format as registration; the cache is refreshed from it.
                    string[] assignedLicenseNames = response.Payload.Reader.ReadStrings();
                    if (TraceTopics.People.should_trace(I3Trace.TraceLevel_Note))
                        TraceTopics.People.note("Assigned License Names=({})", (object[])assignedLicenseNames);

                    UpdateLicenseCache(assignedLicenseNames);
                }
                catch (Exception exception)
                {
                    TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// This actually makes the call over SIP to clear the license list on the server.
        /// </summary>
        private void StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                // With no connection there is nothing to clear on the server, so stopping still
                // succeeds locally.
                if (_PeopleManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}",
                                              _InstanceId);
                    return;
                }

                try
                {
                    TraceTopics.People.status("InstanceId={}", _InstanceId);

                    CheckSessionManagerVersion();

                    Message message = _PeopleManager.Session.CreateMessage(LicenseSetRegisterMessageType);

                    // Streamed bool == false to indicate to the server we want to remove all licenses.
                    message.Payload.Writer
                        .Write(false);

                    _PeopleManager.Session.SendMessageAndThrowIfError(message);
                }
                catch (Exception exception)
                {
                    TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private static void NotifyLicensesUpdatedImpl(LicenseManagement watcher, List<string> licenseNamesList)
        {
            // Null watchers are skipped rather than raising a NullReferenceException.
            if (watcher != null)
            {
                LicensesEventArgs args = new LicensesEventArgs(licenseNamesList);
                watcher.OnLicensesChanged(args);
            }
        }

        private void CheckSessionManagerVersion()
        {
            // Older session manager's don't have the ability to disable/enable licenses.
            Version sessionManagerVersion = _PeopleManager.Session.SessionManagerVersion;
            Version minimumVersion = new Version("4.1.17.680");
            // The minimum version itself is also rejected: the server must be strictly newer.
            if (sessionManagerVersion <= minimumVersion)
            {
                throw new ServerOperationNotSupportedException();
            }
        }

        public void HandleLicenseEventMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                string[] licenseNames = message.Payload.Reader.ReadStrings();
                if (TraceTopics.People.should_trace(I3Trace.TraceLevel_Note))
                    TraceTopics.People.note("License Names=({})", (object[])licenseNames);

                // Only names whose assignment changed, or were never cached before, are reported.
                List<string> licensesChanged = UpdateLicenseCache(licenseNames);

                try
                {
                    // Each interested watcher gets every changed name, not just its own
                    // intersection.
                    LicensesEventArgs args = new LicensesEventArgs(licensesChanged);

                    Dictionary<LicenseManagement, List<string>> interestedWatchers = GetInterestedWatchers(licensesChanged);
                    if (interestedWatchers != null)
                    {
                        foreach (LicenseManagement watcher in interestedWatchers.Keys)
                        {
                            if (watcher != null)
                            {
                                watcher.OnLicensesChanged(args);
                            }
                        }
                    }
                }

                catch (Exception exception)
                {
                    TraceTopics.People.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion Private Methods

        public bool IsLicenseAssigned(string licenseName)
        {
            bool isAssigned;
            
            lock (_SyncRoot)
            {
                // A name never watched, or dropped since, has no cached value, so this throws
                // rather than answering false.
                if (!_WatchedLicenses.TryGetValue(licenseName, out isAssigned))
                {
                    TraceTopics.Interactions.error("License not cached: {}, InstanceId={}", licenseName, _InstanceId);
                    throw new NotCachedException(licenseName);
                }
            }

            return isAssigned;
        }
    }
}
