/*
 * Keeps one lock-guarded cache of alert sets received from the server, and records for each
 * registered watcher either a category watch or an explicit alert-set watch, together with the
 * properties it wants. Start, change and stop calls register or unregister the watcher locally.
 * They compute the merged watch of all watchers before and after that step, and send a start,
 * change or stop request only when the merged watch differs. Any alert set XML in a response is
 * parsed into the shared cache. Server events for added, updated or removed alert sets update the
 * same cache, then notify each watcher whose watch covers an affected set; the callbacks run after
 * this class's lock is released. IsWatching decides that coverage from the watcher's explicit ids,
 * its category flags and the session user's relation to the set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Internal.XmlTransforms;
using PELMEDEX.ThinBridge;
using Version = System.Version;
using pelmedexLib = PELMEDEX.IceLib.Internal;
using IML = PELMEDEX.IceLib.Internal.Messages;
using IceLibStat = PELMEDEX.IceLib.Statistics;
using TLV = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Manages all alert catalog watch states.
    /// </summary>
    internal class AlertCatalogWatcherCache : IAlertCatalogWatcherCache
    {
        #region Private Members

        /// <summary>
        /// A reference to the StatisticsManager.
        /// </summary>
        readonly StatisticsManager _Manager;

        /// <summary>
        /// Maintains additional meta data on the watched categories for a watcher.
        /// </summary>
        private class AlertCatalogWatch
        {
            /// <summary>
            /// The watched categories, 0 if no category watch.
            /// </summary>
            public AlertSetCategories WatchedCategories;

            /// <summary>
            /// The watched alert set ids, if no category watch.
            /// </summary>
            public HashSet<string> WatchedAlertSetIds;

            /// <summary>
            /// The watched properties.
            /// </summary>
            public HashSet<AlertSet.Property> WatchedProperties;
        }

        /// <summary>
        /// Holds the result of merging newly received XML into an alert set that was already
        /// cached. ParseAlertSetXml uses it as the value in its "updated" output, and
        /// ProcessCatalogChange splits it into the property and rule maps of each watcher's event
        /// args.
        /// </summary>
        private class AlertChanges
        {
            /// <summary>
            /// The instance held in _AlertSets on which HelperMergeDiff was called, not the freshly
            /// parsed copy, so events refer to the object that stays in the cache.
            /// </summary>
            public AlertSetCache Cache;
            /// <summary>
            /// The property list returned by HelperMergeDiff; it becomes this alert set's entry in
            /// the changed-properties map of AlertCatalogChangedEventArgs.
            /// </summary>
            public List<AlertSet.Property> Properties;
            /// <summary>
            /// The rule deltas produced by the same HelperMergeDiff call; they become this alert
            /// set's entry in the rule-changes map of the event args.
            /// </summary>
            public List<AlertRuleDelta> Rules;
        }

        /// <summary>
        /// Keeps track of what each watcher is watching.
        /// </summary>
        private readonly Dictionary<IAlertCatalogWatcher, AlertCatalogWatch> _ManagedWatchers = new Dictionary<IAlertCatalogWatcher, AlertCatalogWatch>();

        /// <summary>
        /// Keeps track of all the cached alertsets.
        /// </summary>
        private readonly Dictionary<string, AlertSetCache> _AlertSets = new Dictionary<string, AlertSetCache>();

        /// <summary>
        /// The lock object.
        /// </summary>
        private readonly object _SyncRoot = new Object();

        #endregion

        /// <summary>
        /// Constructor. Intended for use within the SDK only.
        /// </summary>
        /// <param name="manager"><see cref="StatisticsManager"/></param>
        internal AlertCatalogWatcherCache(StatisticsManager manager)
        {
            // Every method reaches the session through this manager for the user id, connection
            // state, server version checks and message sending.
            _Manager = manager;
        }

        #region Public Properties

        /// <summary>
        /// Returns the same manager as _Manager; methods below use this property and the field
        /// interchangeably.
        /// </summary>
        public StatisticsManager StatisticsManager
        {
            get
            {
                return _Manager;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns whether the watcher is watching the AlertCatalog.
        /// </summary>
        /// <param name="watcher">The watch owner.</param>
        /// <returns>True, if watching; false if otherwise.</returns>
        public bool IsWatching(IAlertCatalogWatcher watcher)
        {
            // Only tests registration, so it is true for category, alert-set and admin watches
            // alike, even when none of the watcher's sets are cached yet.
            lock (_SyncRoot)
            {
                return _ManagedWatchers.ContainsKey(watcher);
            }
        }

        /// <summary>
        /// Returns whether the watcher is watching for the specified alert set.
        /// </summary>
        /// <param name="watcher">The watch owner.</param>
        /// <param name="alertSetId">The alert set id.</param>
        /// <returns>True, if watching; false if otherwise.</returns>
        public bool IsWatching(IAlertCatalogWatcher watcher, string alertSetId)
        {
            lock (_SyncRoot)
            {
                AlertSetCache cache;
                // Coverage is judged on the cached object, so an id the watcher listed explicitly
                // still yields false until a set with that id is in _AlertSets.
                return _AlertSets.TryGetValue(alertSetId, out cache) && IsWatching(watcher, cache);
            }
        }

        /// <summary>
        /// Returns whether the watcher is watching for the specified alert set.
        /// </summary>
        /// <param name="watcher">The watch owner.</param>
        /// <param name="alertSetCache">The <see cref="AlertSetCache"/> object.</param>
        /// <returns>True, if watching; false if otherwise.</returns>
        public bool IsWatching(IAlertCatalogWatcher watcher, AlertSetCache alertSetCache)
        {
            AlertCatalogWatch watch;

            lock (_SyncRoot)
            {
                // Only the lookup of the watch entry happens under the lock here; the remaining
                // checks work on the entry and alert set object that were passed in or found.
                if (!_ManagedWatchers.TryGetValue(watcher, out watch))
                {
                    return false;
                }
            }

            // Explicit ids are tested first. Alert-set watches fill them from the caller's list,
            // and category watches fill them through AddWatchedAlertSets. Once an id is recorded,
            // the set stays covered even if its owner or access mode later stops matching the
            // watcher's categories.
            if (watch.WatchedAlertSetIds.Contains(alertSetCache.Id))
            {
                return true;
            }

            // early out
            if (watch.WatchedCategories == AlertSetCategories.Unknown)
            {
                // Unknown marks an alert-set watch, so any set not in its explicit id list is not
                // covered, whatever its owner or access mode.
                return false;
            }

            // if we're admin, we should watch it regardless of category
            if ((watch.WatchedCategories & AlertSetCategories.AdminAccess) == AlertSetCategories.AdminAccess)
            {
                return true;
            }

            // The three owner branches compare the session user with the set's owner, ignoring
            // case, and then require the category flag that matches the set's access mode. For
            // example, a set the user owns with AccessMode Owned is covered only when the Owned
            // flag is set. When an owner branch matches, its answer is final.
            if (String.Compare(_Manager.Session.UserId, alertSetCache.Owner, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                alertSetCache.AccessMode == AlertSetAccessMode.OwnerDefault)
            {
                return (watch.WatchedCategories & AlertSetCategories.OwnerDefault) == AlertSetCategories.OwnerDefault;
            }

            if (String.Compare(_Manager.Session.UserId, alertSetCache.Owner, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                alertSetCache.AccessMode == AlertSetAccessMode.Owned)
            {
                return (watch.WatchedCategories & AlertSetCategories.Owned) == AlertSetCategories.Owned;
            }

            if (String.Compare(_Manager.Session.UserId, alertSetCache.Owner, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                alertSetCache.AccessMode == AlertSetAccessMode.Shared)
            {
                return (watch.WatchedCategories & AlertSetCategories.Shared) == AlertSetCategories.Shared;
            }

            // Reached only when no owner branch matched. A set the user subscribes to is covered
            // by either the Subscribed or the Shared flag.
            if (alertSetCache.SubscribedByUser)
            {
                // if the catalog is watching subscribed OR watching shared, we should watch it
                return (watch.WatchedCategories & AlertSetCategories.Subscribed) == AlertSetCategories.Subscribed ||
                       (watch.WatchedCategories & AlertSetCategories.Shared) == AlertSetCategories.Shared;
            }

            // Covers a Shared set that lists the session user among its subscribers (id compared
            // ignoring case) without SubscribedByUser being set; only the Shared flag counts here.
            if (alertSetCache.AlertSetSubscribers.Any(x => String.Compare(x.Id, _Manager.Session.UserId, StringComparison.InvariantCultureIgnoreCase) == 0) &&
               (alertSetCache.AccessMode == AlertSetAccessMode.Shared))
            {
                return (watch.WatchedCategories & AlertSetCategories.Shared) == AlertSetCategories.Shared;
            }

            // Nothing matched. One example is a set owned by another user that the session user
            // does not subscribe to, while the watcher has no AdminAccess flag.
            return false;
        }

        /// <summary>
        /// Returns a new list copied from the watcher's property set, so a caller that edits it
        /// does not change the stored watch. An unregistered watcher gets an empty list.
        /// </summary>
        public List<AlertSet.Property> GetWatchedProperties(IAlertCatalogWatcher watcher, AlertSetCache alertSetCache)
        {
            List<AlertSet.Property> propertyNames = new List<AlertSet.Property>();
            AlertCatalogWatch watch;
            if (_ManagedWatchers.TryGetValue(watcher, out watch))
            {
                propertyNames = watch.WatchedProperties.ToList();
            }
            
            return propertyNames;
        }

        /// <summary>
        /// Obtains the list of current category watchers.  Useful in determining if a new effective call is required.
        /// </summary>
        private List<AlertCategoryWatch> GetCategoryWatchList()
        {
            // One bucket exists for each single category flag. A watcher's combined flag value is
            // split across every bucket whose bit it contains, so each resulting entry describes
            // exactly one category.
            Dictionary<AlertSetCategories, List<AlertSet.Property>> watchedCategories = new Dictionary<AlertSetCategories, List<AlertSet.Property>>()
            {
                { AlertSetCategories.Owned, new List<AlertSet.Property>() },
                { AlertSetCategories.Shared, new List<AlertSet.Property>() },
                { AlertSetCategories.Subscribed, new List<AlertSet.Property>() },
                { AlertSetCategories.OwnerDefault, new List<AlertSet.Property>() },
                { AlertSetCategories.AdminAccess, new List<AlertSet.Property>() }
            };

            lock (_SyncRoot)
            {
                foreach (AlertCatalogWatch catalogWatch in _ManagedWatchers.Values)
                {
                    // Alert-set watches carry Unknown and are left out; they feed
                    // GetAlertSetWatchList instead.
                    if (catalogWatch.WatchedCategories != AlertSetCategories.Unknown)
                    {
                        // Builds a per-category union of properties without duplicates. For
                        // example, watcher A with Owned|Shared and {Id} and watcher B with Shared
                        // and {Owner} give Owned:[Id] and Shared:[Id, Owner]. A watcher with no
                        // properties adds nothing to any bucket.
                        foreach (AlertSet.Property property in catalogWatch.WatchedProperties)
                        {
                            if ((catalogWatch.WatchedCategories & AlertSetCategories.Owned) == AlertSetCategories.Owned &&
                                !watchedCategories[AlertSetCategories.Owned].Contains(property))
                            {
                                watchedCategories[AlertSetCategories.Owned].Add(property);
                            }

                            if ((catalogWatch.WatchedCategories & AlertSetCategories.Shared) == AlertSetCategories.Shared &&
                                !watchedCategories[AlertSetCategories.Shared].Contains(property))
                            {
                                watchedCategories[AlertSetCategories.Shared].Add(property);
                            }

                            if ((catalogWatch.WatchedCategories & AlertSetCategories.Subscribed) == AlertSetCategories.Subscribed &&
                                !watchedCategories[AlertSetCategories.Subscribed].Contains(property))
                            {
                                watchedCategories[AlertSetCategories.Subscribed].Add(property);
                            }

                            if ((catalogWatch.WatchedCategories & AlertSetCategories.OwnerDefault) == AlertSetCategories.OwnerDefault &&
                                !watchedCategories[AlertSetCategories.OwnerDefault].Contains(property))
                            {
                                watchedCategories[AlertSetCategories.OwnerDefault].Add(property);
                            }

                            if ((catalogWatch.WatchedCategories & AlertSetCategories.AdminAccess) == AlertSetCategories.AdminAccess &&
                                !watchedCategories[AlertSetCategories.AdminAccess].Contains(property))
                            {
                                watchedCategories[AlertSetCategories.AdminAccess].Add(property);
                            }
                        }
                    }
                }
            }

            List<AlertCategoryWatch> categoryWatches = new List<AlertCategoryWatch>();
            foreach (var kvp in watchedCategories)
            {
                // Empty buckets are dropped, so the list holds only categories with at least one
                // watched property. An empty list means no category watch is needed, which the
                // start and stop paths test with Count == 0 and Count > 0.
                if (kvp.Value.Count > 0)
                {
                    // Each category key and each property is mapped to the wire enums through
                    // ToInternalCategory and ToInternalProperty.
                    categoryWatches.Add(new AlertCategoryWatch()
                    {
                        WatchedCategories = ToInternalCategory(kvp.Key),
                        WatchedProperties = kvp.Value.ConvertAll<AlertSetProperty>(d => ToInternalProperty(d))
                    });
                }
            }

            return categoryWatches;
        }

        /// <summary>
        /// Determines whether a change is required.
        /// </summary>
        private static bool IsChangeCategoryWatchRequired(List<AlertCategoryWatch> currentWatch, List<AlertCategoryWatch> newWatch)
        {
            // quick check
            if (currentWatch.Count != newWatch.Count)
            {
                // A different number of categories means the merged watch changed, and the check
                // stops before any sorting.
                return true;
            }

            // Both lists are sorted in place by category so that dictionary enumeration order has
            // no effect. Callers get their lists back reordered, and the start and change paths
            // may then send the sorted new list.
            currentWatch.Sort((a, b) => ((Enum)a.WatchedCategories).CompareTo(b.WatchedCategories));
            newWatch.Sort((a, b) => ((Enum)a.WatchedCategories).CompareTo(b.WatchedCategories));

            for (int i = 0; i < currentWatch.Count; i++)
            {
                if (currentWatch[i].WatchedCategories != newWatch[i].WatchedCategories)
                {
                    return true;
                }

                // A different property count for the same category is enough to report a change
                // without sorting.
                if (currentWatch[i].WatchedProperties.Count != newWatch[i].WatchedProperties.Count)
                {
                    return true;
                }

                // The property lists are sorted in place and then compared pairwise. For example,
                // [Owner, Id] and [Id, Owner] become equal and report no change.
                currentWatch[i].WatchedProperties.Sort();
                newWatch[i].WatchedProperties.Sort();

                for (int j = 0; j < currentWatch[i].WatchedProperties.Count; j++)
                {
                    if (currentWatch[i].WatchedProperties[j] != newWatch[i].WatchedProperties[j])
                    {
                        return true;
                    }
                }
            }

            // Same categories with the same property sets in any order, so no request needs to be
            // sent.
            return false;
        }

        /// <summary>
        /// Begins alert category watch.
        /// </summary>
        public void StartWatching(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                // Any AdminAccess bit redirects to the admin overload. That overload ignores the
                // categories and properties passed here and watches All categories with every
                // property.
                if ((categories & AlertSetCategories.AdminAccess) != 0)
                {
                    StartWatching(watcher);
                    return;
                }

                lock (_SyncRoot)
                {
                    // A watcher can hold only one watch at a time; changing its kind requires
                    // StopWatching first.
                    if (_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // The merged watch is captured before and after registering the watcher, and
                    // the difference decides whether the server needs a new request.
                    List<AlertCategoryWatch> oldCategoryWatch = GetCategoryWatchList();
                    // The watcher is registered before any request, so the merged list includes
                    // it. The catch below removes it again if the request or the parsing throws.
                    _ManagedWatchers.Add(watcher, new AlertCatalogWatch()
                    {
                        WatchedAlertSetIds = new HashSet<string>(),
                        WatchedCategories = categories,
                        WatchedProperties = new HashSet<AlertSet.Property>(properties)
                    });
                    List<AlertCategoryWatch> newCategoryWatch = GetCategoryWatchList();

                    try
                    {
                        this.StatisticsManager.Session.CheckSession();

                        List<AlertSetCache> added = null;
                        SortedList<AlertSetCache, AlertChanges> updated = null;

                        // No earlier category watch means nothing is running on the server yet, so
                        // a start request carries the full merged list. Otherwise a change request
                        // is sent only when the merged watch differs.
                        if (oldCategoryWatch.Count == 0)
                        {
                            // this is the first category watch...
                            pelmedexLib.TraceTopics.Statistics.verbose("First watcher added, starting alert category watch.");
                            AlertCatalogStartWatchResponse initialResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogStartWatchRequest, AlertCatalogStartWatchResponse>(
                                new AlertCatalogStartWatchRequest()
                                {
                                    CategoryWatches = newCategoryWatch,
                                    ExplicitMessageVersion = 1
                                });

                            // Stores the returned sets in the shared cache; added receives only
                            // the sets whose ids were not cached before.
                            ParseAlertSetXml(initialResponse.AlertSetXml, out added, out updated);
                        }
                        else
                        {
                            // Category watches already exist, so the cache may already hold sets
                            // this watcher covers. Each cached id that IsWatching accepts is
                            // recorded for this watcher.
                            AddWatchedAlertSets(watcher, _AlertSets.Keys);
                            
                            if (!IsChangeCategoryWatchRequired(oldCategoryWatch, newCategoryWatch))
                            {
                                pelmedexLib.TraceTopics.Statistics.status("The effective category watch did not change, request satisfied.");
                            }
                            else
                            {
                                // else the watches don't match, update existing.
                                pelmedexLib.TraceTopics.Statistics.verbose("Updating existing category watch.");

                                AlertCatalogChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogChangeWatchRequest, AlertCatalogChangeWatchResponse>(
                                    new AlertCatalogChangeWatchRequest()
                                    {
                                        CategoryWatches = newCategoryWatch,
                                        ExplicitMessageVersion = 1
                                    });

                                // The change response may bring sets newly covered by the widened
                                // merged watch; they are parsed into the cache like the start
                                // response.
                                ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                            }
                        }

                        // added stays null when no request was sent because the merged watch was
                        // unchanged. Otherwise the newly cached sets that this watcher covers are
                        // recorded in its id list.
                        if (added != null)
                        {
                            AddWatchedAlertSets(watcher, added.Select(x => x.Id));
                        }
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable watch alert catalog.");
                        // The registration is rolled back so the same watcher can try again. Sets
                        // already parsed into the cache remain there.
                        _ManagedWatchers.Remove(watcher);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the watch options for the existing watch.
        /// </summary>
        public void ChangeWatch(IAlertCatalogWatcher watcher, AlertSetCategories categories, IEnumerable<AlertSet.Property> properties)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    // Only a registered watcher can change its watch; a missing entry throws
                    // ObjectNotWatched.
                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }
                    // An alert-set watch (Unknown) cannot become a category watch; this throws
                    // with the ObjectAlreadyWatched message after tracing the reason.
                    if (_ManagedWatchers[watcher].WatchedCategories == AlertSetCategories.Unknown)
                    {
                        InvalidOperationException err = new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectAlreadyWatched());
                        pelmedexLib.TraceTopics.Statistics.exception(err, "Converting from AlertSet watch to Category watch is not allowed.");
                        throw err;
                    }

                    List<AlertCategoryWatch> oldCategoryWatch = GetCategoryWatchList();
                    // The entry is replaced with a fresh one, so the explicit ids start empty. The
                    // next lines rebuild them from the cache under the new categories before the
                    // comparison, so the ids match the new watch even when no request is sent.
                    _ManagedWatchers[watcher] = new AlertCatalogWatch()
                    {
                        WatchedAlertSetIds = new HashSet<string>(),
                        WatchedCategories = categories,
                        WatchedProperties = new HashSet<AlertSet.Property>(properties)
                    };
                    List<AlertCategoryWatch> newCategoryWatch = GetCategoryWatchList();

                    AddWatchedAlertSets(watcher, _AlertSets.Keys);

                    // If other watchers already cover the new categories and properties, the
                    // merged watch is the same and the method returns without contacting the
                    // server.
                    if (!IsChangeCategoryWatchRequired(oldCategoryWatch, newCategoryWatch))
                    {
                        pelmedexLib.TraceTopics.Statistics.status("The effective category watch did not change, request satisfied.");
                        return;
                    }

                    try
                    {
                        this.StatisticsManager.Session.CheckSession();

                        // The request rebuilds the merged list, which has the same content as
                        // newCategoryWatch.
                        AlertCatalogChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogChangeWatchRequest, AlertCatalogChangeWatchResponse>(
                            new AlertCatalogChangeWatchRequest()
                            {
                                CategoryWatches = GetCategoryWatchList(),
                                ExplicitMessageVersion = 1
                            });

                        List<AlertSetCache> added;
                        SortedList<AlertSetCache, AlertChanges> updated;
                        // ParseAlertSetXml always assigns both outputs, so added is never null
                        // here, unlike in StartWatching.
                        ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);

                        if (added.Count > 0)
                        {
                            AddWatchedAlertSets(watcher, added.Select(x => x.Id));
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the replaced watch entry stays registered with its new
                        // categories, and the exception is rethrown.
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable modify watch on alert catalog.");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops alert category watch.
        /// </summary>
        private void StopWatchingCategory(IAlertCatalogWatcher watcher)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }

                    // keep track of the old watch state
                    List<AlertCategoryWatch> oldCategoryWatch = GetCategoryWatchList();
                    // The entry is removed before the merged watch is recomputed and is not
                    // restored if the request later fails.
                    _ManagedWatchers.Remove(watcher);
                    List<AlertCategoryWatch> newCategoryWatch = GetCategoryWatchList();

                    // Other watchers may still need the same categories and properties; then no
                    // request is needed.
                    if (!IsChangeCategoryWatchRequired(oldCategoryWatch, newCategoryWatch))
                    {
                        pelmedexLib.TraceTopics.Statistics.status("The effective category watch did not change, request satisfied.");
                        return;
                    }
                    
                    // Without an Up connection only the local entry is removed and no request is
                    // sent.
                    if (StatisticsManager.Session.ConnectionState != IceLib.Connection.ConnectionState.Up)
                    {
                        pelmedexLib.TraceTopics.Statistics.status("Session.ConnectionState is not Up.  Session is in the disconnected state.");
                        // we are disconnecting...so just return
                        return;
                    }

                    try
                    {
                        // If watchers remain, a change request sends the reduced merged list and
                        // its response is parsed into the cache without raising events. If this
                        // was the last category watcher, a stop request ends the server-side
                        // category watch.
                        if (newCategoryWatch.Count > 0)
                        {
                            pelmedexLib.TraceTopics.Statistics.verbose("Updating watch.");
                            AlertCatalogChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogChangeWatchRequest, AlertCatalogChangeWatchResponse>(
                                new AlertCatalogChangeWatchRequest()
                                {
                                    CategoryWatches = GetCategoryWatchList(),
                                    ExplicitMessageVersion = 1
                                });

                            List<AlertSetCache> added;
                            SortedList<AlertSetCache, AlertChanges> updated;
                            ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                        }
                        else
                        {
                            // last watcher
                            pelmedexLib.TraceTopics.Statistics.verbose("Stopping watch.");
                            StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogStopWatchRequest, AlertCatalogStopWatchResponse>(new AlertCatalogStopWatchRequest());
                        }
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to stop watching alert catalog.");
                        throw;
                    }
                }
            }
        }


        /// <summary>
        /// Gets the alert set watch list -- containing all alert sets and how their properties are being watched.
        /// </summary>
        private List<AlertSetWatch> GetAlertSetWatchList()
        {
            Dictionary<string, List<AlertSet.Property>> watchedAlertSetIds = new Dictionary<string, List<AlertSet.Property>>();

            lock (_SyncRoot)
            {
                foreach (AlertCatalogWatch catalogWatch in _ManagedWatchers.Values)
                {
                    // Only alert-set watches (Unknown) are merged here. For each id the properties
                    // of all watchers listing it are combined. For example, A watching {s1, s2}
                    // with {Owner} and B watching {s2} with {Id} give s1:[Owner] and s2:[Owner,
                    // Id].
                    if (catalogWatch.WatchedCategories == AlertSetCategories.Unknown)
                    {
                        foreach (string alertSetId in catalogWatch.WatchedAlertSetIds)
                        {
                            List<AlertSet.Property> properties;
                            // The id entry is created before the property loop, so an id listed by
                            // a watcher with no properties still appears, with an empty property
                            // list.
                            if (!watchedAlertSetIds.ContainsKey(alertSetId))
                            {
                                properties = new List<AlertSet.Property>();
                                watchedAlertSetIds.Add(alertSetId, properties);
                            }
                            else
                            {
                                properties = watchedAlertSetIds[alertSetId];
                            }

                            foreach (AlertSet.Property property in catalogWatch.WatchedProperties)
                            {
                                if (!properties.Contains(property))
                                {
                                    properties.Add(property);
                                }
                            }
                        }
                    }
                }
            }

            // now build the watch list.
            List<AlertSetWatch> alertSetWatches = new List<AlertSetWatch>();
            // One AlertSetWatch is built per id in dictionary order; the comparison sorts them
            // later.
            foreach (var kvp in watchedAlertSetIds)
            {
                alertSetWatches.Add(
                    new AlertSetWatch()
                    {
                        AlertSetId = kvp.Key,
                        WatchedProperties = kvp.Value.ConvertAll<AlertSetProperty>(d => ToInternalProperty(d))
                    });
            }
            return alertSetWatches;
        }

        /// <summary>
        /// Determines whether a change is required.
        /// </summary>
        private static bool IsChangeAlertSetWatchRequired(List<AlertSetWatch> currentWatch, List<AlertSetWatch> newWatch)
        {
            // quick check
            if (currentWatch.Count != newWatch.Count)
            {
                return true;
            }

            // Sorting both lists by id makes the pairwise comparison independent of dictionary
            // order, and it reorders the caller's lists in place.
            currentWatch.Sort((a, b) => a.AlertSetId.CompareTo(b.AlertSetId));
            newWatch.Sort((a, b) => a.AlertSetId.CompareTo(b.AlertSetId));

            for (int i = 0; i < currentWatch.Count; i++)
            {
                if (currentWatch[i].AlertSetId != newWatch[i].AlertSetId)
                {
                    return true;
                }

                if (currentWatch[i].WatchedProperties.Count != newWatch[i].WatchedProperties.Count)
                {
                    return true;
                }

                currentWatch[i].WatchedProperties.Sort();
                newWatch[i].WatchedProperties.Sort();

                // Properties are compared pairwise after both lists are sorted, so only the set of
                // properties matters, not their order.
                for (int j = 0; j < currentWatch[i].WatchedProperties.Count; j++)
                {
                    if (currentWatch[i].WatchedProperties[j] != newWatch[i].WatchedProperties[j])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Begins Alert Set property watch.
        /// </summary>
        public void StartWatching(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> watchedProperties)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    // Duplicate alert sets in the argument collapse to one id, and Unknown as the
                    // category marks this entry as an alert-set watch.
                    HashSet<string> alertSetIds = new HashSet<string>();
                    foreach (AlertSet alertSet in alertSets)
                    {
                        alertSetIds.Add(alertSet.Id);
                    }

                    List<AlertSetWatch> oldAlertSetWatch = GetAlertSetWatchList();
                    _ManagedWatchers.Add(watcher, new AlertCatalogWatch()
                    {
                        WatchedAlertSetIds = alertSetIds,
                        WatchedCategories = AlertSetCategories.Unknown,
                        WatchedProperties = new HashSet<AlertSet.Property>(watchedProperties)
                    });
                    List<AlertSetWatch> alertSetWatches = GetAlertSetWatchList();

                    // make the call, and update our catalog.
                    try
                    {
                        this.StatisticsManager.Session.CheckSession();

                        List<AlertSetCache> added = null;
                        SortedList<AlertSetCache, AlertChanges> updated = null;

                        // This follows the same decision as the category path: a start request
                        // when no alert-set watch existed, nothing when the merged watch is
                        // unchanged, and otherwise a change request with the full merged list.
                        if (oldAlertSetWatch.Count == 0)
                        {
                            // this is the first alert set watch...
                            pelmedexLib.TraceTopics.Statistics.verbose("First watcher added, starting alert set watch.");

                            AlertSetStartWatchResponse initialResponse = StatisticsManager.Session.SendMessage<AlertSetStartWatchRequest, AlertSetStartWatchResponse>(new AlertSetStartWatchRequest()
                            {
                                AlertSetWatches = alertSetWatches
                            });

                            // The parsed sets go into the shared cache. The watcher's explicit ids
                            // already came from the caller, so added is not used to extend them
                            // here.
                            ParseAlertSetXml(initialResponse.AlertSetXml, out added, out updated);
                        }
                        else if (!IsChangeAlertSetWatchRequired(oldAlertSetWatch, alertSetWatches))
                        {
                            pelmedexLib.TraceTopics.Statistics.status("The effective alert set watch did not change, request satisfied.");
                        }
                        else
                        {
                            // else the watches don't match, update existing.
                            pelmedexLib.TraceTopics.Statistics.verbose("Updating existing alert set watch.");

                            AlertSetChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessage<AlertSetChangeWatchRequest, AlertSetChangeWatchResponse>(new AlertSetChangeWatchRequest()
                            {
                                AlertSetWatches = alertSetWatches
                            });

                            ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                        }
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable watch alert catalog.");
                        // Same rollback as the category start: the watcher can retry, and already
                        // parsed sets stay cached.
                        _ManagedWatchers.Remove(watcher);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the AlertSet watch.
        /// </summary>
        public void ChangeWatch(IAlertCatalogWatcher watcher, IEnumerable<AlertSet> alertSets, IEnumerable<AlertSet.Property> properties)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }
                    // A category or admin watch cannot become an alert-set watch; this throws with
                    // the ObjectAlreadyWatched message.
                    if (_ManagedWatchers[watcher].WatchedCategories != AlertSetCategories.Unknown)
                    {
                        InvalidOperationException err = new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectAlreadyWatched());
                        pelmedexLib.TraceTopics.Statistics.exception(err, "Converting from Category watch to AlertSet watch is not allowed.");
                        throw err;
                    }

                    HashSet<string> alertSetIds = new HashSet<string>();
                    foreach (AlertSet alertSet in alertSets)
                    {
                        alertSetIds.Add(alertSet.Id);
                    }

                    List<AlertSetWatch> oldAlertSetWatch = GetAlertSetWatchList();
                    // Ids and properties are replaced wholesale, so sets left out of the new list
                    // stop being covered for this watcher. Their cache entries are not pruned
                    // here.
                    _ManagedWatchers[watcher] = new AlertCatalogWatch()
                    {
                        WatchedAlertSetIds = alertSetIds,
                        WatchedCategories = AlertSetCategories.Unknown,
                        WatchedProperties = new HashSet<AlertSet.Property>(properties)
                    };
                    List<AlertSetWatch> newAlertSetWatch = GetAlertSetWatchList();

                    if (!IsChangeAlertSetWatchRequired(oldAlertSetWatch, newAlertSetWatch))
                    {
                        pelmedexLib.TraceTopics.Statistics.status("The effective alert set watch did not change, request satisfied.");
                        return;
                    }

                    try
                    {
                        this.StatisticsManager.Session.CheckSession();

                        // Only reached when the merged alert-set watch changed; the full merged
                        // list is sent, not just this watcher's part.
                        AlertSetChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertSetChangeWatchRequest, AlertSetChangeWatchResponse>(new AlertSetChangeWatchRequest()
                        {
                            AlertSetWatches = newAlertSetWatch
                        });

                        List<AlertSetCache> added;
                        SortedList<AlertSetCache, AlertChanges> updated;
                        ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable modify watch on alert catalog.");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops alert set watch.
        /// </summary>
        private void StopWatchingAlertSets(IAlertCatalogWatcher watcher)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }

                    // keep track of the old watch state
                    List<AlertSetWatch> oldWatch = GetAlertSetWatchList();
                    // The entry is removed before the new merged list is computed and stays
                    // removed even if the request below fails.
                    _ManagedWatchers.Remove(watcher);
                    List<AlertSetWatch> newWatch = GetAlertSetWatchList();

                    if (!IsChangeAlertSetWatchRequired(oldWatch, newWatch))
                    {
                        pelmedexLib.TraceTopics.Statistics.status("The effective alert set watch did not change, request satisfied.");
                        return;
                    }

                    if (StatisticsManager.Session.ConnectionState != IceLib.Connection.ConnectionState.Up)
                    {
                        pelmedexLib.TraceTopics.Statistics.status("Session.ConnectionState is not Up.  Session is in the disconnected state.");
                        // we are disconnecting...so just return
                        return;
                    }

                    try
                    {
                        // Remaining alert-set watchers get a change request with the reduced list.
                        // Otherwise a stop request ends the server-side alert-set watch.
                        if (newWatch.Count > 0)
                        {
                            pelmedexLib.TraceTopics.Statistics.verbose("Updating watch.");
                            AlertSetChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AlertSetChangeWatchRequest, AlertSetChangeWatchResponse>(new AlertSetChangeWatchRequest()
                            {
                                AlertSetWatches = newWatch
                            });

                            List<AlertSetCache> added;
                            SortedList<AlertSetCache, AlertChanges> updated;
                            ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                        }
                        else
                        {
                            // last watcher
                            pelmedexLib.TraceTopics.Statistics.verbose("Stopping watch.");
                            StatisticsManager.Session.SendMessageAndThrowIfError<AlertSetStopWatchRequest, AlertSetStopWatchResponse>(new AlertSetStopWatchRequest());
                        }
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to stop watching alert catalog.");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops alert category watch for admin access.
        /// </summary>
        public void StopWatchingAlertAdministrator(IAlertCatalogWatcher watcher)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    pelmedexLib.TraceTopics.Statistics.verbose("Found SessionManager version '{}'", 
                        _Manager.Session.SessionManagerVersion);

                    // The server version check comes before the registration check, so an older
                    // server throws ServerOperationNotSupportedException even for an unregistered
                    // watcher.
                    if (_Manager.Session.SessionManagerVersion < new Version(4, 1, 0, 0))
                    {
                        throw new ServerOperationNotSupportedException();
                    }

                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }

                    // cache for when we stop watching
                    HashSet<string> affectedAlertSets = _ManagedWatchers[watcher].WatchedAlertSetIds;
                    // No merged-watch comparison is made here. When connected, the admin stop
                    // request is sent no matter which other watchers remain.
                    _ManagedWatchers.Remove(watcher);

                    if (StatisticsManager.Session.ConnectionState != IceLib.Connection.ConnectionState.Up)
                    {
                        pelmedexLib.TraceTopics.Statistics.status("Session.ConnectionState is not Up.  Session is in the disconnected state.");
                        // we are disconnecting...so just return
                        return;
                    }

                    try
                    {
                        pelmedexLib.TraceTopics.Statistics.verbose("Stopping admin watch.");
                        StatisticsManager.Session.SendMessageAndThrowIfError<AdminAlertCatalogStopWatchRequest, AdminAlertCatalogStopWatchResponse>(new AdminAlertCatalogStopWatchRequest());
                        // After the server stops the admin watch, cached sets listed for this
                        // watcher are dropped unless another watcher lists them. The disconnected
                        // path returns before this pruning.
                        RemoveUnwatchedAlertSets(affectedAlertSets);
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to stop watching alert catalog.");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops alert set watch or alert category watch.
        /// </summary>
        public void StopWatching(IAlertCatalogWatcher watcher)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (!_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                    }

                    // The id set is captured before the stop helper removes the entry, because
                    // pruning after the stop still needs it.
                    HashSet<string> affectedAlertSets = _ManagedWatchers[watcher].WatchedAlertSetIds;

                    // Admin watches started through the one-argument StartWatching carry All, not
                    // Unknown, so they also go through StopWatchingCategory here.
                    if (_ManagedWatchers[watcher].WatchedCategories == AlertSetCategories.Unknown)
                    {
                        StopWatchingAlertSets(watcher);
                    }
                    else
                    {
                        StopWatchingCategory(watcher);
                    }

                    // Pruning also runs when the helper returned early because nothing changed or
                    // the session was down. It is skipped only when the helper throws.
                    RemoveUnwatchedAlertSets(affectedAlertSets);
                }
            }
        }

        /// <summary>
        /// Adds alert sets to the list.
        /// </summary>
        private void AddWatchedAlertSets(IAlertCatalogWatcher watcher, IEnumerable<string> alertSetIds)
        {
            lock (_SyncRoot)
            {
                // The indexer throws KeyNotFoundException for an unregistered watcher, so callers
                // register the watcher first.
                AlertCatalogWatch catalogWatch = _ManagedWatchers[watcher];
                foreach(string alertSetId in alertSetIds)
                {
                    // Only ids that IsWatching accepts are recorded, which also requires the set
                    // to be in _AlertSets. The Contains test leaves ids that are already present
                    // untouched.
                    if (IsWatching(watcher, alertSetId) && !catalogWatch.WatchedAlertSetIds.Contains(alertSetId))
                    {
                        catalogWatch.WatchedAlertSetIds.Add(alertSetId);
                    }
                }
            }
        }

        /// <summary>
        /// Removes alert sets from the catalog that are no longer being watched by any watcher.
        /// </summary>
        /// <param name="alertSetIds">The id's of the alert sets to remove.</param>
        private void RemoveUnwatchedAlertSets(IEnumerable<string> alertSetIds)
        {
            lock (_SyncRoot)
            {
                foreach (String alertSetId in alertSetIds)
                {
                    bool remove = true;
                    // An id survives if any remaining watcher lists it explicitly. Coverage
                    // through category flags alone does not keep a set; for example, s1 listed
                    // only by the stopped watcher is removed even if another watcher's categories
                    // would match it.
                    foreach (KeyValuePair<IAlertCatalogWatcher, AlertCatalogWatch> watcher in _ManagedWatchers)
                    {
                        AlertCatalogWatch catalogWatch;
                        if (_ManagedWatchers.TryGetValue(watcher.Key, out catalogWatch) && catalogWatch.WatchedAlertSetIds.Contains(alertSetId))
                        {
                            remove = false;
                        }
                    }

                    if (remove)
                    {
                        _AlertSets.Remove(alertSetId);
                    }
                }
            }
        }

        #endregion

        #region Public Alert Catalog methods

        /// <summary>
        /// Begins an admin alert catalog watch over all categories and properties.
        /// </summary>
        /// <param name="watcher">The watch owner.</param>
        public void StartWatching(IAlertCatalogWatcher watcher)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                pelmedexLib.TraceTopics.Statistics.status("Invoked.");

                lock (_SyncRoot)
                {
                    if (_ManagedWatchers.ContainsKey(watcher))
                    {
                        throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    List<AlertCategoryWatch> oldCategoryWatch = GetCategoryWatchList();
                    // The admin watch uses All categories and every value of the AlertSet.Property
                    // enum. Because its categories are not Unknown, the category merge, IsWatching
                    // and StopWatching all treat it as a category watch.
                    _ManagedWatchers.Add(watcher, new AlertCatalogWatch()
                    {
                        WatchedAlertSetIds = new HashSet<string>(),
                        WatchedCategories = AlertSetCategories.All,
                        WatchedProperties = new HashSet<AlertSet.Property>((AlertSet.Property[])System.Enum.GetValues(typeof(AlertSet.Property)))
                    });
                    List<AlertCategoryWatch> newCategoryWatch = GetCategoryWatchList();

                    try
                    {
                        this.StatisticsManager.Session.CheckSession();

                        List<AlertSetCache> added = null;
                        SortedList<AlertSetCache, AlertChanges> updated = null;

                        // The first category watch sends the admin start request, which carries no
                        // category list. An existing watch whose merged list changes sends the
                        // same admin start request, read back as a change response.
                        if (oldCategoryWatch.Count == 0)
                        {
                            // this is the first category watch...
                            pelmedexLib.TraceTopics.Statistics.verbose("First watcher added, starting alert category watch.");
                            AlertCatalogStartWatchResponse initialResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AdminAlertCatalogStartWatchRequest, AlertCatalogStartWatchResponse>(
                                new AdminAlertCatalogStartWatchRequest()
                                {
                                    ExplicitMessageVersion = 1
                                });

                            ParseAlertSetXml(initialResponse.AlertSetXml, out added, out updated);
                        }
                        else
                        {
                            // As in the category start, cached ids this watcher covers are
                            // recorded before deciding whether a request is needed.
                            AddWatchedAlertSets(watcher, _AlertSets.Keys);

                            if (!IsChangeCategoryWatchRequired(oldCategoryWatch, newCategoryWatch))
                            {
                                pelmedexLib.TraceTopics.Statistics.status("The effective category watch did not change, request satisfied.");
                            }
                            else
                            {
                                // else the watches don't match, update existing.
                                pelmedexLib.TraceTopics.Statistics.verbose("Updating existing category watch.");

                                AlertCatalogChangeWatchResponse updateResponse = StatisticsManager.Session.SendMessageAndThrowIfError<AdminAlertCatalogStartWatchRequest, AlertCatalogChangeWatchResponse>(
                                    new AdminAlertCatalogStartWatchRequest()
                                    {
                                        ExplicitMessageVersion = 1
                                    });

                                ParseAlertSetXml(updateResponse.AlertSetXml, out added, out updated);
                            }
                        }

                        if (added != null)
                        {
                            AddWatchedAlertSets(watcher, added.Select(x => x.Id));
                        }
                    }
                    catch (Exception ex)
                    {
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable watch alert catalog.");
                        _ManagedWatchers.Remove(watcher);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the alert set.
        /// </summary>
        public void CreateAlertSet(EditableAlertSet fromSet)
        {
            using (ScopeTrace dump = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    AlertCatalogSaveAlertSetRequest req = new AlertCatalogSaveAlertSetRequest();
                    // The alert set is turned into a transform object and serialized as UTF-8 XML
                    // into memory, then read back as a string for the request.
                    AlertSetTransformSerializer serializer = new AlertSetTransformSerializer();
                    AlertSetTransform transform = new AlertSetTransform();
                    transform.PopulateFromAlertSet(fromSet);

                    using (MemoryStream strm = new MemoryStream())
                    {
                        using (XmlTextWriter xw = new XmlTextWriter(strm, Encoding.UTF8))
                        {
                            try
                            {
                                serializer.Serialize(xw, transform);
                            }
                            catch (Exception ex)
                            {
                                pelmedexLib.TraceTopics.Statistics.exception(ex, "Serializing");
                                throw;
                            }

                            // The stream is rewound so the reader starts at the beginning of what
                            // the serializer wrote.
                            strm.Seek(0, SeekOrigin.Begin);
                            using (StreamReader sr = new StreamReader(strm, Encoding.UTF8))
                            {
                                req.AlertSetXml = sr.ReadToEnd();
                            }
                        }
                    }

                    // Create and update send the same request type built the same way from the
                    // editable set. Neither call modifies the local cache.
                    req.ExplicitMessageVersion = 1;
                    this.StatisticsManager.Session.SendMessage<AlertCatalogSaveAlertSetRequest, AlertCatalogSaveAlertSetResponse>(req);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to create the alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the alert set.
        /// </summary>
        public void UpdateAlertSet(EditableAlertSet fromSet)
        {
            using (ScopeTrace dump = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    AlertCatalogSaveAlertSetRequest req = new AlertCatalogSaveAlertSetRequest();
                    AlertSetTransformSerializer serializer = new AlertSetTransformSerializer();
                    AlertSetTransform transform = new AlertSetTransform();
                    transform.PopulateFromAlertSet(fromSet);

                    using (MemoryStream strm = new MemoryStream())
                    {
                        using (XmlTextWriter xw = new XmlTextWriter(strm, Encoding.UTF8))
                        {
                            try
                            {
                                serializer.Serialize(xw, transform);
                            }
                            catch (Exception ex)
                            {
                                pelmedexLib.TraceTopics.Statistics.exception(ex, "Serializing");
                                throw;
                            }

                            strm.Seek(0, SeekOrigin.Begin);
                            using (StreamReader sr = new StreamReader(strm, Encoding.UTF8))
                            {
                                req.AlertSetXml = sr.ReadToEnd();
                            }
                        }
                    }

                    req.ExplicitMessageVersion = 1;
                    // Unlike CreateAlertSet, this send checks the response and throws on an error
                    // result, which also makes TransferOwnership fail on a rejected update.
                    this.StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogSaveAlertSetRequest, AlertCatalogSaveAlertSetResponse>(req);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to update the alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the alert set.
        /// </summary>
        public void RemoveAlertSet(string alertSetId)
        {
            using (ScopeTrace dump = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    AlertCatalogDeleteAlertSetRequest req = new AlertCatalogDeleteAlertSetRequest()
                    {
                        AlertSetId = alertSetId
                    };

                    // Only the server request is made here; the cached set stays until the server
                    // sends a removal handled by HandleAlertSetsRemoved.
                    this.StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogDeleteAlertSetRequest, AlertCatalogDeleteAlertSetResponse>(req);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to remove the alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the subscriptions for an alert set.
        /// </summary>
        public void UpdateSubscriptions(IEnumerable<AlertSetSubscriber> subscribers, string alertSetId)
        {
            using (ScopeTrace dump = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    // Only editable subscribers are sent, each converted to the wire type through
                    // AlertSetSubscriber.ToWireProtocol.
                    AlertCatalogUpdateSubscriptionsRequest msg = new AlertCatalogUpdateSubscriptionsRequest()
                    {
                        Subscribers = subscribers.Where(x => x.IsEditable).ToList().ConvertAll<IceLibStat.Internal.Messages.AlertSetSubscriber>(AlertSetSubscriber.ToWireProtocol),
                        AlertSetId = alertSetId
                    };

                    this.StatisticsManager.Session.SendMessageAndThrowIfError<AlertCatalogUpdateSubscriptionsRequest, AlertCatalogUpdateSubscriptionsResponse>(msg);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to update the subscriptions for the alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Transfers the ownership of an alert set.
        /// </summary>
        public void TransferOwnership(string userId, AlertSet alertSet)
        {
            using (ScopeTrace dump = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    // Ownership moves through an ordinary Modify update with the new owner.
                    // UpdateAlertSet checks the session again and logs any failure before this
                    // method logs it once more.
                    EditableAlertSet editableAlertSet = new EditableAlertSet(EditableAlertSetUpdateOperation.Modify, alertSet);
                    editableAlertSet.Owner = userId;

                    // If the new owner is listed as a subscriber (exact id match), that entry is
                    // removed from the editable copy before it is saved.
                    AlertSetSubscriber subscriber = alertSet.AlertSetSubscribers.FirstOrDefault(x => x.Id == userId);
                    if (subscriber != null)
                    {
                        editableAlertSet.RemoveSubscriber(subscriber);
                    }

                    UpdateAlertSet(editableAlertSet);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to transfer the ownership of an alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a list of watched alert sets.
        /// </summary>
        public ReadOnlyCollection<AlertSet> GetAlertSets(IAlertCatalogWatcher watcher)
        {
            List<AlertSet> alertSets = new List<AlertSet>();

            lock (_SyncRoot)
            {
                foreach (AlertSetCache alertSetCache in _AlertSets.Values)
                {
                    // An unregistered watcher fails IsWatching for every set, so it gets an empty
                    // list and the indexer below is never reached.
                    if (IsWatching(watcher, alertSetCache))
                    {
                        // Each AlertSet wraps the cached object together with a copy of the
                        // watcher's property list.
                        alertSets.Add(new AlertSet(alertSetCache, _ManagedWatchers[watcher].WatchedProperties.ToList()));
                    }
                }
            }
            return alertSets.AsReadOnly();
        }


        /// <summary>
        /// Returns a list of watched shared alert sets.
        /// </summary>
        public ReadOnlyCollection<AlertSet> GetWatchedSharedAlertSets(IAlertCatalogWatcher watcher)
        {
            List<AlertSet> alertSets = new List<AlertSet>();

            lock (_SyncRoot)
            {
                foreach (AlertSetCache alertSetCache in _AlertSets.Values)
                {
                    // Same filter as GetAlertSets, limited to sets whose access mode is Shared.
                    if (alertSetCache.AccessMode == AlertSetAccessMode.Shared && IsWatching(watcher, alertSetCache))
                    {
                        alertSets.Add(new AlertSet(alertSetCache, _ManagedWatchers[watcher].WatchedProperties.ToList()));
                    }
                }
            }
            return alertSets.AsReadOnly();
        }

        /// <summary>
        /// Returns a list of watched alert sets.
        /// </summary>
        public ReadOnlyCollection<AlertSet> GetWatchedAlertSets(IAlertCatalogWatcher watcher)
        {
            List<AlertSet> alertSets = new List<AlertSet>();

            lock (_SyncRoot)
            {
                foreach (AlertSetCache alertSetCache in _AlertSets.Values)
                {
                    // Uses the same coverage test and wrapping as GetAlertSets, so both return the
                    // same sets.
                    if (IsWatching(watcher, alertSetCache))
                    {
                        alertSets.Add(new AlertSet(alertSetCache, _ManagedWatchers[watcher].WatchedProperties.ToList()));
                    }
                }
            }
            return alertSets.AsReadOnly();
        }

        /// <summary>
        /// Returns the watched alert set which has AccessMode == OwnerDefault.
        /// </summary>
        /// <returns>The first <see cref="AlertSet"/> with <see cref="AlertSetAccessMode"/> OwnerDefault being watched by the specified watcher.</returns>
        /// <exception cref="InvalidOperationException">Thrown if a watched AlertSet with OwnerDefault is not found.</exception>
        /// <remarks>Non-admin users can only have 1 OwnerDefault or Owned AlertSet. If more than 1 are watched for some reason while admin this will return the first AlertSet with OwnerDefault regardless if there is an Owned AlertSet as well.</remarks>
        public AlertSet GetWatchedOwnerDefaultAlertSet(IAlertCatalogWatcher watcher)
        {
            lock (_SyncRoot)
            {
                // Returns the first match in dictionary enumeration order. It throws
                // ObjectNotWatched when no covered OwnerDefault set is cached, which includes
                // unregistered watchers.
                foreach (AlertSetCache alertSetCache in _AlertSets.Values)
                {
                    if (alertSetCache.AccessMode == AlertSetAccessMode.OwnerDefault && IsWatching(watcher, alertSetCache))
                    {
                        return new AlertSet(alertSetCache, _ManagedWatchers[watcher].WatchedProperties.ToList());
                    }
                }
            }
            throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
        }


        /// <summary>
        /// Returns a list of alert definitions.
        /// </summary>
        public ReadOnlyCollection<AlertDefinition> GetAlertDefinitions(IAlertCatalogWatcher watcher, StatisticKey statisticKey, bool subscribedOnly)
        {
            List<AlertDefinition> alertDefinitions = new List<AlertDefinition>();
            lock (_SyncRoot)
            {
                foreach (AlertSetCache alertSetCache in _AlertSets.Values)
                {
                    // This scans the whole cache without IsWatching. When subscribedOnly is set,
                    // only sets the user subscribes to are considered.
                    if (!subscribedOnly || alertSetCache.SubscribedByUser)
                    {
                        AlertDefinition currentDef;
                        if (alertSetCache.AlertMap.TryGetValue(statisticKey, out currentDef))
                        {
                            // The user's own definitions require the OwnerDefault flag and all
                            // others require AdminAccess, so an alert-set watch (Unknown) never
                            // gets any. An unregistered watcher makes the indexer throw
                            // KeyNotFoundException once a matching definition is found.
                            if (String.Compare(currentDef.AlertSet.Owner, _Manager.Session.UserId, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if ((_ManagedWatchers[watcher].WatchedCategories & AlertSetCategories.OwnerDefault) != 0)
                                {
                                    alertDefinitions.Add(currentDef);
                                }
                            }
                            else
                            {
                                if ((_ManagedWatchers[watcher].WatchedCategories & AlertSetCategories.AdminAccess) != 0)
                                {
                                    alertDefinitions.Add(currentDef);
                                }
                            }
                        }
                    }
                }
            }

            return alertDefinitions.AsReadOnly();
        }


        /// <summary>
        /// Retrieves a watched alert set from the AlertSetCache.
        /// </summary>
        public AlertSet GetAlertSet(IAlertCatalogWatcher watcher, string alertSetId)
        {
            AlertSet alertSet;
            lock (_SyncRoot)
            {
                // IsWatching with an id checks both that the set is cached and that it is covered,
                // so the indexer below cannot miss.
                if (!IsWatching(watcher, alertSetId))
                {
                    throw new InvalidOperationException(pelmedexLib.CommonResourceStrings.ObjectNotWatched());
                }
                alertSet = new AlertSet(_AlertSets[alertSetId], _ManagedWatchers[watcher].WatchedProperties.ToList());
            }
            return alertSet;
        }

        /// <summary>
        /// Invokes the subscribe command..
        /// </summary>
        /// <param name="alertSetToSubscribe">The alert set to subscribe to or unsubscribe from.</param>
        /// <param name="subscribeFlag">True, to subscribe; false to unsubscribe.</param>
        public void Subscribe(AlertSet alertSetToSubscribe, bool subscribeFlag)
        {
            using (ScopeTrace trace = pelmedexLib.TraceTopics.Statistics.scope())
            {
                try
                {
                    pelmedexLib.TraceTopics.Statistics.status("Invoked.");
                    this.StatisticsManager.Session.CheckSession();

                    AlertCatalogSubscribeRequest m = new AlertCatalogSubscribeRequest()
                    {
                        AlertSetId = alertSetToSubscribe.Id,
                        SubscribeFlag = subscribeFlag
                    };

                    // Only the request is sent; any change to SubscribedByUser reaches the cache
                    // through a later server update.
                    this.StatisticsManager.Session.SendMessage<AlertCatalogSubscribeRequest, AlertCatalogSubscribeResponse>(m);
                }
                catch (Exception ex)
                {
                    pelmedexLib.TraceTopics.Statistics.exception(ex, "Unable to change the subscription to the alert set.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Converts the specified new alert sets xml into alert set cache objects.
        /// </summary>
        /// <param name="alertSetsXml">The new watched alert sets</param>
        /// <param name="added">Any new AlertSets added to the AlertCatalog.</param>
        /// <param name="updated">Any updated AlertSets in the AlertCatalog.</param>
        private void ParseAlertSetXml(IEnumerable<String> alertSetsXml, out List<AlertSetCache> added, out SortedList<AlertSetCache, AlertChanges> updated)
        {
            // Both outputs are assigned before the loop, so callers always get non-null lists, and
            // empty input gives two empty lists.
            added = new List<AlertSetCache>();
            updated = new SortedList<AlertSetCache, AlertChanges>();

            lock (_SyncRoot)
            {
                foreach (string xml in alertSetsXml)
                {
                    try
                    {
                        AlertSetTransformSerializer serializer = new AlertSetTransformSerializer();
                        // Each XML string is deserialized on its own, and a result that is not an
                        // AlertSetTransform is skipped without a trace.
                        AlertSetTransform transform  = serializer.Deserialize(new StringReader(xml)) as AlertSetTransform;
                        pelmedexLib.TraceTopics.Statistics.verbose("Contained AlertSetXml: {}", xml);
                        if (transform != null)
                        {
                            AlertSetCache cache = transform.ConvertToAlertSetCache(StatisticsManager.Session);

                            // A known id is merged into the cached object and recorded as updated.
                            // An unknown id is inserted and recorded as added.
                            if (_AlertSets.ContainsKey(transform.Id))
                            {
                                List<AlertRuleDelta> ruleDeltas;
                                List<AlertSet.Property> changedProperties = _AlertSets[cache.Id].HelperMergeDiff(cache, out ruleDeltas);
                                // If the same id appears twice in one batch, SortedList.Add throws
                                // after the second merge; the catch below logs it and the loop
                                // continues.
                                updated.Add(_AlertSets[cache.Id], new AlertChanges() { Cache = _AlertSets[cache.Id], Properties = changedProperties, Rules = ruleDeltas });
                            }
                            else
                            {
                                _AlertSets.Add(cache.Id, cache);
                                added.Add(cache);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A malformed item is logged with its XML and skipped, so one bad alert
                        // set does not stop the rest of the batch.
                        pelmedexLib.TraceTopics.Statistics.exception(ex, "ParseAlertSetXml: Invalid alert set found. Ignoring the alert set and continuing.  XML={}", xml);  
                    }
                }
            }
        }

        /// <summary>
        /// Derives message behavior based on received data from server.
        /// </summary>
        public void HandleAlertSetsAdded(StatisticsManager manager, TLV message)
        {
            pelmedexLib.TraceTopics.Statistics.status("Invoked.");
            AlertSetsAddedEvent msg = new AlertSetsAddedEvent();
            // The event is read from the message payload. Added and updated events both go through
            // ProcessCatalogChange, so an "added" set that is already cached is reported as an
            // update.
            msg.ReadFrom(manager.Session, message.Payload.Reader);

            ProcessCatalogChange(msg.AlertSetXml);
        }

        /// <summary>
        /// Derives message behavior based on received data from server.
        /// </summary>
        public void HandleAlertSetsUpdated(StatisticsManager manager, TLV message)
        {
            pelmedexLib.TraceTopics.Statistics.status("Invoked.");
            AlertSetsUpdatedEvent msg = new AlertSetsUpdatedEvent();
            msg.ReadFrom(manager.Session, message.Payload.Reader);

            ProcessCatalogChange(msg.AlertSetXml);
        }

        /// <summary>
        /// Determines what the corresponding AlertCatalogChangedEventArgs should be.  Invokes AlertCatalogChanged.
        /// </summary>
        private void ProcessCatalogChange(IEnumerable<string> alertSetXml)
        {
            List<AlertSetCache> added;
            SortedList<AlertSetCache, AlertCatalogWatcherCache.AlertChanges> updated;
            ParseAlertSetXml(alertSetXml, out added, out updated);

            // Watchers are notified only when the batch changed the cache; an empty or fully
            // invalid batch raises nothing.
            if (added.Count > 0 || updated.Count > 0)
            {
                Dictionary<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> catalogEvents =
                    new Dictionary<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>>();

                lock (_SyncRoot)
                {
                    // by here, our cache has the updated state.
                    foreach (KeyValuePair<IAlertCatalogWatcher, AlertCatalogWatch> watcher in _ManagedWatchers)
                    {
                        List<AlertSet> interestingAdditions = new List<AlertSet>();
                        foreach (AlertSetCache alertSetCache in added)
                        {
                            // Coverage is checked against the merged cache state, so a set whose
                            // access mode just changed is judged by its new values.
                            if (IsWatching(watcher.Key, alertSetCache))
                            {
                                interestingAdditions.Add(new AlertSet(alertSetCache, watcher.Value.WatchedProperties.ToList()));
                            }
                        }

                        SortedList<AlertSet, AlertChanges> interestingUpdates = new SortedList<AlertSet, AlertChanges>();
                        foreach (KeyValuePair<AlertSetCache, AlertChanges> kvp in updated)
                        {
                            if (IsWatching(watcher.Key, kvp.Key))
                            {
                                interestingUpdates.Add(new AlertSet(kvp.Key, watcher.Value.WatchedProperties.ToList()), kvp.Value);
                            }
                        }

                        if (interestingAdditions.Count > 0 || interestingUpdates.Count > 0)
                        {
                            // The args carry the changed properties and rule deltas per updated
                            // set, the covered additions, and null for deletions.
                            AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> evt =
                                new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(
                                    new SortedList<AlertSet, List<AlertSet.Property>>(interestingUpdates.ToDictionary(obj => obj.Key, obj => obj.Value.Properties)),
                                    interestingAdditions, null,
                                    new SortedList<PELMEDEX.IceLib.Statistics.Alerts.AlertSet, List<AlertRuleDelta>>(interestingUpdates.ToDictionary(obj => obj.Key, obj => obj.Value.Rules)));

                            catalogEvents.Add(watcher.Key, evt);

                            // since we're doing our own merging here, we want to 
                            // make sure we're watching it too.
                            List<String> watchAlertSets = new List<string>();
                            // Ids from the whole batch are offered, not just this watcher's.
                            // AddWatchedAlertSets keeps only those IsWatching accepts, so later
                            // checks find them by explicit id.
                            watchAlertSets.AddRange(added.Select(x => x.Id));
                            watchAlertSets.AddRange(updated.Select(x => x.Key.Id));

                            AddWatchedAlertSets(watcher.Key, watchAlertSets);
                        }
                    }
                }

                // Callbacks run after the lock is released, so other threads are not blocked while
                // a watcher's handler runs.
                foreach (KeyValuePair<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> kvp in catalogEvents)
                {
                    kvp.Key.AlertCatalogChanged(kvp.Value);
                }
            }
        }

        private static String TraceStringList(List<String> stringsToTrace)
        {
            StringBuilder oBuilder = new StringBuilder();

            int i = 0;

            // Joins the ids with ", ". For example, ["a","b","c"] gives "a, b, c", and an empty
            // list gives an empty string.
            if (stringsToTrace.Count > 0)
            {
                oBuilder.Append(stringsToTrace[i++]);
            }

            for (; i < stringsToTrace.Count; i++)
            {
                oBuilder.Append(", " + stringsToTrace[i]);
            }

            return oBuilder.ToString();
        }

        /// <summary>
        /// Derives message behavior based on received data from server.
        /// </summary>
        public void HandleAlertSetsRemoved(StatisticsManager manager, TLV message)
        {
            pelmedexLib.TraceTopics.Statistics.status("Invoked.");
            AlertSetsRemovedEvent msg = new AlertSetsRemovedEvent();
            msg.ReadFrom(manager.Session, message.Payload.Reader);

            pelmedexLib.TraceTopics.Statistics.verbose("AlertSet IDs: {}", TraceStringList(msg.AlertSetId));
            List<AlertSetCache> removed = new List<AlertSetCache>();

            lock (_SyncRoot)
            {
                // if it's there, we'll pull it out and fire notifications all over the place
                foreach (string id in msg.AlertSetId)
                {
                    AlertSetCache cache;
                    // Ids that are not cached are ignored, so repeated removal events raise
                    // nothing. Removed objects are kept for the notification pass.
                    if (_AlertSets.TryGetValue(id, out cache))
                    {
                        removed.Add(cache);
                        _AlertSets.Remove(id);
                    }
                }
            }

            if (removed.Count > 0)
            {
                Dictionary<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> catalogEvents = new Dictionary<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>>();

                lock (_SyncRoot)
                {
                    // IsWatching still works on the removed objects because it reads the object
                    // itself, not cache membership. Watchers' explicit id lists keep the removed
                    // ids.
                    foreach (KeyValuePair<IAlertCatalogWatcher, AlertCatalogWatch> watcher in _ManagedWatchers)
                    {
                        List<AlertSet> interestingDeletions = new List<AlertSet>();
                        foreach (AlertSetCache alertSetCache in removed)
                        {
                            if (IsWatching(watcher.Key, alertSetCache))
                            {
                                interestingDeletions.Add(new AlertSet(alertSetCache, watcher.Value.WatchedProperties.ToList()));
                            }
                        }

                        if (interestingDeletions.Count > 0)
                        {
                            // Deletion-only args: updates, additions and rule deltas are null.
                            catalogEvents.Add(watcher.Key, new AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>(null, null, interestingDeletions, null));
                        }
                    }
                }

                foreach (KeyValuePair<IAlertCatalogWatcher, AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property>> kvp in catalogEvents)
                {
                    kvp.Key.AlertCatalogChanged(kvp.Value);
                }
            }
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Converts from external to internal.
        /// </summary>
        private static PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories ToInternalCategory(PELMEDEX.IceLib.Statistics.Alerts.AlertSetCategories categories)
        {
            // Only exact values map. A combined flag value other than All falls to Unknown;
            // GetCategoryWatchList passes only single-flag keys.
            switch (categories)
            {
                case AlertSetCategories.Unknown:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.Unknown;
                case AlertSetCategories.Owned:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.Owned;
                case AlertSetCategories.Shared:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.Shared;
                case AlertSetCategories.Subscribed:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.Subscribed;
                case AlertSetCategories.OwnerDefault:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.OwnerDefault;
                case AlertSetCategories.AdminAccess:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.AdminAccess;
                case AlertSetCategories.All:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.All;
                default:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetCategories.Unknown;
            }
        }

        /// <summary>
        /// Converts from external to internal.
        /// </summary>
        private static PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty ToInternalProperty(PELMEDEX.IceLib.Statistics.Alerts.AlertSet.Property property)
        {
            // Any property without a case here is sent as the internal Unknown property.
            switch (property)
            {
                case AlertSet.Property.AccessMode:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.AccessMode;
                case AlertSet.Property.AlertDefinitions:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.AlertDefinitions;
                case AlertSet.Property.Created:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Created;
                case AlertSet.Property.Description:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Description;
                case AlertSet.Property.DisplayString:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.DisplayString;
                case AlertSet.Property.Id:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Id;
                case AlertSet.Property.Modified:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Modified;
                case AlertSet.Property.ModifiedBy:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.ModifiedBy;
                case AlertSet.Property.Owner:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Owner;
                case AlertSet.Property.SubscribedByOther:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.SubscribedByOther;
                case AlertSet.Property.SubscribedByUser:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.SubscribedByUser;
                default:
                    return PELMEDEX.IceLib.Statistics.Internal.Messages.AlertSetProperty.Unknown;
            }
        }

        #endregion
    }
}
