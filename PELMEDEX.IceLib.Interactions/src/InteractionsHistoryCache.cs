/*
 * Keeps call-history items in a watched-object cache that InteractionsHistory watchers share, and
 * handles the server messages for them. Starting to watch first turns on server-side history
 * notifications. It then asks for the history using a default HistoryFilter, caches each item
 * under its InteractionId string and reports all of them as added. HandleNewInteractionHistoryItem
 * merges a single item that the server sends and reports it as added or changed. In both paths the
 * watcher list is copied under a lock and OnObjectsChanged is called after the lock is released.
 * Stopping turns notifications off only when WatchCount is zero, and sends nothing if the
 * connection is not up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Implement a watched objects cache for interaction history items.
    /// </summary>
    internal class InteractionsHistoryCache : WatchedObjectsCache<HistoryItem, HistoryItemCache, HistoryItemProperty>
    {
        readonly InteractionsManager _InteractionsManager;
        /// <summary>
        /// This flag is used only when reading the begin and end times of items. The filter times
        /// written into the history request always pass false.
        /// </summary>
        readonly bool _ApplyClockSkewAndAdditionalUtcOffset;

        internal InteractionsManager InteractionsManager
        {
            get
            {
                return _InteractionsManager;
            }
        }

        /// <summary>
        /// The base cache is given the manager's session and true.
        /// </summary>
        internal InteractionsHistoryCache(InteractionsManager interactionsManager, bool applyClockSkewAndAdditionalUtcOffset) : base(interactionsManager.Session, true)
        {
            _InteractionsManager = interactionsManager;
            _ApplyClockSkewAndAdditionalUtcOffset = applyClockSkewAndAdditionalUtcOffset;
        }

        protected override void StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    // Notifications are turned on before the history is requested.
                    // SetWatching(true) checks the session first, and if it throws, the history
                    // request is never sent.
                    SetWatching(true);

                    Message request = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_HistGetCallHistory);
                    // A default HistoryFilter is used, so the filter's default times and limits
                    // decide which items the server returns.
                    HistoryFilter filter = new HistoryFilter();
                    // The fields are written in this fixed order: start time, end time, flags as
                    // an int, then the maximum total, missed, connected, inbound and outbound
                    // counts.
                    StreamDateTime.Write(_InteractionsManager.Session, request.Payload.Writer, filter.StartTime, false);
                    StreamDateTime.Write(_InteractionsManager.Session, request.Payload.Writer, filter.EndTime, false);
                    request.Payload.Writer.Write((int)filter.Flags);
                    request.Payload.Writer.Write(filter.MaxItemCount);
                    request.Payload.Writer.Write(filter.MaxMissedCount);
                    request.Payload.Writer.Write(filter.MaxConnectedCount);
                    request.Payload.Writer.Write(filter.MaxInboundCount);
                    request.Payload.Writer.Write(filter.MaxOutboundCount);

                    Message response = _InteractionsManager.Session.SendMessageAndThrowIfError(request);
                    NotifierReader reader = response.Payload.Reader;

                    Collection<InteractionId> addedHistoryItemList = new Collection<InteractionId>();
                    Dictionary<InteractionId, ReadOnlyCollection<HistoryItemProperty>> changedHistoryItemDictionary = new Dictionary<InteractionId, ReadOnlyCollection<HistoryItemProperty>>();
                    // On this path the changed and removed collections stay empty; the whole
                    // history is reported as added.
                    Collection<InteractionId> removedHistoryItemList = new Collection<InteractionId>();

                    // The response starts with the item count, followed by that many records in
                    // the layout ReadHistoryItemCache expects. Every record must be read in full,
                    // or the reader falls out of step with the data.
                    int count = reader.ReadInt32();

                    // Removes duplicates only within this one response. For example, if ids 5, 7,
                    // 5 arrive, the third record is still read, which keeps the reader in step,
                    // but it is skipped. The added list is then 5 and 7.
                    HashSet<InteractionId> interactionIds = new HashSet<InteractionId>();
                    for (int i = 0; i < count; i++)
                    {
                        HistoryItemCache itemCache = ReadHistoryItemCache(reader);
                        if (interactionIds.Contains(itemCache.InteractionId))
                        {
                            TraceTopics.Interactions.verbose("History item {} already exists in cache, not re-adding.", itemCache.InteractionId);
                        }
                        else
                        {
                            interactionIds.Add(itemCache.InteractionId);
                            // Items are stored under InteractionId.ToString(), the same key the
                            // InteractionsHistory indexer uses to look them up.
                            AddObjectToCache(itemCache.InteractionId.ToString(), itemCache);
                            addedHistoryItemList.Add(itemCache.InteractionId);
                        }
                    }

                    // Raise events on all the watchers without the cache being locked!
                    var watchersCopy = new List<InteractionsHistory>();
                    // The watchers are copied while the lock is held and notified only after it is
                    // released. Handler code therefore runs without the Watchers lock held.
                    lock (Watchers)
                    {
                        foreach (var watcher in Watchers)
                        {
                            var interactionsHistory = watcher.Key as InteractionsHistory;
                            watchersCopy.Add(interactionsHistory);
                        }
                    }

                    foreach (var interactionsHistory in watchersCopy)
                    {
                        // Every watcher gets the same added list, so each one learns about the
                        // whole history, not only the items that are new to it.
                        interactionsHistory.OnObjectsChanged(changedHistoryItemDictionary, new ReadOnlyCollection<InteractionId>(addedHistoryItemList), new ReadOnlyCollection<InteractionId>(removedHistoryItemList));
                    }

                    TraceTopics.Interactions.status("Successfully started watching call history.");
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one history item from a new-interaction history event, merges it into the cache
        /// and tells the watchers whether it was added or changed.
        /// </summary>
        internal void HandleNewInteractionHistoryItem(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    // One record is read in the same layout as the records in the history
                    // response.
                    HistoryItemCache itemCache = ReadHistoryItemCache(message.Payload.Reader);

                    Collection<InteractionId> addedHistoryItemList = new Collection<InteractionId>();
                    Dictionary<InteractionId, ReadOnlyCollection<HistoryItemProperty>> changedHistoryItemDictionary = new Dictionary<InteractionId, ReadOnlyCollection<HistoryItemProperty>>();
                    Collection<HistoryItemProperty> changedProperties = null;
                    // UpdateObjectInCache decides whether the item is new or changes an existing
                    // one, and in the changed case fills changedProperties with the properties
                    // that differ.
                    switch (UpdateObjectInCache(itemCache.InteractionId.ToString(), itemCache, ref changedProperties))
                    {
                        case UpdateDisposition.Added:
                            addedHistoryItemList.Add(itemCache.InteractionId);
                            break;
                        // For a change, only the properties that differ are reported, keyed by the
                        // item's id.
                        case UpdateDisposition.Changed:
                            changedHistoryItemDictionary.Add(itemCache.InteractionId, new ReadOnlyCollection<HistoryItemProperty>(changedProperties));
                            break;
                        default:
                            // Any other result returns without notifying watchers.
                            return;
                    }

                    // Watchers are copied under the lock and called outside it.
                    var watchersCopy = new List<InteractionsHistory>();
                    lock (Watchers)
                    {
                        foreach (var watcher in Watchers)
                        {
                            var interactionsHistory = watcher.Key as InteractionsHistory;
                            // Watchers that are not InteractionsHistory instances are skipped and
                            // get no notification.
                            if (interactionsHistory != null)
                            {
                                watchersCopy.Add(interactionsHistory);
                            }
                        }
                    }

                    foreach (var interactionsHistory in watchersCopy)
                    {
                        // The removed list is always empty here, because this path only adds or
                        // changes items.
                        interactionsHistory.OnObjectsChanged(changedHistoryItemDictionary, new ReadOnlyCollection<InteractionId>(addedHistoryItemList), new ReadOnlyCollection<InteractionId>(new Collection<InteractionId>()));
                    }
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error);
                    throw;
                }
            }
        }

        protected override void StopWatchingImpl()
        {
            try
            {
                // Notifications are turned off only when WatchCount is zero, so any remaining
                // watcher keeps getting updates. The status line is traced in both cases.
                if (WatchCount == 0)
                {
                    SetWatching(false);
                }
                TraceTopics.Interactions.status("Successfully stopped watching call history.");
            }
            catch (Exception error)
            {
                TraceTopics.Interactions.exception(error);
                throw;
            }
        }

        /// <summary>
        /// Sends one call-history watch request with a single bool that turns server notifications
        /// on or off.
        /// </summary>
        protected void SetWatching(bool on)
        {
            if (on)
            {
                // Turning on first validates the session with CheckSession, before any message is
                // built.
                _InteractionsManager.Session.CheckSession();
            }
            else if(InteractionsManager.Session.ConnectionState != ConnectionState.Up)
            {
                // When turning off and the connection is not Up, nothing is sent and the method
                // returns without an error.
                TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                return;
            }

            Message request = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_HistWatchCallHistory);
            request.Payload.Writer.Write(on);
            _InteractionsManager.Session.SendMessageAndThrowIfError(request);
        }

        /// <summary>
        /// Reads one history record in this fixed order: a uint interaction id, an attribute
        /// dictionary, the begin time, the end time and uint flags. This order must match the
        /// incoming data, or every later field and record is read wrongly.
        /// </summary>
        HistoryItemCache ReadHistoryItemCache(NotifierReader reader)
        {
            using (TraceTopics.Interactions.scope())
            {
                HistoryItemCache itemCache = new HistoryItemCache();

                itemCache.InteractionId = new InteractionId(reader.ReadUInt32());

                Dictionary<AttributeKey, string> attributes = AttributeKey.ReadAttributes(reader);
                // Only the attribute keys listed below are copied. Any other key is ignored, and a
                // listed key that is missing leaves that field at HistoryItemCache's default
                // value.
                foreach (KeyValuePair<AttributeKey, string> attribute in attributes)
                {
                    if ((AttributeKey.CallDirection == attribute.Key))
                    {
                        itemCache.Direction = Interaction.ToInteractionDirection(attribute.Value);
                    }
                    else if ((AttributeKey.Log == attribute.Key))
                    {
                        itemCache.InteractionLog = attribute.Value;
                    }
                    else if ((AttributeKey.LocalAddress == attribute.Key))
                    {
                        itemCache.LocalAddress = attribute.Value;
                    }
                    else if ((AttributeKey.LocalId == attribute.Key))
                    {
                        itemCache.LocalId = attribute.Value;
                    }
                    else if ((AttributeKey.LocalName == attribute.Key))
                    {
                        itemCache.LocalName = attribute.Value;
                    }
                    else if ((AttributeKey.RemoteAddress == attribute.Key))
                    {
                        itemCache.RemoteAddress = attribute.Value;
                    }
                    else if ((AttributeKey.RemoteId == attribute.Key))
                    {
                        itemCache.RemoteId = attribute.Value;
                    }
                    else if ((AttributeKey.RemoteName == attribute.Key))
                    {
                        itemCache.RemoteName = attribute.Value;
                    }
                    else if ((AttributeKey.Note == attribute.Key))
                    {
                        itemCache.Notes = attribute.Value;
                    }
                }

                // Times are read using this cache's clock-skew setting, so the same server time
                // can come out differently in a cache built with true than in one built with
                // false.
                itemCache.BeginTime = StreamDateTime.Read(_InteractionsManager.Session, reader, _ApplyClockSkewAndAdditionalUtcOffset);
                itemCache.EndTime = StreamDateTime.Read(_InteractionsManager.Session, reader, _ApplyClockSkewAndAdditionalUtcOffset);

                // The raw uint is turned into item flags by HistoryItem.ToHistoryItemFlags.
                itemCache.ItemFlags = HistoryItem.ToHistoryItemFlags(reader.ReadUInt32());

                return itemCache;
            }
        }
    }
}
