/*
 * Keeps a local copy of one server queue's contents and turns server messages about that queue
 * into events for the InteractionQueue objects watching it. Plain interactions sit in a dictionary
 * keyed by id, and conference items sit in a list; each collection is locked on itself. Start,
 * change and stop watch requests go to the server through the session. The list rebuilding that
 * follows a start or change request is returned as a delegate for the caller to run. Each message
 * handler collects changes into a WatcherQueueContentsChanges, raises events through
 * NotifyWatchers, and then runs PerformPostEventActions, which only then drops removed items and
 * stops their unmanaged per-interaction watches.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Object = System.Object;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// An instance of a <c>InteractionQueueCache</c> instance is cached for each <c>QueueId</c> that 
    /// resolves to an existing queue.
    /// </summary>
    internal class InteractionQueueCache : WatchedAttributeCache
    {
        /// <summary>
        /// Queue whose contents are cached. It is set once in the constructor, and its scoped name
        /// is what every server request sends and what every trace line names.
        /// </summary>
        private readonly QueueId _QueueId;
        /// <summary>
        /// Plain queue items keyed by interaction id, guarded by locking the dictionary itself.
        /// Monitor locks are reentrant, so an add handler that locks it again while a merge on the
        /// same thread already holds it does not block.
        /// </summary>
        private readonly Dictionary<long, Interaction> _Interactions = new Dictionary<long, Interaction>();
        /// <summary>
        /// Conference items, each pairing a parent interaction, the conferenced interaction and a
        /// conference id. The list is its own lock object. At most one entry per conference item id
        /// is kept by explicit checks before adding, not by the collection.
        /// </summary>
        private readonly List<ConferenceItemData> _ConferenceInteractions = new List<ConferenceItemData>();
        /// <summary>
        /// Read at the start of StartWatchingImpl to decide whether the start request asks the
        /// server for the queue contents; it starts out true.
        /// </summary>
        private bool _ContentsNeededWhenStartWatchCompletes = true;

        // for exposing the status of the queue
        internal bool IsSuspended;
        /// <summary>
        /// Extra text from the last notifications-suspended message, kept next to IsSuspended.
        /// HandleNotificationsSuspendedChanged sets both fields, and ClearSuspendedState resets
        /// them when watching stops, this one to an empty string rather than null.
        /// </summary>
        internal string SuspendedAdditionalInformation;

        internal ReadOnlyCollection<Interaction> Interactions
        {
            // Builds a new read-only list under the lock on each call, so callers can enumerate it
            // while messages keep changing the dictionary. The order is the dictionary's value
            // order, not wire id order.
            get { lock (_Interactions) return _Interactions.Values.ToList().AsReadOnly(); }
        }

        internal ReadOnlyCollection<ConferenceItemData> ConferenceInteractions
        {
            // Returns a snapshot copy made under the list's lock, so later adds and removals do
            // not show up in a list already handed out.
            get { lock (_ConferenceInteractions) return _ConferenceInteractions.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// The <c>InteractionQueueCache</c> caches the contents of the <c>InteractionQueue</c> objects for a given <c>QueueId</c>.
        /// </summary>
        /// <param name="interactionsManager">The IceLib <c>InteractionsManager</c> to be used for the internal session.</param>
        /// <param name="queueId">Interaction queue to cache.</param>
        public InteractionQueueCache(InteractionsManager interactionsManager, QueueId queueId)
            : base(interactionsManager, typeof(InteractionQueue))
        {
            // The trace scopes tag anything logged during construction with the session and queue
            // name. The base constructor has already run, so _InstanceId can be traced here.
            using (TraceContext.SessionIdFromSession(interactionsManager.Session))
            using (TraceContext.ScopedQueueName.create(queueId))
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                _QueueId = queueId;
            }
        }

        /// <summary>
        /// The queue id for which this instance maintains the state
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:ProvidePropertyInsteadOfMethod")]
        public QueueId QueueId
        {
            get { return _QueueId; }
        }

        // This is used to optimize out unnecessary calls to groundwire when it is known
        // that the StartUpdates call was just made and the contents are already stored
        // locally. This applies only to queues and is set to false after a StopUpdates call
        // so that the next StartUpdates call gets the contents.
        private bool ContentsNeededWhenStartWatchCompletes
        {
            get { return _ContentsNeededWhenStartWatchCompletes; }
        }

        #region Starting/Stopping Watching

        /// <summary>
        /// Starts the cache for the queue if it is not already started and
        /// changes the server-side attribute list to the given set of attributes.
        /// </summary>
        /// <param name="attributeKeys">List of attributes to watch.</param>
        /// <returns>A delegate to perform the post event actions or null.</returns>
        protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
        {
            using (Trace.Interactions.scope())
            {
                // The watched attribute names are traced together with the queue name and instance
                // id, which ties a later response or failure to this request.
                Trace.Interactions.status("Invoked. InstanceId={}. {}, ({})", _InstanceId, _QueueId.ScopedName, StreamHelpers.TraceArray("attributeNames=", attributeKeys));
                InteractionsManager.Session.CheckSession();

                // Captured once so that the request's GetContents flag and the delegate returned
                // below agree. If contents were not requested, the delegate only empties both
                // lists and reads nothing from the response.
                bool fetchInteractions = ContentsNeededWhenStartWatchCompletes;
                try
                {
                    // Get list of attribute names to trace server for.
                    var request = new QueueStartWatchRequest {
                        Queue = new QueueToWatch() {
                            Name = _QueueId.ScopedName,
                            Attributes = AttributeKey.ToWireProtocol(attributeKeys),
                        },
                        GetContents = fetchInteractions,
                    };

                    // If this call throws, the catch below traces and rethrows it and no delegate
                    // is returned, so the cached lists stay exactly as they were before the
                    // request.
                    var response = InteractionsManager.Session.SendMessageAndThrowIfError<QueueStartWatchRequest, QueueStartWatchResponse>(request);

                    Trace.Interactions.status("Got response on start watch of {}. InstanceId={}.", _QueueId.ScopedName, _InstanceId);
                    // The local lists are rebuilt in the returned delegate rather than here, and
                    // the caller decides when to run it. Both lists are emptied first so that the
                    // response replaces the cached contents instead of adding to them. Without the
                    // clear, an item missing from the new response would stay cached. Response
                    // items then go through the normal add handlers, which start each item's
                    // unmanaged watch and record added events for watchers.
                    return () => {
                        lock (_Interactions)
                            _Interactions.Clear();

                        lock(_ConferenceInteractions)
                            _ConferenceInteractions.Clear();

                        if (fetchInteractions)
                        {
                            // Plain interactions are added before conference items. A conference
                            // entry for an id that also came in as a plain interaction therefore
                            // removes that id from _Interactions when it is added, so the
                            // conference form wins.
                            ReadAddedInteractionsFromMessage(response);
                            ReadAddedConferenceItemsFromMessage(response);
                            Trace.Interactions.status("completed start watch of {}. InstanceId={}.", _QueueId.ScopedName, _InstanceId);
                        }
                    };
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Change watched attributes on queue.
        /// </summary>
        /// <param name="attributeKeys">Attributes to watch.</param>
        /// <param name="removeOnly">If true, no exception is generated if no watch is installed.</param>
        /// <returns>A delegate to perform the post event actions or null.</returns>
        protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
        {
            using (Trace.Interactions.scope())
            {
                Trace.Interactions.status("Invoked. InstanceId={}. ({})", _InstanceId, StreamHelpers.TraceArray("attributeNames=", attributeKeys));

                try
                {
                    // check for disconnect
                    if (removeOnly)
                    {
                        // With removeOnly set and the session not up, nothing is sent and null is
                        // returned, so removing attributes during a disconnect cannot fail.
                        // Without removeOnly, a down session goes on to CheckSession and the
                        // request.
                        if (InteractionsManager.Session.ConnectionState != ConnectionState.Up)
                        {
                            // Session is disconnected, just return - can be unsubscribed by WatchQueueManager on the same thread
                            Trace.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            return null;
                        }
                    }

                    InteractionsManager.Session.CheckSession();

                    // Get list of attribute names to trace server for.
                    QueueChangeColsResponse response = InteractionsManager.Session.SendMessageAndThrowIfError<QueueChangeColsRequest, QueueChangeColsResponse>(
                        new QueueChangeColsRequest
                        {
                            QueueToChangeColumns = new QueueToWatch()
                            {
                                Name = _QueueId.ScopedName,
                                Attributes = AttributeKey.ToWireProtocol(attributeKeys),
                            },
                        });

                    // The attribute-change response is applied in the returned delegate and not
                    // here. Depending on what the server supports and what it sent, the delegate
                    // either merges the response into the cached lists, raising added, changed and
                    // removed events, or only moves each cached item's unmanaged watch to the new
                    // attribute keys.
                    return () => {
                        // True when the server reports the categorized queue contents feature at
                        // version 1. In that case an empty part of the response means that part of
                        // the queue is unchanged. Otherwise every response is treated as the full
                        // queue contents.
                        Boolean callQueueContentsChanged = 
                            InteractionsManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.CategorizedQueueContentsChangedMessaging, 1);
                        // Worked cases. With the feature supported, 0 interactions and 3
                        // conference items, only the conference list is merged and plain items are
                        // left alone. Without the feature and an empty response, both merges run,
                        // and since nothing came back every cached item is reported as removed.
                        // With the feature supported and both parts empty, the else branch runs
                        // instead.
                        if (!callQueueContentsChanged || response.Interactions.Count > 0 || response.ConferenceItems.Count > 0)
                        {
                            WatcherQueueContentsChanges watcherQueueContentsUpdate = new WatcherQueueContentsChanges();
                            if (response.Interactions.Count > 0 || !callQueueContentsChanged)
                            {
                                ProcessChangeInteractionResults(watcherQueueContentsUpdate, response, attributeKeys);
                            }
                            if (response.ConferenceItems.Count > 0 || !callQueueContentsChanged)
                            {
                                ProcessChangeConferenceResults(watcherQueueContentsUpdate, response, attributeKeys);
                            }
                            // Watchers are notified before PerformPostEventActions runs, so
                            // removed items are still in the lists while their removed events are
                            // raised. They leave the lists only afterwards.
                            NotifyWatchers(watcherQueueContentsUpdate);
                            watcherQueueContentsUpdate.PerformPostEventActions();
                        } 
                        else
                        {
                            // The server uses categorized messaging and returned nothing, so the
                            // cached items are kept as they are. Only each item's unmanaged watch
                            // is switched to the new attribute keys, and no events are raised.
                            lock (_Interactions)
                            {
                                foreach (Interaction interaction in _Interactions.Values)
                                {
                                    if (interaction.InteractionCache != null)
                                    {
                                        // don't guard this because it can lead to a deadlock
                                        interaction.InteractionCache.ChangeWatchedAttributesUnmanaged(this, attributeKeys);
                                    }
                                }
                            }
                            lock (_ConferenceInteractions)
                            {
                                foreach (ConferenceItemData conferenceInteraction in _ConferenceInteractions)
                                {
                                    if (conferenceInteraction.Interaction.InteractionCache != null)
                                    {
                                        // don't guard this because it can lead to a deadlock
                                        conferenceInteraction.Interaction.InteractionCache.ChangeWatchedAttributesUnmanaged(this, attributeKeys);
                                    }
                                }
                            }
                        }
                    };
                }
                catch (Exception e)
                {
                    Trace.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Merges the server's full list of plain interactions into the cache. Response items not
        /// cached are added, matching items are checked for changed values, and cached items not in
        /// the response are scheduled for removal. All resulting events go into
        /// watcherQueueContentsUpdate, and every kept item's unmanaged watch is moved to
        /// attributeKeys.
        /// </summary>
        private void ProcessChangeInteractionResults(WatcherQueueContentsChanges watcherQueueContentsUpdate, QueueChangeColsResponse response, AttributeKey[] attributeKeys)
        {
            using (Trace.Interactions.scope())
            {
                lock (_Interactions)
                {
                    // Load the updated interactions
                    SortedList<InteractionId, Interaction> combinedContents = new SortedList<InteractionId, Interaction>();
                    // Add all the previous items to combine with the returned items
                    foreach (Interaction interaction in _Interactions.Values)
                    {
                        // The merge walks a sorted copy and not _Interactions itself. Adds made
                        // during the merge insert into _Interactions, and a dictionary cannot
                        // change while it is being enumerated.
                        combinedContents.Add(interaction.InteractionIdForInternalUse, interaction);
                    }

                    // Both the existing and new list are sorted, so we'll move through them at the same time, to combine them efficiently.
                    IEnumerator<KeyValuePair<InteractionId, Interaction>> interactionEnumerator = combinedContents.GetEnumerator();
                    // On an empty cache MoveNext returns false and the current pair's Value is
                    // null. The merge then starts with no existing item, and every response item
                    // is treated as added.
                    interactionEnumerator.MoveNext();
                    Interaction currentExistingInteraction = interactionEnumerator.Current.Value;

                    // Always do this at the end of each loop to advance to the next item.
                    Action moveToNextInteractionFromCombined = () => {
                        if (currentExistingInteraction != null)
                        {
                            if (interactionEnumerator.MoveNext())
                                currentExistingInteraction = interactionEnumerator.Current.Value;
                            else
                                currentExistingInteraction = null;
                        }
                    };

                    // The merge relies on response.Interactions being in ascending wire id order,
                    // like the sorted copy. Example with cached ids 3, 5, 8 and response 5, 6. For
                    // 5, the while loop removes 3 and advances to 5; the ids match, so 5 is
                    // checked and the cursor moves to 8. For 6, 8 is not below 6 but 6 is below 8,
                    // so 6 is added. After the loop, 8 is removed. Outcome: 3 and 8 removed, 6
                    // added, 5 checked for changes.
                    foreach (InteractionContent changedInteraction in response.Interactions)
                    {
                        // The current item is less than the new item, then we're past the new versions and we can check for other removed items.
                        // This may loop multiple times to flush all removed items.
                        while (currentExistingInteraction != null && currentExistingInteraction.InteractionIdForInternalUse.WireId < changedInteraction.WireId)
                        {
                            // There was no item in the results that matched the existing item, so we're removing it.
                            HandleQueueItemRemoved(watcherQueueContentsUpdate, currentExistingInteraction);

                            // Move to the next item
                            moveToNextInteractionFromCombined();
                        }

                        // The new item is less than the current item, then the current item wasn't changed and needs to be added.
                        if (currentExistingInteraction == null || changedInteraction.WireId < currentExistingInteraction.InteractionIdForInternalUse.WireId)
                        {
                            // There was no existing item, so we add it to the combined list.
                            HandleQueueItemAdded(watcherQueueContentsUpdate, changedInteraction.WireId, AttributeKey.GetValues(changedInteraction.Attributes));
                            // Also reached when the cursor is exhausted. The continue leaves the
                            // cursor where it is, because the current cached item has not been
                            // matched yet.
                            continue;
                        }

                        // If the combined item is equal to the current item, it was changed.
                        if (changedInteraction.WireId == currentExistingInteraction.InteractionIdForInternalUse.WireId)
                        {
                            // For matching ids, HandleQueueItemChanged both writes the values into
                            // the cache and records changed events. It is used when there is no
                            // cache to compare against or some value differs. Otherwise the values
                            // are stored silently and watchers get no event.
                            Dictionary<AttributeKey, String> newInteractionValues = AttributeKey.GetValues(changedInteraction.Attributes);
                            if (currentExistingInteraction.InteractionCache == null || currentExistingInteraction.InteractionCache.AnyAttributeChanges(newInteractionValues))
                            {
                                // We have a new item, so replace the current item with the updated info.
                                HandleQueueItemChanged(watcherQueueContentsUpdate, changedInteraction.WireId, newInteractionValues);
                            }
                            else
                            {
                                currentExistingInteraction.InteractionCache.UpdateAttributeCache(newInteractionValues);
                            }

                            if (currentExistingInteraction.InteractionCache != null)
                            {
                                // The unmanaged watch is moved to the new keys in both cases, so
                                // every kept item follows the queue's current attribute set.
                                currentExistingInteraction.InteractionCache.ChangeWatchedAttributesUnmanaged(this, attributeKeys);
                            }

                            // The cursor advances only after a match. An incoming id that falls
                            // between cached ids leaves the cursor in place for the next response
                            // item.
                            moveToNextInteractionFromCombined();
                        }
                    }

                    // Remove all remaining item that were combined that didn't exist in the results.
                    while (currentExistingInteraction != null)
                    {
                        // Cached items above the last response id are removed here; when the
                        // response is empty, that is all of them.
                        HandleQueueItemRemoved(watcherQueueContentsUpdate, currentExistingInteraction);
                        moveToNextInteractionFromCombined();
                    }
                }
            }
        }

        /// <summary>
        /// The same merge as ProcessChangeInteractionResults, applied to conference items. Entries
        /// are keyed and ordered by the conference item's own wire id, not the parent's. Added and
        /// changed items take the parent, item and conference wire ids from the response entry.
        /// Removals use the parent and conference id stored in the cached entry.
        /// </summary>
        private void ProcessChangeConferenceResults(WatcherQueueContentsChanges watcherQueueContentsUpdate, QueueChangeColsResponse response, AttributeKey[] attributeKeys)
        {
            using (Trace.Interactions.scope())
            {
                lock (_ConferenceInteractions)
                {
                    // Load the updated interactions
                    SortedList<InteractionId, ConferenceItemData> combinedContents = new SortedList<InteractionId, ConferenceItemData>();
                    // Add all the previous items to combine with the returned items
                    foreach (ConferenceItemData interaction in _ConferenceInteractions)
                    {
                        // SortedList.Add throws if two stored entries share an interaction id.
                        // HandleQueueConferenceItemAdded checks for an existing entry before
                        // adding, which keeps these ids unique.
                        combinedContents.Add(interaction.Interaction.InteractionIdForInternalUse, interaction);
                    }

                    // Both the existing and new list are sorted, so we'll move through them at the same time, to combine them efficiently.
                    IEnumerator<KeyValuePair<InteractionId, ConferenceItemData>> interactionEnumerator = combinedContents.GetEnumerator();
                    // An empty conference list leaves the cursor null, so every response entry is
                    // treated as added.
                    interactionEnumerator.MoveNext();
                    ConferenceItemData currentExistingInteraction = interactionEnumerator.Current.Value;

                    // Always do this at the end of each loop to advance to the next item.
                    Action moveToNextInteractionFromCombined = () => {
                        if (currentExistingInteraction != null)
                        {
                            if (interactionEnumerator.MoveNext())
                                currentExistingInteraction = interactionEnumerator.Current.Value;
                            else
                                currentExistingInteraction = null;
                        }
                    };

                    foreach (QueueContentsConferenceItemAttributes changedInteraction in response.ConferenceItems)
                    {
                        // The current item is less than the new item, then we're past the new versions and we can check for other removed items.
                        // This may loop multiple times to flush all removed items.
                        while (currentExistingInteraction != null && currentExistingInteraction.Interaction.InteractionIdForInternalUse.WireId < changedInteraction.ConferenceItemWireId)
                        {
                            // There was no item in the results that matched the existing item, so we're removing it.
                            HandleQueueConferenceItemRemoved(watcherQueueContentsUpdate, currentExistingInteraction.Interaction, currentExistingInteraction.ParentInteraction, currentExistingInteraction.ConferenceId);            

                            // Move to the next item
                            moveToNextInteractionFromCombined();
                        }

                        // The new item is less than the current item, then the current item wasn't changed and needs to be added.
                        if (currentExistingInteraction == null || changedInteraction.ConferenceItemWireId < currentExistingInteraction.Interaction.InteractionIdForInternalUse.WireId)
                        {
                            // There was no existing item, so we add it to the combined list.
                            HandleQueueConferenceItemAdded(watcherQueueContentsUpdate, changedInteraction.WireId, changedInteraction.ConferenceItemWireId, changedInteraction.ConferenceWireId, AttributeKey.GetValues(changedInteraction.Attributes));
                            // Goes through the overload without a batched set, so each added item
                            // is recorded in watcherQueueContentsUpdate only.
                            continue;
                        }

                        // If the combined item is equal to the current item, it was changed.
                        if (changedInteraction.ConferenceItemWireId == currentExistingInteraction.Interaction.InteractionIdForInternalUse.WireId)
                        {
                            Dictionary<AttributeKey, String> newInteractionValues = AttributeKey.GetValues(changedInteraction.Attributes);
                            // As with plain interactions, an item whose values did not change only
                            // refreshes its cached values and raises no event.
                            if (currentExistingInteraction.Interaction.InteractionCache == null || currentExistingInteraction.Interaction.InteractionCache.AnyAttributeChanges(newInteractionValues))
                            {
                                // We have a new item, so replace the current item with the updated info.
                                HandleQueueConferenceItemChanged(watcherQueueContentsUpdate, changedInteraction.WireId, changedInteraction.ConferenceItemWireId, changedInteraction.ConferenceWireId, AttributeKey.GetValues(changedInteraction.Attributes));
                            }
                            else
                            {
                                currentExistingInteraction.Interaction.InteractionCache.UpdateAttributeCache(newInteractionValues);
                            }

                            if (currentExistingInteraction.Interaction.InteractionCache != null)
                            {
                                // The conference item's unmanaged watch moves to the new attribute
                                // keys whether or not a changed event was recorded.
                                currentExistingInteraction.Interaction.InteractionCache.ChangeWatchedAttributesUnmanaged(this, attributeKeys);
                            }

                            moveToNextInteractionFromCombined();
                        }
                    }

                    // Remove all remaining item that were combined that didn't exist in the results.
                    while (currentExistingInteraction != null)
                    {
                        // Uses the parent and conference id stored in the entry, since the
                        // response no longer carries them for this item.
                        HandleQueueConferenceItemRemoved(watcherQueueContentsUpdate, currentExistingInteraction.Interaction, currentExistingInteraction.ParentInteraction, currentExistingInteraction.ConferenceId);            
                        moveToNextInteractionFromCombined();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the cache for the attribute if it is currently started and notifies all its watchers
        /// with a loss of rights event.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            // Local cleanup runs before the connection check below. Even with the session down,
            // the cache ends up empty, the unmanaged watches registered for this cache are
            // released, and the suspended state is reset. Only the server stop request depends on
            // the connection.
            using (Trace.Interactions.scope())
            {
                // Stop watching each contained interaction.
                lock (_Interactions)
                {
                    foreach (var interaction in _Interactions.Values)
                    {
                        InteractionCache queueState = interaction.InteractionCache;
                        // Only a watch registered for this cache is stopped. Items with no
                        // InteractionCache, or with no watch for this owner, are simply dropped
                        // from the list.
                        if (queueState != null && queueState.IsWatchingUnmanaged(this))
                        {
                            queueState.StopWatchingUnmanaged(this);
                        }
                    }

                    // Cleared without raising removed events, so watchers are not told about the
                    // individual items.
                    _Interactions.Clear();
                }

                //////////////
                // Also Need to clear and Remove the Conferences List Too.
                //////////////

                lock (_ConferenceInteractions)
                {
                    foreach (ConferenceItemData conferenceItem in _ConferenceInteractions)
                    {
                        Interaction interaction = conferenceItem.Interaction;
                        InteractionCache queueState = interaction.InteractionCache;
                        // The same rule as for plain items: only a watch registered for this cache
                        // is stopped on the conference item's interaction.
                        if (queueState != null && queueState.IsWatchingUnmanaged(this))
                        {
                            queueState.StopWatchingUnmanaged(this);
                        }
                    }

                    _ConferenceInteractions.Clear();
                }

                // Clear out the suspended info so it doesn't persist if we re-watch queue
                ClearSuspendedState();

                // check for disconnect
                if (InteractionsManager.Session.ConnectionState != ConnectionState.Up)
                {
                    // Session is disconnected, just return - can be unsubscribed by WatchQueueManager on the same thread
                    Trace.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return;
                }

                try
                {
                    Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                    ThinBridge.Message request = InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueueStopWatch);
                    // The payload is a count of 1 followed by the queue's scoped name, so one
                    // queue is stopped per request.
                    request.Payload.Writer.Write(1)
                        .Write(_QueueId.ScopedName);
                    InteractionsManager.Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called from StopWatchingImpl so that a later watch of the same queue does not start out
        /// reporting an old suspension.
        /// </summary>
        internal void ClearSuspendedState()
        {
            Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
            this.IsSuspended = false;
            this.SuspendedAdditionalInformation = String.Empty;
        }

        #endregion

        #region Contents

        /// <summary>
        /// Gets the contents of the cached queue.  If the contents has not been loaded, it will be retrieved
        /// the first time this is called.
        /// </summary>
        /// <returns>Array of interaction objects in the queue.</returns>
        public Interaction[] GetContents()
        {
            using (Trace.Interactions.scope())
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                InteractionsManager.Session.CheckSession();

                try
                {
                    // First check if there are any in the cache.
                    lock (_Interactions)
                    {
                        // A non-empty cache is returned as is. An empty cache is not told apart
                        // from one never loaded, so a queue with no items sends a request on every
                        // call.
                        if (_Interactions.Count > 0)
                            return _Interactions.Values.ToArray();

                        // The lock on _Interactions stays held while the request is outstanding.
                        // Interactions and the message handlers therefore block until the response
                        // has been read and stored.
                        ThinBridge.Message request = InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueueGetContents);
                        request.Payload.Writer.Write(_QueueId.ScopedName);
                        AttributeKey[] attrNames = GetWatchedAttributes();
                        // The request asks for exactly the attributes currently watched. The same
                        // keys become each returned item's defaults and its unmanaged watch set.
                        AttributeKey.WriteKeys(request.Payload.Writer, attrNames);
                        ThinBridge.Message response = InteractionsManager.Session.SendMessageAndThrowIfError(request);

                        // The response layout read below is a 32-bit count, then for each item a
                        // type string, a 32-bit wire id and an attribute block. The reads must
                        // stay in this order.
                        uint count = response.Payload.Reader.ReadUInt32();
                        Trace.Interactions.status("{} interactions found on {}", count, _QueueId.ScopedName);

                        // Helps to avoid extra calls
                        var unmanagedWatchingQueue = IsWatching(this);
                        // When IsWatching(this) is true, the items' unmanaged watches are left as
                        // they are. When it is false, each item gets one started, or has an
                        // existing one changed to attrNames.
                        if (unmanagedWatchingQueue)
                        {
                            Trace.Interactions.status("Starting unmanaged interaction watches since an active queue watch is in place.");
                        }

                        for (int i = 0; i < count; i++)
                        {
                            string interactionTypeString = response.Payload.Reader.ReadString();
                            uint wireID = response.Payload.Reader.ReadUInt32();
                            InteractionType interactionType = Interaction.ToInteractionType(interactionTypeString);
                            Interaction interaction = InteractionsManager.GetOrCreateSharedInteraction(wireID, interactionType);

                            // Attributes are read even when no interaction is returned, so the
                            // reader stays aligned on the next item.
                            Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(response.Payload.Reader);

                            if (interaction != null)
                            {
                                // Defaults are set first and the received values are laid over
                                // them. A watched attribute absent from the response therefore
                                // keeps whatever SetAttributeCacheToDefault gave it.
                                interaction.InteractionCache.SetAttributeCacheToDefault(attrNames);
                                interaction.InteractionCache.UpdateAttributeCache(attributes);
                                
                                if (!unmanagedWatchingQueue)
                                {
                                    if (!interaction.InteractionCache.IsWatchingUnmanaged(this))
                                        interaction.InteractionCache.StartWatchingUnmanaged(this, attrNames);
                                    else
                                        interaction.InteractionCache.ChangeWatchedAttributesUnmanaged(this, attrNames);
                                }
                                
                                // Dictionary.Add throws on an id already present. The dictionary
                                // was empty when the loop began and the lock is held, so only an
                                // id repeated within the response could hit that.
                                _Interactions.Add(interaction.InteractionIdForInternalUse.Id, interaction);
                            }
                        }
                      
                        return _Interactions.Values.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex);
                    throw;
                }
            }
        }

        // returns a copy of the conference list for notification logic
        public List<ConferenceItemData> GetConferenceContents(ConferenceId conferenceId)
        {
            using (Trace.Interactions.scope())
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    List<ConferenceItemData> conferenceItems = new List<ConferenceItemData>();
                    lock (_ConferenceInteractions)
                    {
                        // A conference id whose Id is 0 returns every conference item; any other
                        // id returns only the entries whose ConferenceId equals it. The result is
                        // a new list, so adding to or removing from it does not touch the cache.
                        conferenceItems.AddRange(conferenceId.Id != 0 ? _ConferenceInteractions.Where(c => c.ConferenceId.Equals(conferenceId)) : _ConferenceInteractions);
                    }
                    return conferenceItems;
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Read interactions from add message and add them without firing interaction added events to watchers.
        /// </summary>
        /// <param name="response">Response containing cached interactions.</param>
        private void ReadAddedInteractionsFromMessage(QueueStartWatchResponse response)
        {
            // Runs from the StartWatchingImpl delegate after both lists were emptied. Items are
            // added without a batched set, so all watchers' events go into one
            // WatcherQueueContentsChanges. That set is raised once, after the lock is released.
            using (Trace.Interactions.scope())
            {
                InteractionsManager.Session.CheckSession();
                try
                {
                    var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                    lock (_Interactions)
                    {
                        // Loop over each interaction that is being added and process.
                        Trace.Interactions.status("{} interactions found on {}.  InstanceId={}", response.Interactions.Count, _QueueId.ScopedName, _InstanceId);
                        foreach (var interaction in response.Interactions)
                        {
                            // The type comes from the response entry itself, not from the
                            // ObjectType attribute that HandleQueueItemAdded(Message) relies on.
                            HandleQueueItemAdded(null, watcherQueueContentsChanges, interaction.WireId, AttributeKey.FromWireProtocol(interaction.Attributes), interaction.InteractionType);
                        }
                    }

                    NotifyWatchers(watcherQueueContentsChanges);
                    watcherQueueContentsChanges.PerformPostEventActions();
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ReadAddedConferenceItemsFromMessage(QueueStartWatchResponse response)
        {
            using (Trace.Interactions.scope())
            {
                InteractionsManager.Session.CheckSession();
                try
                {
                    var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                    // Under the lock, the list's capacity is first raised to the existing count
                    // plus the incoming count, for example 0 stored and 12 incoming gives 12. The
                    // adds below then do not resize the list repeatedly.
                    lock (_ConferenceInteractions)
                    {
                        // Preallocate the needed capacity.
                        if (_ConferenceInteractions.Capacity < response.ConferenceItems.Count + _ConferenceInteractions.Count)
                            _ConferenceInteractions.Capacity = response.ConferenceItems.Count + _ConferenceInteractions.Count;

                        // Loop over each interaction that is being added and process.
                        Trace.Interactions.status("{} conference interactions found on {}.  InstanceId={}", response.ConferenceItems.Count, _QueueId.ScopedName, _InstanceId);
                        // Entries whose WireId equals ConferenceItemWireId describe the parent
                        // itself and are moved to the front. Example: incoming A(parent 7, item
                        // 9), B(7, 7), C(7, 11) become B, A, C. Adding B creates the shared
                        // interaction for wire id 7, so A and C then find their parent through
                        // GetSharedInteraction. In the original order, A might find no parent and
                        // be stored without raising an event. Several parents end up in the
                        // reverse of their incoming order.
                        var requests = new List<QueueContentsConferenceItemAttributes>();

                        // process parent interactions before conferenced interactions
                        foreach (QueueContentsConferenceItemAttributes conferenceItem in response.ConferenceItems)
                        {
                            if (conferenceItem.WireId == conferenceItem.ConferenceItemWireId)
                            {
                                requests.Insert(0, conferenceItem);
                                continue;
                            }

                            requests.Add(conferenceItem);
                        }

                        foreach (QueueContentsConferenceItemAttributes conferenceItem in requests)
                        {
                            HandleQueueConferenceItemAdded(null, watcherQueueContentsChanges, conferenceItem.WireId, conferenceItem.ConferenceItemWireId, conferenceItem.ConferenceWireId,
                                                           AttributeKey.FromWireProtocol(conferenceItem.Attributes));
                        }
                    }

                    NotifyWatchers(watcherQueueContentsChanges);
                    watcherQueueContentsChanges.PerformPostEventActions();
                }
                catch (Exception ex)
                {
                    Trace.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Notifies the current contents as well as the added events for this queue to the given interaction queue object only.  This is used when
        /// registering events and the queue is already being watched, so we need to update only the newly registered watchers.
        /// </summary>
        /// <param name="interactionQueue">Queue object being watched and awaiting events.</param>
        internal void NotifyCurrentContents(InteractionQueue interactionQueue)
        {
            // Every cached item is reported with the full set of attributes this queue watches,
            // not only the changed ones. Conference items without a parent are skipped, which
            // matches the add path that raises no event for them.
            using (Trace.Interactions.scope())
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                // Identify new attributes to watch and save state of managed watchers.
                AttributeKey[] interactionQueueAttributes = GetManagedWatchersAttributesCopy(interactionQueue);

                // Proceed only when the interaction queue is being watched.
                if (interactionQueueAttributes.Length > 0)
                {
                    var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                    lock (_Interactions)
                    {
                        foreach (Interaction interaction in _Interactions.Values)
                        {
                            var attributeKeys = (new ObjectNames<AttributeKey>(interactionQueueAttributes)).ObjectSpec;

                            var changes = watcherQueueContentsChanges.GetWatcherChanges(interactionQueue);
                            // Each item goes into the changes for this queue only, so watchers
                            // already registered receive nothing again.
                            changes.AddItemAdded(new QueueItemAttributes(interaction, attributeKeys.Select(attr => attr.Name).ToList()));
                        }
                    }

                    lock(_ConferenceInteractions)
                    {
                        foreach (var conferenceInteraction in _ConferenceInteractions)
                        {
                            if (conferenceInteraction.ParentInteraction == null)
                            {
                                continue;
                            }
                            var attributeKeys = (new ObjectNames<AttributeKey>(interactionQueueAttributes)).ObjectSpec;

                            var changes = watcherQueueContentsChanges.GetWatcherChanges(interactionQueue);
                            changes.AddConferenceItemAdded(new QueueConferenceItemAttributes(conferenceInteraction.ParentInteraction,
                                                                                             conferenceInteraction.Interaction, conferenceInteraction.ConferenceId,
                                                                                             attributeKeys.Select(attr => attr.Name).ToList()));
                        }
                    }

                    // Raised through NotifyWatchers, so the queue gets one contents-changed event
                    // if it supports them and individual added events otherwise. No post actions
                    // were queued here, so none are run.
                    NotifyWatchers(watcherQueueContentsChanges);
                }
                else
                {
                    // Reached when GetManagedWatchersAttributesCopy returns no attributes for the
                    // queue; no events are raised.
                    Trace.Interactions.warning("Watcher not found. InstanceId={}", _InstanceId);
                }
            }
        }

        #endregion


        #region Handle Events

        /// <summary>
        /// Returns null when the key is absent. Callers treat a null object type as unknown and
        /// drop the item with a warning.
        /// </summary>
        private static string GetAttributeValue(AttributeKey attributeName, IDictionary<AttributeKey, string> attributes)
        {
            string value;
            if (!attributes.TryGetValue(attributeName, out value))
                value = null;
            return value;
        }

        internal void HandleQueueContentsChanged(QueueContentsChangedEvent message)
        {
            // Forwards with updateChangedCache set to true, so changed values are always written
            // into the interaction caches.
            HandleQueueContentsChanged(message, true);
        }

        /// <summary>
        /// Processes one combined message in a fixed order: added, changed, conference added,
        /// conference changed, removed, conference removed. Each item gets its own
        /// WatcherQueueContentsChanges, which is raised unbatched with its post actions run at
        /// once. The outer set is passed as the batched set. Queues that support the
        /// contents-changed event collect every item there and get one event at the end, plus
        /// per-item events if they also support individual events. Other queues get only per-item
        /// events.
        /// </summary>
        internal void HandleQueueContentsChanged(QueueContentsChangedEvent message, bool updateChangedCache)
        {
            using (Trace.Interactions.scope())
            {
                WatcherQueueContentsChanges watcherQueueContentsChanges = new WatcherQueueContentsChanges();

                // Add the new interactions.
                foreach (QueueContentsItemAttributes itemAttributes in message.ItemsAdded)
                {
                    var changes = new WatcherQueueContentsChanges();
                    // An item that is already cached, or that arrives while nothing watches this
                    // cache, adds nothing to either set, so its per-item notify raises nothing.
                    HandleQueueItemAdded(watcherQueueContentsChanges, changes, itemAttributes.WireId, AttributeKey.GetValues(itemAttributes.Attributes));
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();
                }

                // Change the interactions.
                foreach (QueueContentsItemAttributes itemAttributes in message.ItemsChanged)
                {
                    var changes = new WatcherQueueContentsChanges();
                    // With updateChangedCache false the changed values are not written into the
                    // interaction cache, but watchers still get changed events naming the
                    // attributes.
                    HandleQueueItemChanged(watcherQueueContentsChanges, changes, itemAttributes.WireId, AttributeKey.GetValues(itemAttributes.Attributes), updateChangedCache);
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();
                }

                //Add the newly added conference items.
                foreach (QueueContentsConferenceItemAttributes itemAttributes in message.ConferenceItemsAdded)
                {
                    var changes = new WatcherQueueContentsChanges();
                    // A conference add here also records a plain removal of the same item, so
                    // queues see the plain item leave in the same step.
                    HandleQueueConferenceItemAdded(watcherQueueContentsChanges, changes, itemAttributes.WireId, itemAttributes.ConferenceItemWireId,
                                                   itemAttributes.ConferenceWireId, AttributeKey.GetValues(itemAttributes.Attributes));
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();
                }

                //Change the conference items.
                foreach (QueueContentsConferenceItemAttributes itemAttributes in message.ConferenceItemsChanged)
                {
                    var changes = new WatcherQueueContentsChanges();
                    HandleQueueConferenceItemChanged(watcherQueueContentsChanges, changes, itemAttributes.WireId, itemAttributes.ConferenceItemWireId, itemAttributes.ConferenceWireId,
                                                     AttributeKey.GetValues(itemAttributes.Attributes), updateChangedCache);
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();

                }

                // Remove the interactions.
                foreach (QueueContentsItem itemIDs in message.ItemsRemoved)
                {
                    var changes = new WatcherQueueContentsChanges();
                    // The removal post action is registered on the per-item set, so the item
                    // leaves _Interactions as soon as the per-item events for it have been raised.
                    HandleQueueItemRemoved(watcherQueueContentsChanges, changes, itemIDs.WireId);
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();

                }
                // Remove the conference items.
                foreach (QueueContentsConferenceItem itemIDs in message.ConferenceItemsRemoved)
                {
                    var changes = new WatcherQueueContentsChanges();
                    HandleQueueConferenceItemRemoved(watcherQueueContentsChanges, changes, itemIDs.WireId, itemIDs.ConferenceItemWireId, itemIDs.ConferenceWireId);
                    NotifyWatchersUnBatched(changes);
                    changes.PerformPostEventActions();
                }

                // The removal post actions were registered on the per-item sets. By the time the
                // single contents-changed event is raised, the removed items are already gone from
                // the lists.
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        /// <summary>
        /// For each added item, the item's own InteractionCache is asked which watchers care about
        /// its attribute names. Each such watcher that is an Interaction gets an attributes-changed
        /// event naming the attributes it cares about, so interaction objects hear of values that
        /// arrived with the queue add.
        /// </summary>
        private static void NotifyInteractionWatchers(IEnumerable<QueueItemAttributes> itemsAdded)
        {
            foreach (var itemAdded in itemsAdded)
            {
                var interestedWatchersGlobal = 
                    itemAdded.Interaction.InteractionCache.GetInterestedWatchers(
                        new HashSet<AttributeKey>(AttributeKey.GetKeys(itemAdded.InteractionAttributeNames.ToList())));

                foreach (var watcherGlobal in interestedWatchersGlobal)
                {
                    // Watchers that are not Interaction objects are skipped.
                    var interaction = watcherGlobal.Key as Interaction;
                    if (interaction == null) 
                        continue;

                    var attributesChanged = new AttributesEventArgs(watcherGlobal.Value.Select(x => x.Name).ToArray());
                    interaction.OnAttributesChanged(attributesChanged);
                }
            }
        }

        /// <summary>
        /// Each queue in the set gets one contents-changed event carrying all its changes if it
        /// supports that event. Otherwise it gets individual events through NotifyUnBatched. Post
        /// actions are not run here; callers run them afterwards.
        /// </summary>
        private static void NotifyWatchers(WatcherQueueContentsChanges watcherQueueContentsChanges)
        {
            foreach (var watcherQueueContentsChange in watcherQueueContentsChanges.AllChanges)
            {
                var interactionQueue = watcherQueueContentsChange.Key;
                var changes = watcherQueueContentsChange.Value;

                if (interactionQueue.SupportsContentsChangedEvent)
                {
                    var e = new QueueContentsChangedEventArgs(changes);
                    interactionQueue.OnQueueContentsChanged(e);

                    // Queues with contents-changed events still trigger attribute-changed events
                    // on the added interactions, so interaction objects watching an added item
                    // hear of its attributes as well.
                    if (changes.IncludesItemsAdded)
                        NotifyInteractionWatchers(changes.ItemsAdded);
                }
                else
                {
                    NotifyUnBatched(changes, interactionQueue);
                }
            }
        }
        /// <summary>
        /// Ignores SupportsContentsChangedEvent and always raises individual events.
        /// HandleQueueContentsChanged uses it for its per-item sets.
        /// </summary>
        private static void NotifyWatchersUnBatched(WatcherQueueContentsChanges watcherQueueContentsChanges)
        {
            foreach (var watcherQueueContentsChange in watcherQueueContentsChanges.AllChanges)
            {
                var interactionQueue = watcherQueueContentsChange.Key;
                var changes = watcherQueueContentsChange.Value;
                NotifyUnBatched(changes, interactionQueue);
            }
        }

        /// <summary>
        /// Events are raised in a fixed order: added, changed, conference added, conference
        /// changed, removed, conference removed. A conference add that also removes the plain item
        /// is therefore seen as added first and removed second.
        /// </summary>
        private static void NotifyUnBatched(QueueContentsChanges changes, InteractionQueue interactionQueue)
        {
            if (changes.IncludesItemsAdded)
            {
                foreach (var item in changes.ItemsAdded)
                {
                    var interactionsEventArgs = new InteractionAttributesEventArgs(item.Interaction, item.InteractionAttributeNames);
                    interactionQueue.OnInteractionAdded(interactionsEventArgs);
                }

                // This will redundantly send events for interaction watchers when there are mixed Interaction and ConferenceInteraction events, which is an expected
                // possibility in the multiple queue contents changed.
                NotifyInteractionWatchers(changes.ItemsAdded);
            }

            if (changes.IncludesItemsChanged)
            {
                foreach (var item in changes.ItemsChanged)
                {
                    var interactionsEventArgs = new InteractionAttributesEventArgs(item.Interaction, item.InteractionAttributeNames);
                    interactionQueue.OnInteractionChanged(interactionsEventArgs);
                }
            }

            if (changes.IncludesConferenceItemsAdded)
            {
                foreach (var item in changes.ConferenceItemsAdded)
                {
                    var conferenceInteractionsEventArgs = new ConferenceInteractionAttributesEventArgs(item.Interaction, item.ConferenceItem, item.ConferenceId, item.InteractionAttributeNames);
                    interactionQueue.OnConferenceInteractionAdded(conferenceInteractionsEventArgs);
                }
            }

            if (changes.IncludesConferenceItemsChanged)
            {
                foreach (var item in changes.ConferenceItemsChanged)
                {
                    var conferenceInteractionsEventArgs = new ConferenceInteractionAttributesEventArgs(item.Interaction, item.ConferenceItem, item.ConferenceId, item.InteractionAttributeNames);
                    interactionQueue.OnConferenceInteractionChanged(conferenceInteractionsEventArgs);
                }
            }

            if (changes.IncludesItemsRemoved)
            {
                foreach (var item in changes.ItemsRemoved)
                {
                    var e = new InteractionEventArgs(item.Interaction);
                    interactionQueue.OnInteractionRemoved(e);
                }
            }

            if (changes.IncludesConferenceItemsRemoved)
            {
                foreach (var item in changes.ConferenceItemsRemoved)
                {
                    var e = new ConferenceInteractionEventArgs(item.Interaction, item.ConferenceItem, item.ConferenceId);
                    interactionQueue.OnConferenceInteractionRemoved(e);
                }
            }
        }

        /// <summary>
        /// The payload is a 32-bit wire id followed by an attribute block. It uses the path without
        /// a batched set, so each watcher gets either a contents-changed event or an added event,
        /// depending on what it supports.
        /// </summary>
        internal void HandleQueueItemAdded(Message message)
        {
            using (Trace.Interactions.scope())
            {
                uint wireId = message.Payload.Reader.ReadUInt32();
                Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);

                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueItemAdded(watcherQueueContentsChanges, wireId, attributes);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        /// <summary>
        /// Joins one name=&gt;value pair per entry with Environment.NewLine, passing each value
        /// through the sensitivity context before formatting. Two entries A=x and B=y give
        /// "A=&gt;x", a newline, then "B=&gt;y", with the values as the context renders them. An
        /// empty dictionary gives an empty string.
        /// </summary>
        public static String TraceAttributeDictionary(SensitiveAttributeDataContext sensitiveAttributeDataContext, IDictionary<AttributeKey, String> attributes)
        {
            int count = attributes.Count;
            string[] pairs = new string[count];
            int i = 0;
            foreach (var nameValuePair in attributes)
            {
                pairs[i++] = String.Format(
                    CultureInfo.InvariantCulture, "{0}=>{1}", nameValuePair.Key.Name, sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(nameValuePair.Key, nameValuePair.Value));
            }
            return String.Join(Environment.NewLine, pairs);
        }

        private void HandleQueueItemAdded(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, Dictionary<AttributeKey, String> attributes)
        {
            // Passes a null batched set, so every event lands in watcherQueueContentsChanges only.
            HandleQueueItemAdded(null, watcherQueueContentsChanges, wireId, attributes);
        }

        private void HandleQueueItemAdded(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, Dictionary<AttributeKey, String> attributes)
        {
            // The interaction type is read from the ObjectType attribute. A missing attribute
            // yields null, and the item is then dropped with a warning.
            string interactionTypeString = GetAttributeValue(AttributeKey.ObjectType, attributes);

            HandleQueueItemAdded(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, wireId, attributes, interactionTypeString);
        }

        /// <summary>
        /// Creates or fetches the shared interaction for wireId, loads the received values into its
        /// cache over defaults for the watched attributes, and registers this cache's unmanaged
        /// watch. It then stores the item, drops any conference entry for the same wire id, and
        /// records an added event for each interested watcher queue.
        /// </summary>
        private void HandleQueueItemAdded(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, Dictionary<AttributeKey, String> attributes, string interactionTypeString)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                if (Trace.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    String traceString = TraceAttributeDictionary(InteractionsManager.SensitiveAttributeDataContext, attributes);
                    Trace.Interactions.note("Invoked. InstanceId={}. Names=>Values=({})", _InstanceId, traceString);
                }

                // With no watcher at all on this cache, nothing is created or stored, and the add
                // is ignored.
                if (!IsWatchingAny())
                {
                    // No watchers for this added event, just skip.
                    Trace.Interactions.note("Received an add event while no watch in place, ignoring.  wireId = {}", wireId);
                    return;
                }

                // The presence check and the later insert take the lock separately, so another
                // thread can add the same id in between. That is why the insert below checks again
                // instead of calling Add directly.
                lock (_Interactions)
                {
                    // Check to see if we already have the interaction.
                    if (_Interactions.ContainsKey(wireId))
                    {
                        Trace.Interactions.note("already present in the queue. No action required");
                        return;
                    }
                }

                if (interactionTypeString != null)
                {
                    InteractionType interactionType = Interaction.ToInteractionType(interactionTypeString);

                    // GetOrCreateSharedInteraction can return null; in that case nothing is stored
                    // and no event is raised.
                    Interaction interaction = InteractionsManager.GetOrCreateSharedInteraction(wireId, interactionType);

                    if (interaction != null)
                    {
                        InteractionCache interactionCache = interaction.InteractionCache;
                        if (interactionCache != null)
                        {
                            // Resetting defaults, overlaying the received values and registering
                            // the watch are run through the interaction cache's ExecuteCodeInLock
                            // as one step.
                            interactionCache.ExecuteCodeInLock(() => {
                                AttributeKey[] attrNames = GetWatchedAttributes();
                                interactionCache.SetAttributeCacheToDefault(attrNames);
                                interactionCache.UpdateAttributeCache(attributes);

                                if (!interactionCache.IsWatchingUnmanaged(this))
                                    interactionCache.StartWatchingUnmanaged(this, attrNames);
                                else
                                    interactionCache.ChangeWatchedAttributesUnmanaged(this, attrNames);
                            });
                        }
                        else
                        {
                            Trace.Interactions.note("Retrieved null InteractionCache Object. InstanceId={}", _InstanceId);
                        }

                        // Insert into interactions.
                        lock (_Interactions)
                        {
                            // Checked again because the lock was released after the first check. A
                            // concurrent add of the same id is only traced here, not treated as an
                            // error.
                            if (!_Interactions.ContainsKey(interaction.InteractionIdForInternalUse.Id))
                                _Interactions.Add(interaction.InteractionIdForInternalUse.Id, interaction);
                            else
                                Trace.Interactions.note("The InteractionCache already contains an entry for the Interaction. InstanceId={}", _InstanceId);
                        }

                        // Remove a conference item that previously was just a conference item.
                        lock (_ConferenceInteractions)
                        {
                            Trace.Interactions.note("Converting Interaction {} from a conference interaction in queue cache. InstanceId={}", wireId, _InstanceId);
                            // An id present as a conference item becomes a plain item. Its
                            // conference entry is dropped without a conference-removed event, and
                            // its unmanaged watch, registered for this cache either way, stays in
                            // place.
                            _ConferenceInteractions.RemoveAll(i => i.Interaction.InteractionId.WireId == wireId);
                        }

                        HashSet<AttributeKey> attributeKeysHashSet = new HashSet<AttributeKey>(attributes.Keys);
                        // FindInterestedWatchers chooses the watchers from the received attribute
                        // keys, and each chosen queue's added event carries the attribute set
                        // passed back for it.
                        FindInterestedWatchers<InteractionQueue>(attributeKeysHashSet,
                            (q, attrs) => {
                                // Gets one or two change sets for the queue, depending on the
                                // batched set and what the queue supports; see
                                // GetQueueContentsChanges.
                                IList<QueueContentsChanges> queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, q);
                                var queueItemAttributes = new QueueItemAttributes(interaction, attrs);

                                foreach (var queueContentsChanges in queueContentsChangesList)
                                {
                                    queueContentsChanges.AddItemAdded(queueItemAttributes);
                                }
                            });
                    }
                }
                else
                {
                    Trace.Interactions.warning("Interaction type not found. InstanceId={}.", _InstanceId);
                }
            }
        }

        internal void HandleQueueAttributesChanged(Message message)
        {
            using (Trace.Interactions.scope())
            {
                // Same payload layout as an added message: a 32-bit wire id, then an attribute
                // block.
                uint wireId = message.Payload.Reader.ReadUInt32();
                Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);
                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueItemChanged(watcherQueueContentsChanges, wireId, attributes);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        private void HandleQueueItemChanged(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, Dictionary<AttributeKey, String> attributes)
        {
            HandleQueueItemChanged(null, watcherQueueContentsChanges, wireId, attributes, true);
        }

        /// <summary>
        /// Writes the new values into the interaction's cache, then records a changed event for
        /// each interested watcher queue. Nothing checks that the item is in _Interactions; the
        /// interaction only has to be shared.
        /// </summary>
        private void HandleQueueItemChanged(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, Dictionary<AttributeKey, String> attributes, Boolean updateCache)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                Trace.Interactions.note("Checking if the interaction is loaded");
                if (Trace.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    string traceString = AttributeKey.ToTraceValues(InteractionsManager.SensitiveAttributeDataContext, attributes);
                    Trace.Interactions.note("Names=>Values=({})", traceString);
                }

                Interaction interaction = InteractionsManager.GetSharedInteraction(wireId);
                InteractionCache interactionCache;
                if (interaction != null)
                {
                    interactionCache = interaction.InteractionCache;
                } else
                {
                    // When the interaction is not shared, GetInteractionCache(wireId, true) is
                    // still asked for a cache so the new values are stored. The method then
                    // returns below without raising events.
                    interactionCache = InteractionsManager.GetInteractionCache(wireId, true);
                }

                if (interactionCache != null)
                {
                    if (updateCache)
                    {
                        interactionCache.UpdateAttributeCache(attributes);
                    }
                }

                if (interaction == null)
                {
                    Trace.Interactions.note("not present in the cache. No action required");
                    return;
                }

                // A missing unmanaged watch is only traced; the changed events are still recorded.
                if (interactionCache != null && !interactionCache.IsWatchingUnmanaged(this))
                {
                    // logging warning might be noisy.  May want to re-evaluate this log after more exhaustive tests are executed.
                    Trace.Interactions.note("Can't find unmanaged watch for interaction {}. Change came outside of added/removed. InstanceId={}", wireId, _InstanceId);
                }

                var changedAttributeKeys = new HashSet<AttributeKey>(attributes.Keys);

                FindInterestedWatchers<InteractionQueue>(changedAttributeKeys,
                    (q, attrs) =>
                    {
                        var queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, q);
                        var queueItemAttributes = new QueueItemAttributes(interaction, attrs);
                        foreach (var queueContentsChanges in queueContentsChangesList)
                        {
                            queueContentsChanges.AddItemChanged(queueItemAttributes);
                        }
                    }
                );
            }
        }

        internal void HandleQueueItemRemoved(Message message)
        {
            using (Trace.Interactions.scope())
            {
                // The payload is just the 32-bit wire id of the removed item.
                uint wireId = message.Payload.Reader.ReadUInt32();
                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueItemRemoved(watcherQueueContentsChanges, wireId);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        private void HandleQueueItemRemoved(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId)
        {
            HandleQueueItemRemoved(null, watcherQueueContentsChanges, wireId);
        }

        /// <summary>
        /// A removal is ignored unless the interaction is shared and present in _Interactions.
        /// Conference entries are not looked at here.
        /// </summary>
        private void HandleQueueItemRemoved(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);
                Interaction interaction = InteractionsManager.GetSharedInteraction(wireId);

                if (interaction == null)
                {
                    Trace.Interactions.note("not present in the cache. No action required");
                    return;
                }

                lock (_Interactions)
                {
                    if (!_Interactions.ContainsKey(interaction.InteractionIdForInternalUse.Id))
                    {
                        Trace.Interactions.note("not present in the queue. No action required");
                        return;
                    }
                }

                HandleQueueItemRemovedImpl(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, interaction);
            }
        }

        /// <summary>
        /// Used by the merge with an interaction taken from the cached copy. There is no presence
        /// check, because the merge already knows the item was cached.
        /// </summary>
        private void HandleQueueItemRemoved(WatcherQueueContentsChanges watcherQueueContentsChanges, Interaction interaction)
        {
            // We need interaction because at this point it's already been removed from cache.
            using (TraceContext.InteractionId.create(interaction.InteractionId.WireId))
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                // Removes the interaction even if not in _Interactions.
                HandleQueueItemRemovedImpl(null, watcherQueueContentsChanges, interaction);
            }
        }

        /// <summary>
        /// Removal from the list is deferred to a post action that runs after watchers are
        /// notified, so handlers of the removed event can still find the item in Interactions.
        /// Every managed InteractionQueue watcher gets the removal, without filtering by
        /// attributes.
        /// </summary>
        private void HandleQueueItemRemovedImpl(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, Interaction interaction)
        {
            var postChanging = new WatcherQueueContentsChanges.WatcherQueueContentsChangesPostEventActionDelegate(() => {
                ApplyPostEventQueueItemRemoved(interaction);
            });
            watcherQueueContentsChanges.AddPostEventAction(postChanging);

            InteractionQueue[] interactionQueues = GetManagedWatchersCopy<InteractionQueue>();
            foreach (InteractionQueue interactionQueue in interactionQueues)
            {
                IList<QueueContentsChanges> queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, interactionQueue);
                var queueItem = new QueueItem(interaction);
                foreach (QueueContentsChanges queueContentsChanges in queueContentsChangesList)
                {
                    queueContentsChanges.AddItemRemoved(queueItem);
                }
            }
        }

        /// <summary>
        /// Removes the item if it is still present and releases this cache's unmanaged watch,
        /// unless a conference entry for the same interaction still needs it. An item already gone
        /// is left alone, so a second removal of the same item does nothing.
        /// </summary>
        private void ApplyPostEventQueueItemRemoved(Interaction interaction)
        {
            uint wireId = interaction.InteractionIdForInternalUse.WireId;

            using (TraceContext.InteractionId.create(wireId))
            {
                lock (_Interactions)
                {
                    // Did it accidentally get added previously?
                    if (_Interactions.ContainsKey(interaction.InteractionIdForInternalUse.Id))
                    {
                        _Interactions.Remove(interaction.InteractionIdForInternalUse.Id);
                        Trace.Interactions.note("Removed {} from the cache", interaction.InteractionId);
                        
                        var interactionCache = interaction.InteractionCache;
                        if (interactionCache != null)
                        {
                            if (interactionCache.IsWatchingUnmanaged(this))
                            {
                                // avoid stopping the watch if we still need it
                                if (!_ConferenceInteractions.Exists(obj => obj.Interaction.InteractionId == interactionCache.InteractionId))
                                {
                                    interactionCache.StopWatchingUnmanaged(this);
                                }
                                else
                                {
                                    Trace.Interactions.note("Skipping stop watch for  interaction {}. InstanceId={}", wireId, _InstanceId);
                                }
                            }
                            else
                            {
                                // ok, no careless stops.  these might be performed async ...
                                Trace.Interactions.note("Can't find unmanaged watch for interaction {}. InstanceId={}", wireId, _InstanceId);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the interaction queue lost rights message.  This is called
        /// if the user no longer has rights to the queue.  This will result in
        /// the lost rights event for each watcher.
        /// </summary>
        /// <param name="message">The interaction queue lost rights.</param>
        internal void HandleQueueLostRights(Message message)
        {
            // Every managed watcher gets OnLostRights. The cached lists and unmanaged watches are
            // not changed here, and the message payload is not read.
            using (Trace.Interactions.scope())
            {
                Trace.Interactions.status("Invoked. InstanceId={}", _InstanceId);

                // This will send the lost rights event to all watchers. 
                InteractionQueue[] interactionQueues = GetManagedWatchersCopy<InteractionQueue>();
                foreach (InteractionQueue interactionQueue in interactionQueues)
                {
                    if (interactionQueue != null)
                    {
                        interactionQueue.OnLostRights(EventArgs.Empty);
                    }
                }
            }
        }

        #region Conference Items

        /// <summary>
        /// Handles the interaction queue conference addition message.
        /// </summary>
        /// <param name="message">The interaction queue conference item added.</param>
        internal void HandleQueueConferenceItemAdded(Message message)
        {
            using (Trace.Interactions.scope())
            {
                // The payload is three 32-bit values, parent wire id, conference item wire id and
                // conference wire id, followed by an attribute block.
                uint wireId = message.Payload.Reader.ReadUInt32();
                uint conferenceItemWireId = message.Payload.Reader.ReadUInt32();
                uint conferenceWireId = message.Payload.Reader.ReadUInt32();

                Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);

                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueConferenceItemAdded(watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId, attributes);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        /// <summary>
        /// Handles the Queue Add Conference interaction results ... these are added because the conference is put in a specific state:  eg wrapped-up
        /// </summary>
        private void HandleQueueConferenceItemAdded(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId, Dictionary<AttributeKey, String> attributes)
        {
            // Passes a null batched set, so events go only into watcherQueueContentsChanges.
            HandleQueueConferenceItemAdded(null, watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId, attributes);
        }

        /// <summary>
        /// Creates or fetches the shared interaction for the conference item, loads its values and
        /// registers the unmanaged watch, stores a conference entry and removes any plain entry for
        /// the same id. If the parent is shared, each interested queue is told of the conference
        /// add and of the plain item's removal.
        /// </summary>
        private void HandleQueueConferenceItemAdded(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId, Dictionary<AttributeKey, String> attributes)
        {
            string Traceattributes = AttributeKey.ToTraceValues(InteractionsManager.SensitiveAttributeDataContext, attributes);
            using (TraceContext.InteractionId.create(wireId))
            {
                Trace.Interactions.status("Invoked. wireId={}, conferenceItemWireId={}, conferenceId={}, InstanceId={}, Names=>Values=({})", 
                                          wireId, conferenceItemWireId, conferenceWireId, _InstanceId, Traceattributes);

                // Check to see if we already have the interaction.
                if (_ConferenceInteractions.FirstOrDefault(obj => obj.Interaction.InteractionIdForInternalUse.Id == conferenceItemWireId) != null)
                {
                    // An entry already stored for this conference item id, under any parent or
                    // conference id, makes the add a no-op.
                    Trace.Interactions.note("already present in the queue. No action required");
                    return;
                }

                string interactionType = GetAttributeValue(AttributeKey.ObjectType, attributes);
                if (interactionType != null)
                {
                    InteractionType interactionKind = Interaction.ToInteractionType(interactionType);
                    // The shared interaction is created for the conference item's wire id, not the
                    // parent's.
                    Interaction conferenceInteraction = InteractionsManager.GetOrCreateSharedInteraction(conferenceItemWireId, interactionKind);

                    if (conferenceInteraction != null)
                    {
                        AttributeKey[] attrNames = GetWatchedAttributes();
                        InteractionCache conferenceInteractionCache = conferenceInteraction.InteractionCache;

                        // Here the defaults and values are written before the cache's lock is
                        // taken. Only the watch registration runs inside ExecuteCodeInLock.
                        conferenceInteractionCache.SetAttributeCacheToDefault(attrNames);
                        conferenceInteractionCache.UpdateAttributeCache(attributes);
                        conferenceInteractionCache.ExecuteCodeInLock(() => 
                        {
                            if (!conferenceInteractionCache.IsWatchingUnmanaged(this))
                            {
                                conferenceInteractionCache.StartWatchingUnmanaged(this, attrNames);
                            }
                            else
                            {
                                conferenceInteractionCache.ChangeWatchedAttributesUnmanaged(this, attrNames);
                            }
                        });

                        // The 32-bit conference wire id is widened to the 64-bit ConferenceId, so
                        // 42 becomes ConferenceId 42.
                        var conferenceId = new ConferenceId((ulong)conferenceWireId);

                        Interaction interaction = InteractionsManager.GetSharedInteraction(wireId);
                        // The parent is only looked up, never created. interactionToBeRemoved is
                        // the shared interaction for the conference item, and it is used to tell
                        // watchers that the plain item is gone.
                        Interaction interactionToBeRemoved  = InteractionsManager.GetSharedInteraction(conferenceItemWireId);

                        lock (_ConferenceInteractions)
                        {
                            // Stored even when the parent is null. Such an entry is in the list
                            // but is skipped by NotifyCurrentContents and raises no events here.
                            var conferenceConferenceInteraction = new ConferenceItemData(interaction, conferenceInteraction, conferenceId);
                            _ConferenceInteractions.Add(conferenceConferenceInteraction);
                        }

                        // remove it from the normal list
                        lock (_Interactions)
                        {
                            Trace.Interactions.note("Converting Interaction {} to a conference interaction in queue cache. InstanceId={}", conferenceItemWireId, _InstanceId);
                            // Removing a missing key does nothing, so this step has no effect when
                            // the item was never a plain interaction.
                            _Interactions.Remove(conferenceItemWireId);
                        }

                        // note:  this is called after the item is added to the conference list, so it will show up in calls.
                        if (interaction == null)
                        {
                            Trace.Interactions.note("Parent interaction not present in the cache. No action required. InstanceId={}", _InstanceId);
                            return;
                        }

                        var changedAttributeKeys = new HashSet<AttributeKey>(attributes.Keys);

                        FindInterestedWatchers<InteractionQueue>(changedAttributeKeys, 
                            (q, attrs) => {
                                // Each interested watcher gets a conference-added entry and a
                                // plain removal for the same item, even if the item was never in
                                // _Interactions, so the change shows up as a move from plain to
                                // conference.
                                var add = new QueueConferenceItemAttributes(interaction, conferenceInteraction, conferenceId, attrs);
                                var remove = new QueueItem(interactionToBeRemoved);

                                var queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, q);
                                foreach (var queueContentsChanges in queueContentsChangesList)
                                {
                                    queueContentsChanges.AddConferenceItemAdded(add);
                                    queueContentsChanges.AddItemRemoved(remove);
                                }
                            });
                    }
                }
                else
                {
                    Trace.Interactions.warning("Interaction type not found. InstanceId={}", _InstanceId);
                }
            }
        }

        internal void HandleQueueConferenceItemUpdated(Message message)
        {
            using (Trace.Interactions.scope())
            {
                // Same payload layout as the conference added message: three 32-bit ids, then
                // attributes.
                uint wireId = message.Payload.Reader.ReadUInt32();
                uint conferenceItemWireId = message.Payload.Reader.ReadUInt32();
                uint conferenceWireId = message.Payload.Reader.ReadUInt32();

                Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(message.Payload.Reader);
                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueConferenceItemChanged(watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId, attributes);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        /// <summary>
        /// Handles the interaction queue conference item changed message.
        /// </summary>
        private void HandleQueueConferenceItemChanged(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId, Dictionary<AttributeKey, String> attributes)
        {
            HandleQueueConferenceItemChanged(null, watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId, attributes, true);
        }

        /// <summary>
        /// Mirrors HandleQueueItemChanged for the conference item. Cached values are updated even
        /// when the item is not shared, but events need both the conference item and its parent to
        /// be shared. The item does not have to be in _ConferenceInteractions.
        /// </summary>
        private void HandleQueueConferenceItemChanged(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId, Dictionary<AttributeKey, String> attributes, bool updateCache)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                Trace.Interactions.status("Invoked. wireId={}, conferenceItemWireId={}, conferenceId={}, InstanceId={}", wireId, conferenceItemWireId, conferenceWireId, _InstanceId);

                Trace.Interactions.note("Checking if the interaction is loaded");
                if (Trace.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    string traceString = AttributeKey.ToTraceValues(InteractionsManager.SensitiveAttributeDataContext, attributes);
                    Trace.Interactions.note("Names=>Values=({})", traceString);
                }

                Interaction conferenceInteraction = InteractionsManager.GetSharedInteraction(conferenceItemWireId);

                InteractionCache conferenceInteractionCache;
                if (conferenceInteraction != null)
                {
                    conferenceInteractionCache = conferenceInteraction.InteractionCache;
                } else
                {
                    // As in the plain path, a cache is fetched for an unshared conference item so
                    // its new values are kept.
                    conferenceInteractionCache = InteractionsManager.GetInteractionCache(conferenceItemWireId, true);
                }

                if (conferenceInteractionCache != null)
                {
                    if (updateCache)
                    {
                        conferenceInteractionCache.UpdateAttributeCache(attributes);
                    }
                }

                if (conferenceInteraction == null)
                {
                    Trace.Interactions.note("not present in the cache. No action required");
                    return;
                }

                if (conferenceInteractionCache != null && !conferenceInteractionCache.IsWatchingUnmanaged(this))
                {
                    // logging warning might be noisy.  May want to re-evaluate this log after more exhaustive tests are executed.
                    Trace.Interactions.note("Can't find unmanaged watch for conference interaction {}. Change came outside of added/removed. InstanceId={}", conferenceItemWireId, _InstanceId);
                }

                // Changed events need the parent as well. Without it the values are stored but no
                // watcher is told.
                Interaction interaction = InteractionsManager.GetSharedInteraction(wireId);
                if (interaction == null)
                {
                    Trace.Interactions.note("Parent interaction not present in the cache. No further action required");
                    return;
                }

                var conferenceId = new ConferenceId((ulong)conferenceWireId);
                var changedAttributeKeys = new HashSet<AttributeKey>(attributes.Keys);

                FindInterestedWatchers<InteractionQueue>(changedAttributeKeys, 
                    (q, attrs) =>
                    {
                        var queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, q);
                        var queueConferenceItemAttributes = new QueueConferenceItemAttributes(interaction, conferenceInteraction, conferenceId, attrs);
                        foreach (var queueContentsChanges in queueContentsChangesList)
                        {
                            queueContentsChanges.AddConferenceItemChanged(queueConferenceItemAttributes);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Handles the interaction queue conference item removed message.
        /// </summary>
        /// <param name="message">The interaction queue conference item removed.</param>
        internal void HandleQueueConferenceItemRemoved(Message message)
        {
            using (Trace.Interactions.scope())
            {
                // The payload is three 32-bit ids with no attribute block.
                uint wireId = message.Payload.Reader.ReadUInt32();
                uint conferenceItemWireId = message.Payload.Reader.ReadUInt32();
                uint conferenceWireId = message.Payload.Reader.ReadUInt32();

                var watcherQueueContentsChanges = new WatcherQueueContentsChanges();
                HandleQueueConferenceItemRemoved(watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId);
                NotifyWatchers(watcherQueueContentsChanges);
                watcherQueueContentsChanges.PerformPostEventActions();
            }
        }

        private void HandleQueueConferenceItemRemoved(WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId)
        {
            HandleQueueConferenceItemRemoved(null, watcherQueueContentsChanges, wireId, conferenceItemWireId, conferenceWireId);
        }

        /// <summary>
        /// Ignored unless the conference item is shared and stored here. The parent may be null;
        /// the entry is then still removed by the post action, but no watcher hears of it.
        /// </summary>
        private void HandleQueueConferenceItemRemoved(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, uint wireId, uint conferenceItemWireId, uint conferenceWireId)
        {
            using (TraceContext.InteractionId.create(conferenceItemWireId))
            {
                Trace.Interactions.status("Invoked. conferenceItemWireId={}, conferenceId={}", conferenceItemWireId, conferenceWireId);
                Interaction conferenceInteraction = InteractionsManager.GetSharedInteraction(conferenceItemWireId);
                if (conferenceInteraction == null)
                {
                    Trace.Interactions.note("not present in the cache. No action required");
                    return;
                }

                if (_ConferenceInteractions.FirstOrDefault(obj => obj.Interaction.InteractionIdForInternalUse.Id == conferenceItemWireId) == null)
                {
                    Trace.Interactions.note("not present in the queue. No action required");
                    return;
                }

                Interaction interaction = InteractionsManager.GetSharedInteraction(wireId);

                var conferenceId = new ConferenceId((ulong)conferenceWireId);
                HandleQueueConferenceItemRemovedImpl(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, conferenceInteraction, interaction, conferenceId);
            }
        }

        /// <summary>
        /// Used by the conference merge with the parent and conference id taken from the stored
        /// entry. There is no presence check here.
        /// </summary>
        private void HandleQueueConferenceItemRemoved(WatcherQueueContentsChanges watcherQueueContentsChanges, Interaction conferenceInteraction, Interaction interaction, ConferenceId conferenceId)
        {
            using (TraceContext.InteractionId.create(conferenceInteraction.InteractionId.WireId))
            {
                Trace.Interactions.status("Invoked. conferenceInteraction.InteractionId={}, conferenceId={}", conferenceInteraction.InteractionIdForInternalUse, conferenceId);
                HandleQueueConferenceItemRemovedImpl(null, watcherQueueContentsChanges, conferenceInteraction, interaction, conferenceId);
            }
        }


        /// <summary>
        /// The post action is registered before the parent check, so the stored entry is dropped
        /// even when no event can be raised. Every managed watcher gets the removal, without
        /// filtering by attributes.
        /// </summary>
        private void HandleQueueConferenceItemRemovedImpl(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, Interaction conferenceInteraction, Interaction interaction, ConferenceId conferenceId)
        {
            var postChanging = new WatcherQueueContentsChanges.WatcherQueueContentsChangesPostEventActionDelegate(() => {
                ApplyPostEventQueueConferenceItemRemoved(conferenceInteraction);
            });
            watcherQueueContentsChanges.AddPostEventAction(postChanging);

            if (interaction == null)
            {
                Trace.Interactions.note("Parent interaction not present in the cache. No further action required");
                return;
            }

            InteractionQueue[] interactionQueues = GetManagedWatchersCopy<InteractionQueue>();
            foreach (InteractionQueue interactionQueue in interactionQueues)
            {
                IList<QueueContentsChanges> queueContentsChangesList = GetQueueContentsChanges(batchedWatcherQueueContentsChanges, watcherQueueContentsChanges, interactionQueue);
                var queueConferenceItem = new QueueConferenceItem(interaction, conferenceInteraction, conferenceId);
                foreach (QueueContentsChanges queueContentsChanges in queueContentsChangesList)
                {
                    queueContentsChanges.AddConferenceItemRemoved(queueConferenceItem);
                }
            }
        }

        /// <summary>
        /// Picks where a queue's changes go. Example: with a batched set, a queue that supports
        /// both contents-changed and individual events gets two lists, one from each set. A queue
        /// that supports only contents-changed gets just the batched one. A queue without
        /// contents-changed support, or any queue when the batched set is null, gets only
        /// watcherQueueContentsChanges.
        /// </summary>
        private IList<QueueContentsChanges> GetQueueContentsChanges(WatcherQueueContentsChanges batchedWatcherQueueContentsChanges, WatcherQueueContentsChanges watcherQueueContentsChanges, InteractionQueue queue)
        {
            IList<QueueContentsChanges> result = new List<QueueContentsChanges>();
            if (batchedWatcherQueueContentsChanges != null && queue.SupportsContentsChangedEvent)
            {
                result.Add(batchedWatcherQueueContentsChanges.GetWatcherChanges(queue));
                if (queue.SupportsIndividualChangedEvent)
                {
                    result.Add(watcherQueueContentsChanges.GetWatcherChanges(queue));
                }
            }
            else
            {
                result.Add(watcherQueueContentsChanges.GetWatcherChanges(queue));
            }
            return result;
        }

        /// <summary>
        /// Removes the first stored entry for this conference item and releases this cache's
        /// unmanaged watch on it, unless the same wire id is still a plain item. If no entry
        /// matches, nothing happens, so a repeated removal is harmless.
        /// </summary>
        private void ApplyPostEventQueueConferenceItemRemoved(Interaction conferenceInteraction)
        {
            using (TraceContext.InteractionId.create(conferenceInteraction.InteractionIdForInternalUse.WireId))
            {
                uint conferenceItemWireId = conferenceInteraction.InteractionIdForInternalUse.WireId;

                lock (_ConferenceInteractions)
                {
                    foreach (ConferenceItemData conferenceInteractionData in _ConferenceInteractions)
                    {
                        // Did it accidentally get added previously?
                        if (conferenceInteractionData.Interaction.InteractionIdForInternalUse.Id == conferenceInteraction.InteractionIdForInternalUse.Id)
                        {
                            // Removing from the list invalidates the foreach enumerator, so the
                            // loop has to break straight after; only the first matching entry is
                            // removed.
                            _ConferenceInteractions.Remove(conferenceInteractionData);
                            Trace.Interactions.note("Removed {} from the cache", conferenceInteractionData.Interaction.InteractionId);
                            
                            var interactionCache = conferenceInteractionData.Interaction.InteractionCache;
                            if (interactionCache != null)
                            {
                                if (interactionCache.IsWatchingUnmanaged(this))
                                {
                                    // avoid stopping the watch if we still need it
                                    if (!_Interactions.ContainsKey(interactionCache.InteractionId.WireId))
                                    {
                                        interactionCache.StopWatchingUnmanaged(this);
                                    }
                                    else
                                    {
                                        Trace.Interactions.note("Skipping stop watch for  interaction {}. InstanceId={}", interactionCache.InteractionId.WireId, _InstanceId);
                                    }
                                }
                                else
                                {
                                    // ok, no careless stops.  these might be performed async ...
                                    Trace.Interactions.note("Can't find unmanaged watch for interaction {}. InstanceId={}", conferenceItemWireId, _InstanceId);
                                }
                                
                            }
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Ignored while the connection is not up. Otherwise the new state is stored and forwarded
        /// to every managed watcher before any removals are raised. When notifications are
        /// suspended, every cached plain and conference item is reported as removed, and post
        /// actions empty both lists. Resuming only forwards the event and repopulates nothing here.
        /// </summary>
        internal void HandleNotificationsSuspendedChanged(NotificationsSuspendedEventArgs e)
        {
            if (InteractionsManager.Session.ConnectionState != ConnectionState.Up)
            {
                Trace.Interactions.status("Connection is not up, ignoring Queue Notifications Suspended message.");
                return;
            }

            this.IsSuspended = e.IsSuspended;
            this.SuspendedAdditionalInformation = e.AdditionalInformation;

            // A copy of the managed watchers is taken once and used both for the suspension events
            // and for the removals below, so every queue told of the suspension also gets the
            // removals.
            InteractionQueue[] interactionQueues = GetManagedWatchersCopy<InteractionQueue>();
            foreach (InteractionQueue interactionQueue in interactionQueues)
            {
                interactionQueue.OnNotificationsSuspendedChanged(e);
            }

            // when suspended, GWE wont send QueueContentsChanged events so we need to fake it

            if (!e.IsSuspended)
                return;

            WatcherQueueContentsChanges watcherQueueContentsChanges = new WatcherQueueContentsChanges();

            // fake interactions removed
            lock (_Interactions)
            {
                // The post actions remove from _Interactions, so they are only queued inside this
                // loop. The dictionary cannot change while its values are enumerated; the actions
                // run after watchers are notified.
                foreach (Interaction interaction in _Interactions.Values)
                {
                    // Copied into a local so each queued lambda keeps its own item.
                    Interaction interactionForEvent = interaction;
                    var postChanging = new WatcherQueueContentsChanges.WatcherQueueContentsChangesPostEventActionDelegate(() => {
                        ApplyPostEventQueueItemRemoved(interactionForEvent);
                    });
                    watcherQueueContentsChanges.AddPostEventAction(postChanging);

                    foreach (InteractionQueue interactionQueue in interactionQueues)
                    {
                        QueueContentsChanges changes = watcherQueueContentsChanges.GetWatcherChanges(interactionQueue);
                        // Removals go to every managed watcher regardless of attributes, all
                        // collected in one set that NotifyWatchers raises.
                        changes.AddItemRemoved(new QueueItem(interaction));
                    }
                }
            }

            // fake conference interactions removed
            lock (_ConferenceInteractions)
            {
                foreach (ConferenceItemData conferenceInteraction in _ConferenceInteractions)
                {
                    Interaction theConferenceInteraction = conferenceInteraction.Interaction;
                    Interaction interaction = conferenceInteraction.ParentInteraction;
                    ConferenceId conferenceId = conferenceInteraction.ConferenceId;

                    // Queued like the plain removals. Each lambda takes its own conference
                    // interaction, and the stored entry is dropped after the events.
                    var postChanging = new WatcherQueueContentsChanges.WatcherQueueContentsChangesPostEventActionDelegate(() => {
                        ApplyPostEventQueueConferenceItemRemoved(theConferenceInteraction);
                    });
                    watcherQueueContentsChanges.AddPostEventAction(postChanging);

                    foreach (InteractionQueue interactionQueue in interactionQueues)
                    {
                        QueueContentsChanges changes = watcherQueueContentsChanges.GetWatcherChanges(interactionQueue);
                        changes.AddConferenceItemRemoved(new QueueConferenceItem(interaction, theConferenceInteraction, conferenceId));
                    }
                }
            }


            // Afterwards both lists are empty and the unmanaged watches are released. For an
            // interaction held both as a plain item and as a conference item, the plain removal
            // keeps its watch because the conference entry still exists, and the later conference
            // removal releases it.
            NotifyWatchers(watcherQueueContentsChanges);
            watcherQueueContentsChanges.PerformPostEventActions();
        }



        #endregion
    }
}
