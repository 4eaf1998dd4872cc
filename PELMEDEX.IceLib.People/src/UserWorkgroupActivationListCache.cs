/*
 * Keeps a cache of the session user's activation flag in each workgroup, keyed by workgroup name,
 * and keeps it current from the server. Starting or changing a watch picks one of two request
 * paths, depending on whether the server supports version 1 of the user workgroup activations
 * feature. The legacy path queries the flags with GetUserWorkgroupActivations and then sends a
 * separate watch message. The newer path sends one typed request that both queries and starts the
 * watch. Stopping makes the same choice and sends nothing when the connection is not up.
 * HandleUserActivationChangedMessage applies server change messages to the cache and notifies each
 * UserWorkgroupActivationList watcher whose watched names include the changed workgroup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People.Internal;
using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Cached objects are UserWorkgroupActivationCache entries keyed by workgroup name, and each
    /// entry carries the user id it belongs to.
    /// </summary>
    internal class UserWorkgroupActivationListCache : PeopleWatchedObjectsCache<UserWorkgroupActivation, UserWorkgroupActivationCache, UserWorkgroupActivationProperty>
    {
        internal UserWorkgroupActivationListCache(PeopleManager peopleManager) :
            base(peopleManager, false)
        {
        }

        /// <summary>
        /// objectNames are workgroup names and become the cache keys. On the legacy path the query
        /// runs before the watch message, so the cache holds the current flags for those names once
        /// the watch is registered.
        /// </summary>
        protected override Action StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    // When this returns false, the server lacks version 1 of the activations
                    // feature, so the query and the watch need two separate messages.
                    if (!PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(
                        InternalSupportedServerFeature.SupportedServerFeature_UserWorkgroupActivations, 1))
                    {
                        TraceTopics.People.verbose("Using legacy StartWatch because SM version is {}.", PeopleManager.Session.SessionManagerVersion);

                        // Query and start watch the legacy way.
                        QueryUserWorkgroupActivation(objectNames);
                        // The legacy watch message names only the user id and no workgroups, so
                        // the watch covers the user rather than the list in objectNames.
                        StartUserWorkgroupActivationWatch();
                    }
                    else
                    {
                        TraceTopics.People.verbose("Using optimized StartWatch.");

                        // Query and start watch the optimized way.
                        StartUserWorkgroupActivationWatchOptimized(objectNames);
                    }

                    return null;
                }
                catch (Exception e)
                {
                    // A bare throw rethrows after logging and keeps the original stack trace; the
                    // same pattern is used throughout this class.
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the workgroup count, then one (workgroup, session user id) pair per workgroup. The
        /// reply is read as a count followed by one boolean per requested workgroup, in request
        /// order. Example: ["Sales","Support"] writes 2, "Sales", uid, "Support", uid; a reply of
        /// 2, true, false gives [true, false]. A server error surfaces as an exception from
        /// SendMessageAndThrowIfError, which is logged and rethrown.
        /// </summary>
        internal void GetUserWorkgroupActivations(string[] workgroups, out bool[] activations)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // Checks the session before a message is built, so no request is attempted on
                    // a session that fails the check.
                    PeopleManager.Session.CheckSession();
                    var msg = PeopleManager.Session.CreateMessage((long)SMMessageType.GetUserWorkgroupActivations);

                    msg.Payload.Writer.Write(workgroups.Length);
                    foreach (var workgroup in workgroups)
                    {
                        msg.Payload.Writer.Write(workgroup);
                        msg.Payload.Writer.Write(PeopleManager.Session.UserId);
                    }

                    var responseMessage = PeopleManager.Session.SendMessageAndThrowIfError(msg);

                    var reader = responseMessage.Payload.Reader;

                    var numOfActivations = reader.ReadInt32();
                    activations = new bool[numOfActivations];

                    // The booleans arrive in request order, so activations[i] belongs to
                    // workgroups[i].
                    for (int i = 0; i < workgroups.Length; i++)
                    {
                        activations[i] = reader.ReadBoolean();
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Legacy query. When objectNames is null, nothing is sent or cached. Otherwise each name
        /// gets a fresh cache entry for the session user, holding the flag returned at the same
        /// index.
        /// </summary>
        private void QueryUserWorkgroupActivation(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (objectNames != null)
                    {
                        bool[] activations;
                        GetUserWorkgroupActivations(objectNames, out activations);

                        for (int i = 0; i < objectNames.Length; i++)
                        {
                            var userWorkgroupActivationCache = new UserWorkgroupActivationCache();
                            userWorkgroupActivationCache.UserId = PeopleManager.Session.UserId;
                            userWorkgroupActivationCache.Workgroup = objectNames[i];
                            userWorkgroupActivationCache.IsActive = activations[i];

                            // The workgroup name is the cache key, and the same key is used when
                            // change messages later update this entry.
                            AddObjectToCache(userWorkgroupActivationCache.Workgroup, userWorkgroupActivationCache);

                            TraceTopics.People.note("Got userWorkgroupActivationCache: {}", userWorkgroupActivationCache.Workgroup);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes a user count of 1, the session user id, and true to start the watch.
        /// EndUserWorkgroupActivationWatch sends the same message type with false.
        /// </summary>
        private void StartUserWorkgroupActivationWatch()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    var requestMessage = PeopleManager.Session.CreateMessage((long)SMMessageType.WatchUserWorkgroupActivations);
                    var writer = requestMessage.Payload.Writer;
                    writer.Write(1);   // Num of users
                    writer.Write(PeopleManager.Session.UserId); // user Id
                    writer.Write(true); // true for start watch.
                    PeopleManager.Session.SendMessageAndThrowIfError(requestMessage);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends one typed request that carries the user id, StartWatch set to true and the
        /// workgroup names. The response's AgentActivations list matches the request by position. A
        /// null objectNames sends nothing, so no watch is started on this path.
        /// </summary>
        private void StartUserWorkgroupActivationWatchOptimized(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                if (objectNames != null)
                {
                    try
                    {
                        var requestMessage = new AgentActivationQueryAndWatchSelfRequest()
                        {
                            UserId = PeopleManager.Session.UserId,
                            StartWatch = true,
                            WorkgroupsToQuery = objectNames.ToList()
                        };

                        var responseMessage = PeopleManager.Session.SendMessageAndThrowIfError<AgentActivationQueryAndWatchSelfRequest, AgentActivationQueryAndWatchSelfResponse>(requestMessage);
                        var actualActivationCount = responseMessage.AgentActivations.Count;
                        var requestedWorkgroupCount = objectNames.Length;

                        // Check for valid response.
                        if (actualActivationCount == requestedWorkgroupCount)
                        {
                            for (int i = 0; i < objectNames.Length; i++)
                            {
                                var userWorkgroupActivationCache = new UserWorkgroupActivationCache
                                {
                                    UserId = PeopleManager.Session.UserId,
                                    Workgroup = objectNames[i],
                                    IsActive = responseMessage.AgentActivations[i]
                                };

                                AddObjectToCache(userWorkgroupActivationCache.Workgroup, userWorkgroupActivationCache);

                                TraceTopics.People.note("Got userWorkgroupActivationCache: {}", userWorkgroupActivationCache.Workgroup);
                            }
                        }
                        else
                        {
                            TraceTopics.People.warning("Received agent workgroup activation list count of {} does not match the requested count of {}.",
                                actualActivationCount, requestedWorkgroupCount);
                        }
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        private void EndUserWorkgroupActivationWatch()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    var msg = PeopleManager.Session.CreateMessage((long)SMMessageType.WatchUserWorkgroupActivations);
                    var writer = msg.Payload.Writer;
                    writer.Write(1);   // Num of users
                    writer.Write(PeopleManager.Session.UserId); // user Id
                    writer.Write(false); // false for stop watch.
                    PeopleManager.Session.SendMessageAndThrowIfError(msg);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops the watch with the same typed request, this time with StartWatch set to false and
        /// an empty workgroup list; the response content is not read.
        /// </summary>
        private void EndUserWorkgroupActivationWatchOptimized()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    var requestMessage = new AgentActivationQueryAndWatchSelfRequest()
                    {
                        UserId = PeopleManager.Session.UserId,
                        StartWatch = false,
                        WorkgroupsToQuery = new List<string>(),
                    };

                    PeopleManager.Session.SendMessage<AgentActivationQueryAndWatchSelfRequest, AgentActivationQueryAndWatchSelfResponse>(requestMessage);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// On the legacy path only the new names are queried into the cache, and no watch message
        /// is sent, because the legacy watch started earlier is keyed by user id and not by
        /// workgroup. The optimized path resends the combined query-and-watch request with the new
        /// names. oldWatchedObjects is used only in the trace.
        /// </summary>
        protected override Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}\nnewWatchedObjects: {}\noldWatchedObjects: {}",
                        PeopleManager.PeopleId,
                        string.Join(",", newWatchedObjects ?? new string[0]),
                        string.Join(",", oldWatchedObjects));

                    if (!PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(
                        InternalSupportedServerFeature.SupportedServerFeature_UserWorkgroupActivations, 1))
                    {
                        TraceTopics.People.verbose("Using legacy ChangeWatch because SM version is {}.", PeopleManager.Session.SessionManagerVersion);

                        // Query the legacy way.
                        QueryUserWorkgroupActivation(newWatchedObjects);
                    }
                    else
                    {
                        TraceTopics.People.verbose("Using optimized StopWatch.");

                        // Query and start watch the optimized way.
                        StartUserWorkgroupActivationWatchOptimized(newWatchedObjects);
                    }

                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// When the connection is not Up, this returns at once and sends no stop request to the
        /// server.
        /// </summary>
        protected override Action StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                // If we're not connected, then we don't need to do anything.
                if (PeopleManager.Session.ConnectionState != PELMEDEX.IceLib.Connection.ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return null;
                }

                try
                {
                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    if (!PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(
                        InternalSupportedServerFeature.SupportedServerFeature_UserWorkgroupActivations, 1))
                    {
                        TraceTopics.People.verbose("Using legacy StopWatch because SM version is {}.", PeopleManager.Session.SessionManagerVersion);

                        // Stop watch the legacy way.
                        EndUserWorkgroupActivationWatch();
                    }
                    else
                    {
                        TraceTopics.People.verbose("Using optimized StopWatch.");

                        // Stop watch the optimized way.
                        EndUserWorkgroupActivationWatchOptimized();
                    }

                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
            
        }

        /// <summary>
        /// Applies a server change message to the cache. Each entry is read, cached and notified on
        /// its own before the next one is read. The whole message is ignored while WatchCount is 0.
        /// </summary>
        internal void HandleUserActivationChangedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if(WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for user activation, ignoring...");
                        return;
                    }

                    TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                    /* ArgumentName	                                    NativeType	Description
                       Count	                                            i4	Count of user workgroup activation changes
                       For each i (0 to Count-1):
                       UserId                                               UTF8	User ID
                       WorkgroupName	                                    UTF8	Name of the workgroup
                       IsActive                                             boolean Workgroup membership active flag value
                        * */

                    var reader = message.Payload.Reader;
                    var count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var cachedObject = new UserWorkgroupActivationCache();
                        string agenItUserId = reader.ReadString();
                        cachedObject.Workgroup = reader.ReadString();
                        cachedObject.IsActive = reader.ReadBoolean();
                        // The user id comes from the message, not from the session, so the cached
                        // entry records whichever user the server reported.
                        cachedObject.UserId = agenItUserId;

                        TraceTopics.People.note("Got User Activation for agent {} in workgroup {}", agenItUserId ?? "null", cachedObject.Workgroup);

                        // The map compares keys with current-culture, case-insensitive rules, so a
                        // change to "SALES" still matches a watcher that watches "Sales".
                        var changedProperties = new Dictionary<string, ReadOnlyCollection<UserWorkgroupActivationProperty>>(StringComparer.CurrentCultureIgnoreCase);

                        List<UserWorkgroupActivationProperty> modifiedProperties = null;
                        // UpdateObjectInCache fills modifiedProperties and returns a disposition.
                        // Only Changed leads to a notification; any other result leaves
                        // changedProperties empty, so the notification block is skipped for that
                        // entry.
                        var updateDisposition = UpdateObjectInCache(cachedObject.Workgroup, cachedObject, ref modifiedProperties);

                        if (updateDisposition == UpdateDisposition.Changed)
                        {
                            changedProperties.Add(cachedObject.Workgroup, new ReadOnlyCollection<UserWorkgroupActivationProperty>(modifiedProperties));
                        }

                        if (changedProperties.Count > 0)
                        {
                            var watchersToNotify = new Dictionary<UserWorkgroupActivationList, Dictionary<string, ReadOnlyCollection<UserWorkgroupActivationProperty>>>();

                            // Iterate through the watchers to find out what we need to notify.
                            lock (SyncRoot)
                            {
                                foreach (var watcherAndWatchedObjects in Watchers)
                                {
                                    // Watchers that are not UserWorkgroupActivationList instances
                                    // are skipped.
                                    var watcher = watcherAndWatchedObjects.Key as UserWorkgroupActivationList;
                                    if (watcher != null)
                                    {
                                        var watchedObjects = watcherAndWatchedObjects.Value.Names;
                                        var watchedChangedObjects = new Dictionary<string, ReadOnlyCollection<UserWorkgroupActivationProperty>>(StringComparer.CurrentCultureIgnoreCase);

                                        // Check to see which properties are being watched.
                                        foreach (var watchedObject in watchedObjects)
                                        {
                                            if (changedProperties.ContainsKey(watchedObject))
                                                watchedChangedObjects.Add(watchedObject, changedProperties[watchedObject]);
                                        }

                                        if (watchedChangedObjects.Count > 0)
                                        {
                                            watchersToNotify.Add(watcher, watchedChangedObjects);
                                        }
                                    }
                                }
                            }

                            // Now notify the watchers.
                            foreach (var cachedWatcher in watchersToNotify)
                            {
                                var watcher = cachedWatcher.Key;
                                // Each watcher receives only the changed workgroups it watches,
                                // together with their changed properties, plus two empty name
                                // collections.
                                watcher.OnObjectsChanged(cachedWatcher.Value, new ReadOnlyCollection<string>(new List<string>()), new ReadOnlyCollection<string>(new List<string>()));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }
    }
}
