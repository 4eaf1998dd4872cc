using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Holds every AssistanceItem object that watches one assistance request and applies server
    /// events to all of them. One server watch is kept for the whole list: it starts on the first
    /// watcher and stops on the last.
    /// </summary>
    internal class AssistanceItemCache
    {
        /// <summary>
        /// Instance id used for tracing.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        /// <summary>
        /// Supplies the session used for every request and the state and action conversion helpers.
        /// </summary>
        private readonly InteractionsManager _InteractionsManager;
        /// <summary>
        /// Every request and every event argument built here uses this id, so each event this cache
        /// handles applies only to this one request.
        /// </summary>
        private readonly string _AssistanceItemId;

        /// <summary>
        /// This is the list of all watched objects.
        /// </summary>
        private readonly List<AssistanceItem> _WatchedObjects;
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistanceItemCache"/> class.
        /// </summary>
        /// <param name="interactionsManager">Interactions manager that created this instance.</param>
        /// <param name="assistanceItemId">Id of the assistance item this cache tracks.</param>
        public AssistanceItemCache(InteractionsManager interactionsManager, string assistanceItemId)
        {
            _InteractionsManager = interactionsManager;
            _AssistanceItemId = assistanceItemId;

            // Make sure the watched objects list is empty when the object is created.
            _WatchedObjects = new List<AssistanceItem>();
        }
        #endregion

        #region Internally Called Methods

        /// <summary>
        /// Asks the server to complete this request. A server error is traced and then rethrown to
        /// the caller unchanged.
        /// </summary>
        internal void CompleteImpl()
        {
            TraceTopics.Interactions.status("Invoked. AssistanceItemId={}", _AssistanceItemId);

            try
            {
                // Send request to switch.
                _InteractionsManager.Session.SendMessageAndThrowIfError<CompleteAgentAssistanceRequestRequest, CompleteAgentAssistanceRequestResponse>(new CompleteAgentAssistanceRequestRequest { AssistanceRequestId = _AssistanceItemId });
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Sends the message text for this request to the server. The text is also written to the
        /// trace. Failures are traced and rethrown.
        /// </summary>
        internal void SendMessageImpl(string message)
        {
            TraceTopics.Interactions.status("Invoked. AssistanceItemId={}, message='{}'", _AssistanceItemId, message);

            try
            {
                // Send request to switch.
                _InteractionsManager.Session.SendMessageAndThrowIfError<SendAgentAssistanceMessageRequest, SendAgentAssistanceMessageResponse>(new SendAgentAssistanceMessageRequest { AssistanceRequestId = _AssistanceItemId, AssistanceMessage = message });
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Adds the object to the watch list under the lock. Only the first watcher makes the
        /// server call; later watchers copy state from an existing watcher. Adding the same object
        /// twice throws InvalidOperationException.
        /// </summary>
        internal void StartWatchingImpl(AssistanceItem objectToWatch)
        {
            TraceTopics.Interactions.status("Invoked.");

            try
            {
                // Keep the list synchronized.
                lock (_WatchedObjects)
                {
                    // If object is already being watched, throw an exception.
                    if( IsWatchingImpl( objectToWatch ) == true )
                    {
                        throw new InvalidOperationException( CommonResourceStrings.ObjectAlreadyWatched() );
                    }

                    // Add to watch list.
                    _WatchedObjects.Add( objectToWatch );

                    // Look for another assistance item with the same cache id and copy its properties into the new one we are watching.
                    AssistanceItem copy = _WatchedObjects.Find( x => x.AssistanceItemId == objectToWatch.AssistanceItemId );
                    // The object was added just before Find runs, and every watcher here has the
                    // same id, so Find always returns the first watcher in the list. For the very
                    // first watcher that is the object itself, so the copy only happens when
                    // another watcher was already in the list.
                    if( copy != null && _WatchedObjects.Count > 1 )
                    {
                        // Copy properties.
                        objectToWatch.Extension = copy.Extension;
                        objectToWatch.Workgroup = copy.Workgroup;
                        objectToWatch.State = copy.State;
                        objectToWatch.Station = copy.Station;
                        // A new InteractionId is built from the id value so that the two watchers
                        // do not share the same instance.
                        objectToWatch.InteractionId = new InteractionId( copy.InteractionId.Id );
                        objectToWatch.InitiationTime = copy.InitiationTime;

                        // Copy participants. Create a new instance of them so the events are not raised on the original object.
                        // As with the server's list below, one with the same user id (ignoring case)
                        // and action that the new watcher already has (an item of a list) is skipped.
                        foreach( AssistanceParticipant participant in copy.Participants.Where( copied => !objectToWatch.HasParticipant( copied ) ).ToList() )
                        {
                            // New participant instances are made so that a later change to one
                            // watcher's participant is not seen on another watcher.
                            objectToWatch.AddParticipant( new AssistanceParticipant( participant.UserId, participant.DisplayName, participant.Action ) );
                        }

                        // Copy messages.
                        foreach( AssistanceMessage message in copy.Messages.ToList() )
                        {
                            // Make sure the message doesn't already exist: as with the server's
                            // history below, one with the same TimeAdded and text (ignoring case).
                            if( !objectToWatch.HasMessage( message ) )
                            {
                                // Messages are shared by reference.
                                objectToWatch.AddMessage( message );
                            }
                        }
                    }

                    // If this is not the first object being watched, getting the info from the switch is not necessary.
                    // Just return, instead.
                    if (_WatchedObjects.Count != 1)
                    {
                        // A server watch is already active for this id, so a second start request
                        // is not sent.
                        return;
                    }

                    // The session is checked here, after the object was added. If this check or
                    // the request below throws, the object is removed from the watch list again.
                    StartWatchAgentAssistanceItemResponse response;
                    try
                    {
                        _InteractionsManager.Session.CheckSession();

                        // Send request to get the watched object through the session.
                        response = _InteractionsManager.Session.SendMessageAndThrowIfError<StartWatchAgentAssistanceItemRequest, StartWatchAgentAssistanceItemResponse>(new StartWatchAgentAssistanceItemRequest { AssistanceItemToWatch = new WatchAgentAssistanceItem { AssistanceRequestId = objectToWatch.AssistanceItemId } });
                    }
                    catch
                    {
                        _WatchedObjects.Remove( objectToWatch );
                        throw;
                    }

                    // Set the properties.
                    objectToWatch.Extension = response.AssistanceRequestItem.Extension;
                    objectToWatch.Workgroup = response.AssistanceRequestItem.Workgroup;
                    // The raw state number from the server is cast to the internal enum and then
                    // mapped to the public state.
                    objectToWatch.State = InteractionsManager.ToAssistanceItemState((InternalAssistanceRequestState)response.AssistanceRequestItem.State);
                    objectToWatch.Station = response.AssistanceRequestItem.Station;
                    objectToWatch.InteractionId = new InteractionId(response.AssistanceRequestItem.InteractionId);
                    objectToWatch.InitiationTime = Conversions.ConvertToDateTime(response.AssistanceRequestItem.InitiationTime);
                    IEnumerable<AssistanceParticipant> participants = response.AssistanceRequestItem.Participants.Select(particpant => new AssistanceParticipant( particpant.UserName, particpant.DisplayName, InteractionsManager.ToAssistanceParticipantAction((InternalAssistanceRequestParticipantStatus)particpant.Action)));
                    // A server participant is skipped if a participant with the same user id
                    // (compared ignoring case) and the same action is already present. The same
                    // user with a different action is added as a new entry.
                    foreach (AssistanceParticipant assistanceParticipant in participants.Where( assistanceParticipant => !objectToWatch.HasParticipant( assistanceParticipant ) ) )
                    {
                        objectToWatch.AddParticipant(assistanceParticipant);
                    }

                    // Each history entry is linked to the participant whose user id matches
                    // ignoring case. When no participant matches, the message is built with a null
                    // participant.
                    IEnumerable<AssistanceMessage> history = response.AssistanceRequestItem.History.Select(snippet => new { snippet = snippet, assistanceParticipant = objectToWatch.Participants.FirstOrDefault(participant => String.Compare(participant.UserId, snippet.UserName, StringComparison.OrdinalIgnoreCase) == 0 ) }).Select(a => new AssistanceMessage(a.snippet.Text, Conversions.ConvertToDateTime(a.snippet.Timestamp), a.assistanceParticipant));
                    // A history message is skipped when an existing message has the same TimeAdded
                    // and the same text, compared ignoring case.
                    foreach (AssistanceMessage message in history.Where(message => !objectToWatch.HasMessage(message)))
                    {
                        objectToWatch.AddMessage(message);
                    }

                }
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Removes the object under the lock. The server watch is stopped only when the last
        /// watcher leaves. Removing an object that is not being watched throws
        /// InvalidOperationException.
        /// </summary>
        internal void StopWatchingImpl(AssistanceItem watchedObject)
        {
            TraceTopics.Interactions.status("Invoked.");

            try
            {
                // Keep the list synchronized.
                lock (_WatchedObjects)
                {
                    // If the object is not being watched, throw an exception.
                    if (IsWatchingImpl(watchedObject) == false)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // Remove the object from the list.
                    _WatchedObjects.Remove(watchedObject);

                    // If other objects are still being watched, don't send the request to stop watching.
                    if (_WatchedObjects.Count != 0)
                    {
                        // Other watchers still depend on the server watch, so it is kept open.
                        return;
                    }

                    // If the session is not up and we are not watching anything return.
                    if (_InteractionsManager.Session.ConnectionState != Connection.ConnectionState.Up)
                    {
                        TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                        // When the connection is down, the object has already been removed locally
                        // and no stop request is sent.
                        return;
                    }

                    // Otherwise, send the request to stop watching.
                    _InteractionsManager.Session.SendMessageAndThrowIfError<StopWatchAgentAssistanceItemRequest, StopWatchAgentAssistanceItemResponse>(new StopWatchAgentAssistanceItemRequest { AssistanceItemToWatch = new WatchAgentAssistanceItem { AssistanceRequestId = watchedObject.AssistanceItemId } });
                }
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Matches on list membership, using Contains and the AssistanceItem's equality, not on the
        /// id alone. The lock is re-entrant, so the calls made from inside the Start and Stop locks
        /// do not deadlock.
        /// </summary>
        internal bool IsWatchingImpl(AssistanceItem watchedObject)
        {
            bool watching;

            // Keep the list synchronized.
            lock (_WatchedObjects)
            {
                // If the list contains the object, it is being watched.
                watching = _WatchedObjects.Contains(watchedObject);
            }

            // Return results.
            return watching;
        }
        #endregion
        
        #region Message Handlers

        /// <summary>
        /// The payload is read in a fixed order: timestamp, user id, then text. The read order must
        /// match the order the server writes them.
        /// </summary>
        internal void HandleAssistanceItemMessageAdded(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            DateTime timeStamp = Conversions.ConvertToDateTime(message.Payload.Reader.ReadString());
            string userId = message.Payload.Reader.ReadString();
            string text = message.Payload.Reader.ReadString();

            // Alert each interested watcher.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                ReadOnlyCollection<AssistanceParticipant> participants = assistanceItem.Participants;
                // A message is added and its event raised only on watchers that already know the
                // sender. Watchers without a matching participant get neither the message nor the
                // event.
                AssistanceParticipant assistanceParticipant = participants.FirstOrDefault(p => String.Compare(p.UserId, userId, StringComparison.OrdinalIgnoreCase) == 0);
                if (assistanceParticipant != null)
                {
                    // Create assistance message.
                    AssistanceMessage assistanceMessage = new AssistanceMessage(text, timeStamp, assistanceParticipant);

                    // Add the assistance message to the assistance item.
                    assistanceItem.AddMessage(assistanceMessage);

                    // Create event args for assistance item message added event.
                    AssistanceItemMessageAddedEventArgs messageAddedEventArgs = new AssistanceItemMessageAddedEventArgs(_AssistanceItemId, assistanceMessage);

                    // Raise the event.
                    assistanceItem.OnAssistanceItemMessageAdded(messageAddedEventArgs);
                }
            }
        }

        /// <summary>
        /// The payload order is initiation time, workgroup, station, extension, then interaction id
        /// as a uint.
        /// </summary>
        internal void HandleAssistanceItemChanged(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            DateTime initiationTime = Conversions.ConvertToDateTime(message.Payload.Reader.ReadString());
            string workgroup = message.Payload.Reader.ReadString();
            string station = message.Payload.Reader.ReadString();
            string extension = message.Payload.Reader.ReadString();
            uint interactionId = message.Payload.Reader.ReadUInt32();

            // Create AssistanceItem to compare.
            AssistanceItem compareItem = new AssistanceItem(_InteractionsManager, _AssistanceItemId, new InteractionId(interactionId))
                {
                    Extension = extension,
                    InitiationTime = initiationTime,
                    Station = station,
                    Workgroup = workgroup,
                };

            // For each watcher interested in this assistance item, configure and raise the event.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                // Change the assistance item.
                assistanceItem.Extension = compareItem.Extension;
                assistanceItem.InitiationTime = compareItem.InitiationTime;
                // All watchers receive the same InteractionId instance from the snapshot.
                assistanceItem.InteractionId = compareItem.InteractionId;
                // The payload carries no state: the watcher keeps its own, and the event's item takes it.
                compareItem.State = assistanceItem.State;
                assistanceItem.Station = compareItem.Station;
                assistanceItem.Workgroup = compareItem.Workgroup;

                // Configure the event.
                AssistanceItemChangedEventArgs eventArgs = new AssistanceItemChangedEventArgs(compareItem);

                // Raise the event.
                assistanceItem.OnAssistanceItemChanged(eventArgs);
            }
        }

        /// <summary>
        /// The payload holds only the state, as a uint.
        /// </summary>
        internal void HandleAssistanceItemStateChanged(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            uint internalState = message.Payload.Reader.ReadUInt32();

            // Convert to correct type.
            InternalAssistanceRequestState convertedInternalState = (InternalAssistanceRequestState)internalState;
            AssistanceItemState assistanceState = InteractionsManager.ToAssistanceItemState(convertedInternalState);

            // For each watcher interested in this assistance item, configure and raise the event.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                // Change the assistance item.
                assistanceItem.State = assistanceState;

                // Configure the event.
                AssistanceItemStateChangedEventArgs eventArgs = new AssistanceItemStateChangedEventArgs(_AssistanceItemId, assistanceState);

                // Raise the event.
                assistanceItem.OnAssistanceItemStateChanged(eventArgs);
            }
        }

        /// <summary>
        /// The payload order is user id, display name, then status.
        /// </summary>
        internal void HandleAssistanceParticipantAdded(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            string participantId = message.Payload.Reader.ReadString();
            string displayName = message.Payload.Reader.ReadString();
            uint internalStatus = message.Payload.Reader.ReadUInt32();

            // Convert to correct type.
            InternalAssistanceRequestParticipantStatus internalParticipantStatus = (InternalAssistanceRequestParticipantStatus)internalStatus;
            AssistanceParticipantAction status = InteractionsManager.ToAssistanceParticipantAction(internalParticipantStatus);

            // For each watcher interested in this assistance item, configure and raise the event.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                // Change the assistance item.
                AssistanceParticipant participant = new AssistanceParticipant(participantId, displayName, status);
                assistanceItem.AddParticipant(participant);

                // Configure the event.
                AssistanceItemParticipantEventArgs eventArgs = new AssistanceItemParticipantEventArgs(_AssistanceItemId, participant);

                // Raise the event.
                assistanceItem.OnAssistanceParticipantAdded(eventArgs);
            }
        }

        /// <summary>
        /// The payload order is user id, display name, then status.
        /// </summary>
        internal void HandleAssistanceParticipantChanged(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            string userId = message.Payload.Reader.ReadString();
            string displayName = message.Payload.Reader.ReadString();
            uint internalStatus = message.Payload.Reader.ReadUInt32();

            // Convert to correct type.
            InternalAssistanceRequestParticipantStatus internalParticipantStatus = (InternalAssistanceRequestParticipantStatus)internalStatus;
            AssistanceParticipantAction participantAction = InteractionsManager.ToAssistanceParticipantAction(internalParticipantStatus);

            // For each watcher interested in this assistance item, configure and raise the event.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                ReadOnlyCollection<AssistanceParticipant> participants = assistanceItem.Participants;
                AssistanceParticipant foundParticipant = participants.FirstOrDefault(p => String.Compare(p.UserId, userId, StringComparison.OrdinalIgnoreCase) == 0);
                if (foundParticipant != null)
                {
                    foundParticipant.Action = participantAction;
                    foundParticipant.DisplayName = displayName;

                    // Configure the event.
                    AssistanceItemParticipantEventArgs eventArgs = new AssistanceItemParticipantEventArgs(_AssistanceItemId, foundParticipant);

                    // Raise the event.
                    assistanceItem.OnAssistanceParticipantChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Only the first participant whose user id matches, ignoring case, is removed from each
        /// watcher.
        /// </summary>
        internal void HandleAssistanceParticipantRemoved(Message message)
        {
            TraceTopics.Interactions.status("Invoked, InstanceId={}", _InstanceId);

            // Extract parameters.
            string userId = message.Payload.Reader.ReadString();

            // For each watcher interested in this assistance item, configure and raise the event.
            IEnumerable<AssistanceItem> interestedWatchers = GetInterestedWatchers(_AssistanceItemId);
            foreach (AssistanceItem assistanceItem in interestedWatchers)
            {
                ReadOnlyCollection<AssistanceParticipant> participants = assistanceItem.Participants;
                AssistanceParticipant foundParticipant = participants.FirstOrDefault(p => String.Compare(p.UserId, userId, StringComparison.OrdinalIgnoreCase) == 0);

                if (foundParticipant != null)
                {
                    assistanceItem.RemoveParticipant(foundParticipant);

                    // Configure the event.
                    AssistanceItemParticipantRemovedEventArgs eventArgs = new AssistanceItemParticipantRemovedEventArgs(_AssistanceItemId, foundParticipant);

                    // Raise the event.
                    assistanceItem.OnAssistanceParticipantRemoved(eventArgs);
                }
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Returns a snapshot copy taken under the lock. Events can then be raised outside the
        /// lock, and StartWatching or StopWatching called from a handler does not change the list
        /// being iterated.
        /// </summary>
        private IEnumerable<AssistanceItem> GetInterestedWatchers(string assistanceItemId)
        {
            // Get watchers for the assistance item.
            List<AssistanceItem> watchers = new List<AssistanceItem>();
            lock (_WatchedObjects)
            {
                watchers.AddRange(_WatchedObjects.Where(assistanceItem => assistanceItem.AssistanceItemId == assistanceItemId));
            }

            return watchers;
        }
        #endregion
    }
}
