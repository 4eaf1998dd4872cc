/*
 * Keeps a client-side cache of agent assistance items and passes server notifications on to every
 * registered AssistanceList watcher. The first StartWatchingImpl call sends the subscribe request
 * and fills the cache from its response, while later calls only register their watcher. The
 * StopWatchingImpl call that removes the last watcher clears the cache and, if the session is up,
 * sends the unsubscribe request. The Handle methods read added, removed and state-changed
 * notifications, update the cached items, then raise the matching event on each watcher.
 * AcceptImpl and IgnoreImpl only send a request for one item id and do not touch the cache. Each
 * list locks on itself, and where both locks are held the watcher lock is taken first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

namespace PELMEDEX.IceLib.Interactions
{
    internal class AssistanceListCache
    {
        #region Private members

        readonly InteractionsManager _InteractionsManager;
        /// <summary>
        /// Only used in the trace output of the Handle methods.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Registered watchers, and also the lock for watcher membership; its count decides when to
        /// subscribe (zero to one) and when to unsubscribe (one to zero).
        /// </summary>
        private readonly List<AssistanceList> _WatchedObjects;
        /// <summary>
        /// The list object itself is the lock used by every reader and writer of the cache, so it
        /// has to stay the same instance for the life of the cache.
        /// </summary>
        private List<AssistanceItem> _AssistanceItems;

        #endregion

        /// <summary>
        /// Gets a snapshot of the assistance items.
        /// </summary>
        public ReadOnlyCollection<AssistanceItem> AssistanceItems
        {
            // The wrapper is over a copy taken under the lock, so later adds and removes do not
            // show through the returned collection.
            get
            {
                lock (_AssistanceItems)
                {
                    return new List<AssistanceItem>(_AssistanceItems).AsReadOnly();
                }
            }
        }

        public AssistanceListCache(InteractionsManager interactionsManager)
        {
            _InteractionsManager = interactionsManager;
            _WatchedObjects = new List<AssistanceList>();
            _AssistanceItems = new List<AssistanceItem>();
        }

        /// <summary>
        /// Sends an accept request for one item id with the given text; any failure from the send
        /// is traced and rethrown with its stack intact.
        /// </summary>
        internal void AcceptImpl(string assistanceItemId, string message)
        {
            TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'", assistanceItemId, message);
            try
            {
                _InteractionsManager.Session.SendMessageAndThrowIfError<AcceptAgentAssistanceRequestRequest, AcceptAgentAssistanceRequestResponse>(
                    new AcceptAgentAssistanceRequestRequest
                    {
                        AssistanceRequestId = assistanceItemId,
                        AcceptMessage = message
                    });
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Same shape as AcceptImpl, but sends the ignore request with the text in its
        /// IgnoreMessage field.
        /// </summary>
        internal void IgnoreImpl(string assistanceItemId, string message)
        {
            TraceTopics.Interactions.status("Invoked. assistanceItemId={}, message='{}'", assistanceItemId, message);
            try
            {
                _InteractionsManager.Session.SendMessageAndThrowIfError<IgnoreAgentAssistanceRequestRequest, IgnoreAgentAssistanceRequestResponse>(
                    new IgnoreAgentAssistanceRequestRequest
                    {
                        AssistanceRequestId = assistanceItemId,
                        IgnoreMessage = message
                    });
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        internal void StartWatchingImpl(AssistanceList objectToWatch)
        {
            TraceTopics.Interactions.status("Invoked.");
            try
            {
                // The check, add and subscribe steps all run under the watcher lock, so two first
                // callers cannot both subscribe; IsWatchingImpl takes the same lock again, which
                // works because Monitor locks are reentrant on the same thread.
                lock (_WatchedObjects)
                {
                    if (IsWatchingImpl(objectToWatch))
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    // If the session check throws, the watcher has not been added yet, so the list
                    // is unchanged.
                    _InteractionsManager.Session.CheckSession();
                    _WatchedObjects.Add(objectToWatch);
                    // Only the move from zero to one watcher subscribes; a second AssistanceList
                    // just joins the list and shares the cache filled for the first.
                    if (_WatchedObjects.Count != 1)
                        return;
                    //subscribe
                    StartWatchAgentAssistanceListResponse response;
                    try
                    {
                        response = _InteractionsManager.Session.SendMessageAndThrowIfError<StartWatchAgentAssistanceListRequest, StartWatchAgentAssistanceListResponse>(
                            new StartWatchAgentAssistanceListRequest());
                    }
                    catch
                    {
                        // Undoes the add so the count drops back to zero and the next
                        // StartWatchingImpl call tries the subscribe again.
                        _WatchedObjects.Remove(objectToWatch);
                        throw;
                    }

                    //Process the results
                    if (null != response.AssistanceRequests)
                    {
                        foreach (AssistanceRequestItem assistanceRequestItem in response.AssistanceRequests)
                        {
                            // Participants are added in response order, skipping any whose UserId
                            // matches one already on the item ignoring case, so "agentA" then
                            // "AGENTA" yields one participant; each history snippet is linked to
                            // the participant whose UserId matches its UserName ignoring case, or
                            // to null if none does, and messages HasMessage already reports are
                            // skipped.
                            var item = new AssistanceItem(_InteractionsManager, assistanceRequestItem.AssistanceRequestId, new InteractionId(assistanceRequestItem.InteractionId))
                            {
                                Extension = assistanceRequestItem.Extension,
                                Workgroup = assistanceRequestItem.Workgroup,
                                State = InteractionsManager.ToAssistanceItemState((InternalAssistanceRequestState)assistanceRequestItem.State),
                                Station = assistanceRequestItem.Station,
                                InitiationTime = Conversions.ConvertToDateTime(assistanceRequestItem.InitiationTime)
                            };

                            //process participants
                            foreach (AssistanceParticipant assistanceParticipant in
                                assistanceRequestItem.Participants.Select(particpant => new AssistanceParticipant(particpant.UserName, particpant.DisplayName, InteractionsManager.ToAssistanceParticipantAction((InternalAssistanceRequestParticipantStatus)particpant.Action)))
                                .Where(assistanceParticipant => item.Participants.FirstOrDefault(p => string.Compare(p.UserId, assistanceParticipant.UserId, StringComparison.InvariantCultureIgnoreCase) == 0) == null))
                                item.AddParticipant(assistanceParticipant);

                            //process history
                            foreach (AssistanceMessage message in assistanceRequestItem.History.Select(snippet => new { snippet, assistanceParticipant = item.Participants.FirstOrDefault(participant => string.Compare(participant.UserId, snippet.UserName, StringComparison.OrdinalIgnoreCase) == 0) })
                                .Select(a => new AssistanceMessage(a.snippet.Text, Conversions.ConvertToDateTime(a.snippet.Timestamp), a.assistanceParticipant))
                                    .Where(message => !item.HasMessage(message)))
                                item.AddMessage(message);

                            // Added under the _AssistanceItems lock, as the event handlers use.
                            lock (_AssistanceItems)
                            {
                                _AssistanceItems.Add(item);
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        internal void StopWatchingImpl(AssistanceList watchedObject)
        {
            TraceTopics.Interactions.status("Invoked.");
            try
            {
                lock (_WatchedObjects)
                {
                    // Removing a watcher that is not registered throws, the counterpart of the
                    // duplicate check in StartWatchingImpl.
                    if (!IsWatchingImpl(watchedObject))
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    _WatchedObjects.Remove(watchedObject);
                    // While other watchers remain, the cache and the server subscription stay as
                    // they are.
                    if (_WatchedObjects.Count != 0)
                        return;
                    lock (_AssistanceItems)
                    {
                        // The cache is cleared before the connection check, so the next first
                        // watcher fills it again from a fresh subscribe response even if no stop
                        // request was sent.
                        _AssistanceItems.Clear();
                    }
                    // With the connection down, the stop request is skipped and the method returns
                    // without error.
                    if (_InteractionsManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        return;
                    }
                    // If this send throws, the watcher is already removed and the cache already
                    // cleared; the exception is still traced and rethrown.
                    _InteractionsManager.Session.SendMessageAndThrowIfError<StopWatchAgentAssistanceListRequest, StopWatchAgentAssistanceListResponse>(
                        new StopWatchAgentAssistanceListRequest());
                }
            }

            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Takes the watcher lock itself, so callers can use it whether or not they already hold
        /// that lock.
        /// </summary>
        internal bool IsWatchingImpl(AssistanceList watchedObject)
        {
            bool isWatching;
            lock (_WatchedObjects)
                isWatching = _WatchedObjects.Contains(watchedObject);
            return isWatching;
        }

        /// <summary>
        /// The payload fields must be read in this exact order: item id, initiation time,
        /// workgroup, station, extension, state, interaction id, then the user id, display name,
        /// message time and text.
        /// </summary>
        internal void HandleAssistanceItemAdded(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);
            // The leading string is read and dropped, which moves the reader on to the item id.
            message.Payload.Reader.ReadString();
            var assistanceItemId = message.Payload.Reader.ReadString();
            var initiationTime = Conversions.ConvertToDateTime(message.Payload.Reader.ReadString());
            var workgroup = message.Payload.Reader.ReadString();
            var station = message.Payload.Reader.ReadString();
            var extension = message.Payload.Reader.ReadString();
            var state = message.Payload.Reader.ReadUInt32();
            var interactionId = message.Payload.Reader.ReadUInt32();
            var userId = message.Payload.Reader.ReadString();
            var displayName = message.Payload.Reader.ReadString();
            var messageTime = Conversions.ConvertToDateTime(message.Payload.Reader.ReadString());
            var text = message.Payload.Reader.ReadString();
            var assistanceItem = new AssistanceItem(_InteractionsManager, assistanceItemId, new InteractionId(interactionId))
                                     {
                                         Extension = extension,
                                         InitiationTime = initiationTime,
                                         Station = station,
                                         State = InteractionsManager.ToAssistanceItemState((InternalAssistanceRequestState)state),
                                         Workgroup = workgroup,
                                     };
            // The new item starts with one participant, marked Initiated, and one message from
            // that participant.
            var assistanceParticipant = new AssistanceParticipant(userId, displayName, AssistanceParticipantAction.Initiated);
            var assistanceMessage = new AssistanceMessage(text, messageTime, assistanceParticipant);
            assistanceItem.AddParticipant(assistanceParticipant);
            assistanceItem.AddMessage(assistanceMessage);
            // The item lock is released before the watcher lock is taken, so this handler never
            // holds both at once.
            lock (_AssistanceItems)
            {
                _AssistanceItems.Add(assistanceItem);
            }
            lock (_WatchedObjects)
            {
                // Listeners run while the watcher lock is held, so StartWatchingImpl and
                // StopWatchingImpl on other threads wait until every listener returns; each
                // watcher gets its own event args instance.
                foreach (AssistanceList assistanceList in _WatchedObjects)
                {
                    var assistanceListItemAddedEventArgs = new AssistanceListItemAddedEventArgs(assistanceItem);
                    assistanceList.OnAssistanceItemAdded(assistanceListItemAddedEventArgs);
                }
            }
        }

        internal void HandleAssistanceItemRemoved(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);
            message.Payload.Reader.ReadString();
            var assistanceItemId = message.Payload.Reader.ReadString();
            lock (_AssistanceItems)
            {
                // The lookup ignores case ordinally; when no item matches, FirstOrDefault returns
                // null and List.Remove(null) just returns false.
                var assistanceItem = _AssistanceItems.FirstOrDefault(item => string.Compare(item.AssistanceItemId, assistanceItemId, StringComparison.OrdinalIgnoreCase) == 0);
                _AssistanceItems.Remove(assistanceItem);
            }
            lock (_WatchedObjects)
            {
                // Watchers are told of the removal even when no cached item matched the id.
                foreach (AssistanceList assistanceList in _WatchedObjects)
                {
                    var assistanceListEventArgs = new AssistanceListEventArgs(assistanceItemId);
                    assistanceList.OnAssistanceItemRemoved(assistanceListEventArgs);
                }
            }
        }

        internal void HandleAssistanceItemStateChanged(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);
            message.Payload.Reader.ReadString();
            var assistanceItemId = message.Payload.Reader.ReadString();
            var state = message.Payload.Reader.ReadUInt32();
            // The raw number is cast to the internal enum and mapped once, so the cached item and
            // every event carry the same public state.
            var assistanceRequestState = (InternalAssistanceRequestState) state;
            AssistanceItemState assistanceItemState = InteractionsManager.ToAssistanceItemState(assistanceRequestState);
            lock (_AssistanceItems)
            {
                var assistanceItem = _AssistanceItems.FirstOrDefault(item => string.Compare(item.AssistanceItemId, assistanceItemId, StringComparison.OrdinalIgnoreCase) == 0);
                // An unknown id leaves the cache unchanged, but watchers are still told of the
                // state change.
                if (assistanceItem != null)
                    assistanceItem.State = assistanceItemState;
            }
            lock (_WatchedObjects)
            {
                foreach (AssistanceList assistanceList in _WatchedObjects)
                {
                    var assistanceItemStateChangedEventArgs = new AssistanceItemStateChangedEventArgs(assistanceItemId, assistanceItemState);
                    assistanceList.OnAssistanceItemStateChanged(assistanceItemStateChangedEventArgs);
                }
            }
        }
    }
}
