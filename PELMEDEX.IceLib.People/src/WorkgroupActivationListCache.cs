using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Internal cache class that contains the cached lists of workgroup activations.
    /// </summary>
    internal class WorkgroupActivationListCache
    {
        #region Private Fields

        private readonly PeopleManager _PeopleManager;
        private readonly Dictionary<string, List<WorkgroupActivationList>> _Watchers = new Dictionary<string, List<WorkgroupActivationList>>();
        /// <summary>
        /// This identifies this cache instance in trace output only.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Keys here are compared without regard to case. The watcher table uses the default
        /// comparer.
        /// </summary>
        private readonly Dictionary<string, List<WorkgroupActivation>> _ActivationDictionary = new Dictionary<string, List<WorkgroupActivation>>(StringComparer.InvariantCultureIgnoreCase);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkgroupActivationListCache"/> class.
        /// Internal constructor for use by <see cref="PeopleManager"/>.  No external
        /// code can instantiate this object. This must be internal so that the
        /// object that uses the cache can access the cache.
        /// </summary>
        /// <param name="peopleManager">The people manager.</param>
        internal WorkgroupActivationListCache(PeopleManager peopleManager)
        {
            _PeopleManager = peopleManager;
        }

        #endregion

        #region public/internal methods

        /// <summary>
        /// Gets the user activation list.
        /// </summary>
        /// <param name="workgroupName">Name of the workgroup.</param>
        /// <returns></returns>
        public ReadOnlyCollection<WorkgroupActivation> GetUserActivationList(string workgroupName)
        {
            var returnList = new List<WorkgroupActivation>();

            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    _PeopleManager.Session.CheckSession();

                    Message message = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery2);

                    message.Payload.Writer.Write(workgroupName);
                    Message recvMessage = _PeopleManager.Session.SendMessageAndThrowIfError(message);

                    // The reply holds two counted blocks, activated users first and then
                    // deactivated users. They must be read in that order because each read
                    // consumes its block from the payload reader.
                    returnList.AddRange(ReadActivationList(recvMessage, true));  // activated users
                    returnList.AddRange(ReadActivationList(recvMessage, false)); // deactivated users
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }

            return new ReadOnlyCollection<WorkgroupActivation>(returnList);
        }

        /// <summary>
        /// Gets the list of cached activations.
        /// </summary>
        /// <param name="workgroupName">Name of the workgroup.</param>
        /// <returns></returns>
        public ReadOnlyCollection<WorkgroupActivation> GetActivationList(string workgroupName)
        {
            using (TraceTopics.People.scope())
            {
                // Are we watching the list, should have a cache.
                lock (_Watchers)
                {
                    // The cache is only filled by change notifications while a watch is active.
                    // Reading it without a watch fails rather than returning stale data.
                    if (!_Watchers.ContainsKey(workgroupName))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                }

                // Get the list.
                lock (_ActivationDictionary)
                {
                    List<WorkgroupActivation> activationList;
                    if (_ActivationDictionary.TryGetValue(workgroupName, out activationList))
                    {
                        return new ReadOnlyCollection<WorkgroupActivation>(activationList);
                    }
                }

                // The workgroup is watched but no change has arrived for it yet, so an empty
                // collection is returned instead of throwing.
                return new ReadOnlyCollection<WorkgroupActivation>(new List<WorkgroupActivation>());
            }
        }

        /// <summary>
        /// Reads the activation list.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="activated">if set to <c>true</c> [activated].</param>
        /// <returns></returns>
        private static List<WorkgroupActivation> ReadActivationList(Message message, bool activated)
        {
            var activationList = new List<WorkgroupActivation>();

            // A count of zero, or a negative count, yields an empty list and consumes no entries.
            int activationCount = message.Payload.Reader.ReadInt32();

            for (int user = 0; user < activationCount; ++user)
            {
                // Each entry is two strings, passed in order as the user id and then the display
                // name. Swapping these reads would shift every following field.
                var newActivation = new WorkgroupActivation(message.Payload.Reader.ReadString(), message.Payload.Reader.ReadString(), activated);

                activationList.Add(newActivation);
            }

            return activationList;
        }

        /// <summary>
        /// Sets the user activations.
        /// </summary>
        /// <param name="users">The users.</param>
        /// <param name="workgroupName">Name of the workgroup.</param>
        public void SetUserActivations(IEnumerable<WorkgroupActivation> users, string workgroupName)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    _PeopleManager.Session.CheckSession();

                    Message request = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AgentActivateAgents);

                    // These are the users that should be activated.
                    var activeUsers = users.Where(user => user.IsActive).ToList();

                    // These are the users that should be deactivated.
                    var deactivateUsers = users.Where(user => !user.IsActive).ToList();

                    // The request layout mirrors the reply read by GetUserActivationList: the
                    // workgroup name, then the activated count and ids, then the deactivated count
                    // and ids. Only user ids are sent; display names are not sent.
                    request.Payload.Writer.Write(workgroupName);

                    // Write out the activeUsers
                    request.Payload.Writer.Write(activeUsers.Count);
                    activeUsers.ForEach(user => request.Payload.Writer.Write(user.UserId));

                    // Write out the deactivateUsers
                    request.Payload.Writer.Write(deactivateUsers.Count);
                    deactivateUsers.ForEach(user => request.Payload.Writer.Write(user.UserId));

                    _PeopleManager.Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks to see if watcher is watching.
        /// </summary>
        /// <param name="watcher">The watcher to check for.</param>
        /// <returns></returns>
        public bool IsWatching(WorkgroupActivationList watcher)
        {
            lock (_Watchers)
            {
                // This scans every workgroup's watcher list, so the cost grows with the total
                // number of watchers.
                return _Watchers.Any(dictionaryEntry => dictionaryEntry.Value.Contains(watcher));
            }
        }

        /// <summary>
        /// Adds a watcher for the workgroup name.
        /// </summary>
        /// <param name="watcher">Watcher of the activation list.</param>
        /// <param name="workgroupName">Name of the workgroup.</param>
        internal void StartWatching(WorkgroupActivationList watcher, string workgroupName)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(watcher, "watcher");
                    Guard.ArgumentNotNull(workgroupName, "workgroupName");

                    bool alreadyWatching = false;

                    // CheckSession runs inside the lock. A failed check therefore leaves the
                    // watcher table unchanged, because the exception is thrown before any entry is
                    // added.
                    lock (_Watchers)
                    {
                        _PeopleManager.Session.CheckSession();

                        List<WorkgroupActivationList> watchers;

                        if (!_Watchers.TryGetValue(workgroupName, out watchers))
                        {
                            // We're watching for the first time.
                            watchers = new List<WorkgroupActivationList>();
                            _Watchers.Add(workgroupName, watchers);
                        }
                        else
                        {
                            // Someone has already started watching.
                            alreadyWatching = true;
                        }

                        // Adding the same watcher twice to one workgroup is rejected. The check
                        // runs after a new list may have been added, so a rejected first watcher
                        // can still leave an empty list registered.
                        if (watchers.Contains(watcher))
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        watchers.Add(watcher);
                    }

                    // The subscribe message is sent only for the first watcher of a workgroup, and
                    // only after the lock is released, so the server round trip does not block
                    // other callers.
                    if (!alreadyWatching)
                    {
                        // We weren't watching before so start watching the list.
                        try
                        {
                            StartWatchingImpl(workgroupName);
                        }
                        catch
                        {
                            lock (_Watchers)
                            {
                                List<WorkgroupActivationList> registered;
                                if (_Watchers.TryGetValue(workgroupName, out registered))
                                {
                                    registered.Remove(watcher);
                                    if (registered.Count == 0)
                                    {
                                        _Watchers.Remove(workgroupName);
                                    }
                                }
                            }

                            throw;
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes a watcher of a workgroup activation list.
        /// </summary>
        /// <param name="watcher">The watcher to remove.</param>
        internal void StopWatching(WorkgroupActivationList watcher)
        {
            using (TraceTopics.People.scope())
            {
                Guard.ArgumentNotNull(watcher, "watcher");

                try
                {
                    bool stopWatching = false;
                    string workgroupName = string.Empty;

                    lock (_Watchers)
                    {
                        // A watcher is removed from the first workgroup found holding it, and the
                        // loop stops. The break also keeps the loop from continuing after the
                        // dictionary has been modified.
                        foreach (var entry in _Watchers)
                        {
                            if (entry.Value.Contains(watcher))
                            {
                                entry.Value.Remove(watcher);

                                if (entry.Value.Count == 0)
                                {
                                    // No one else is watching, remove from dictionary and stop watching
                                    stopWatching = true;
                                    workgroupName = entry.Key;
                                    // The entry is removed only when its last watcher leaves,
                                    // which is what triggers the unsubscribe below.
                                    _Watchers.Remove(workgroupName);
                                }

                                break;
                            }
                        }
                    }

                    // The unsubscribe is sent outside the lock. If the watcher was not found
                    // anywhere, nothing is sent and no error is raised.
                    if (stopWatching)
                    {
                        StopWatchingImpl(workgroupName);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sends the message to the server to start watching the workgroup activation list. 
        /// </summary>
        /// <param name="workgroupName">Name of the workgroup.</param>
        private void StartWatchingImpl(string workgroupName)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("workgroupName={}, InstanceId={}", workgroupName,
                                _InstanceId);

                    _PeopleManager.Session.CheckSession();

                    // Start watching the workgroup list.
                    Message message = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AgentActivationWatchGroups);
                    NotifierWriter writer = message.Payload.Writer;

                    // 1 = Workgroup.
                    writer.Write(1);

                    writer.Write(workgroupName);

                    // True = Subscribe
                    writer.Write(true);
                    _PeopleManager.Session.SendMessageAndThrowIfError(message);

                    TraceTopics.People.note("Success");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the message to the server to stop watching the specified object.
        /// </summary>
        /// <param name="workgroupName">Name of the workgroup.</param>
        private void StopWatchingImpl(string workgroupName)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("workgroupName={}, InstanceId={}", workgroupName,
                                _InstanceId);

                    // When the connection is down, unsubscribing is skipped silently, so
                    // StopWatching still succeeds after a disconnect.
                    if (_PeopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        return;
                    }

                    // Stop watching the list.
                    Message message = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AgentActivationWatchGroups);
                    NotifierWriter writer = message.Payload.Writer;

                    // 1 = Workgroup.
                    writer.Write(1);

                    writer.Write(workgroupName);

                    // False = Unsubscribe.
                    writer.Write(false);
                    _PeopleManager.Session.SendMessageAndThrowIfError(message);

                    TraceTopics.People.note("Success");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the workgroup activation list changed messages.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void HandleWorkgroupActivationListChangedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // When nothing is watched, the message is dropped before its payload is read.
                    if (_Watchers.Count == 0)
                    {
                        TraceTopics.People.note("No watchers for workgroup activation, ignoring... InstanceId={}", this._InstanceId);
                        return;
                    }

                    TraceTopics.People.status("InstanceId={}", this._InstanceId);

                    // The changes are grouped by workgroup name, so each watcher gets one
                    // OnListChanged call per message with all of that workgroup's changes. For
                    // example, three events for workgroup A and one for workgroup B give two
                    // calls.
                    var eventBuckets = new Dictionary<string, List<WorkgroupActivation>>();
                    NotifierReader reader = message.Payload.Reader;

                    // Get how many update events there are.
                    int eventCount = reader.ReadInt32();

                    for (var eventIndex = 0; eventIndex < eventCount; eventIndex++)
                    {
                        // Get workgroup name.
                        var workgroupName = reader.ReadString();

                        // Get the activation.
                        var activation = new WorkgroupActivation(reader.ReadString(), reader.ReadString(), reader.ReadBoolean());

                        // Add the workgroup and user to a Dictionary.
                        List<WorkgroupActivation> activationList;
                        if (!eventBuckets.TryGetValue(workgroupName, out activationList))
                        {
                            TraceTopics.People.note("Workgroup update received: {}", workgroupName);

                            // Add a new list for the workgroup.
                            activationList = new List<WorkgroupActivation>();
                            eventBuckets.Add(workgroupName, activationList);
                        }

                        // Add the activation.
                        activationList.Add(activation);

                        // Update the internal activation list.
                        lock (_ActivationDictionary)
                        {
                            List<WorkgroupActivation> currentActivationList;
                            if (!_ActivationDictionary.TryGetValue(workgroupName, out currentActivationList))
                            {
                                // The group doesn't exist, add it.
                                currentActivationList = new List<WorkgroupActivation>();
                                currentActivationList.Add(activation);
                                _ActivationDictionary.Add(workgroupName, currentActivationList);
                            }
                            else
                            {
                                // The workgroup exists, update it's entries.
                                WorkgroupActivation cachedActivation = currentActivationList.FirstOrDefault(m => m.UserId.Equals(activation.UserId, StringComparison.InvariantCultureIgnoreCase));
                                if (cachedActivation != null)
                                {
                                    // The existing entry is changed in place, so a collection
                                    // returned earlier by GetActivationList that wraps this list
                                    // shows the new state.
                                    cachedActivation.IsActive = activation.IsActive;
                                }
                                else
                                {
                                    // New user in the group.
                                    cachedActivation = new WorkgroupActivation(activation.UserId, activation.DisplayName, activation.IsActive);
                                    currentActivationList.Add(cachedActivation);
                                }
                            }
                        }
                    }

                    // Get the workgroup activation lists that are watching that workgroup.
                    List<KeyValuePair<List<WorkgroupActivationList>, List<WorkgroupActivation>>> eventList;
                    // The watcher lists are captured under the lock. The events are raised only
                    // after the lock is released.
                    lock (_Watchers)
                    {
                        eventList = eventBuckets.Select(bucket =>
                                {
                                    List<WorkgroupActivationList> watchers;
                                    if (!_Watchers.TryGetValue(bucket.Key, out watchers))
                                    {
                                        // This really shouldn't happen since we're watching.
                                        TraceTopics.People.note("Workgroup update received: {}", bucket.Key);
                                    }

                                    // A workgroup with no current watchers still gets an empty
                                    // watcher list, so the notification step below runs without a
                                    // null check and simply notifies no one for it.
                                    return new KeyValuePair<List<WorkgroupActivationList>, List<WorkgroupActivation>>((watchers ?? new List<WorkgroupActivationList>()).ToList(), bucket.Value);
                                }).ToList();
                    }

                    // Send the events for each workgroup that changed.
                    eventList.ForEach(notification => notification.Key.ForEach(watcher => watcher.OnListChanged(notification.Value)));
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion
    }
}
