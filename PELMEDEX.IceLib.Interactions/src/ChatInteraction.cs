/*
 * Exposes one chat interaction to callers: reading its members and history, watching it, adding
 * members or users, sending typing state, text, links and files, and raising chat events. Reads go
 * to a per-interaction chat cache that the interactions manager supplies. Every command has a
 * blocking form and an Async form, and both forms end in the same private Impl method, which
 * checks the session, writes a message payload and sends it through the session. The Async forms
 * check their arguments at once, pack them into an AsyncChatInteractionState and give that state
 * to the task tracker with two methods: one runs the Impl and the other reports to the caller's
 * callback. Each public entry point opens trace contexts for the session and the interaction's
 * wire id, logs, and rethrows any exception after tracing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;


namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// The ChatInteraction class respresents an interaction that contains Chat members and histories.
    /// </summary>
    public class ChatInteraction : Interaction
    {
        /// <summary>
        /// Cache of chat members, history and watch state for this interaction, looked up from the
        /// manager by interaction id in both constructors. GetMembers, GetHistory, ChatIsWatching,
        /// the watch methods and SendFileImpl all read from it or call into it.
        /// </summary>
        private readonly ChatInteractionCache _ChatInteractionCache;

        // Events
        private EventHandler<ChatMemberEventArgs> _ChatMemberAdded;

        /// <summary>
        /// This and the other event backing delegates are changed only inside the synchronized
        /// accessors below. They are read only by the internal On... methods near the end of the
        /// class, which hand them to EventHelper.SafeRaise.
        /// </summary>
        private EventHandler<ChatMemberEventArgs> _ChatMemberChanged;

        private EventHandler<ChatMemberEventArgs> _TypingChanged;

        private EventHandler<ChatMemberEventArgs> _ChatMemberRemoved;

        private EventHandler<ChatUpdateEventArgs> _TextAdded;

        private EventHandler<ChatUpdateEventArgs> _UrlAdded;

        /// <summary>
        /// Creates task ids and runs every Async variant of this class. It is built against the
        /// manager's session so that background work shares that session.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncChatInteractionState> _AsyncTaskTracker;

        /// <summary>
        /// Public constructor. It fetches the chat cache for this interaction id and creates a task
        /// tracker for the session.
        /// </summary>
        public ChatInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, interactionId)
        {
            _ChatInteractionCache = interactionsManager.GetChatInteractionCache(interactionId);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncChatInteractionState>(InteractionsManager.Session);
        }

        /// <summary>
        /// Same setup as the public constructor, but it hands an existing InteractionCache to the
        /// base class. The chat-specific cache is still looked up from the manager.
        /// </summary>
        internal ChatInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
            : base(interactionsManager, interactionId, cache)
        {
            _ChatInteractionCache = interactionsManager.GetChatInteractionCache(interactionId);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncChatInteractionState>(InteractionsManager.Session);
        }

        /// <summary>
        /// MethodImplOptions.Synchronized on instance accessors locks this object. Concurrent
        /// subscribes and unsubscribes therefore cannot lose a handler while the += or -= on the
        /// shared delegate field is in progress. The same pattern is repeated for all six events.
        /// </summary>
        public event EventHandler<ChatMemberEventArgs> ChatMemberAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _ChatMemberAdded += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _ChatMemberAdded -= value; }
        }

        public event EventHandler<ChatMemberEventArgs> ChatMemberChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _ChatMemberChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _ChatMemberChanged -= value; }
        }

        public event EventHandler<ChatMemberEventArgs> TypingChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _TypingChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _TypingChanged -= value; }
        }

        public event EventHandler<ChatMemberEventArgs> ChatMemberRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _ChatMemberRemoved += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _ChatMemberRemoved -= value; }
        }

        public event EventHandler<ChatUpdateEventArgs> TextAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _TextAdded += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _TextAdded -= value; }
        }

        public event EventHandler<ChatUpdateEventArgs> UrlAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _UrlAdded += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _UrlAdded -= value; }
        }

        /// <summary>
        /// Gets the member list for this chat.
        /// </summary>
        /// <returns>The list of chat members.</returns>
        public ReadOnlyCollection<ChatMember> GetMembers()
        {
            // The using blocks tag every trace written inside with the session id and this
            // interaction's wire id, and both tags are removed when the method returns or throws.
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                // Any failure is logged on the Interactions topic and then rethrown with a bare
                // throw, which keeps the original stack trace for the caller.
                try
                {
                    // Array.AsReadOnly wraps the array that the cache returns without copying it,
                    // so callers cannot replace elements through the returned collection.
                    return Array.AsReadOnly(_ChatInteractionCache.GetMembers());
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the history for this chat.
        /// </summary>
        /// <returns>The list of Chat history text.</returns>
        public ReadOnlyCollection<ChatText> GetHistory()
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                try
                {
                    // History comes straight from the chat cache, wrapped read-only the same way
                    // as the member list.
                    return Array.AsReadOnly(_ChatInteractionCache.GetHistory());
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Indicates if the Chat was watched. Can be used in conjunction with ChatStartWatching and ChatStopWatching.
        /// </summary>
        /// <returns>True if watching, false otherwise.</returns>
        public bool ChatIsWatching()
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                try
                {
                    // Asks the cache whether this object is registered as a watcher, passing null
                    // as the second argument.
                    return _ChatInteractionCache.IsWatching(this, null);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared body of the blocking and background start-watch paths. It registers this object
        /// as a watcher on the chat cache.
        /// </summary>
        private void ChatStartWatchingImpl()
        {
            int watchCount = _ChatInteractionCache.ManagedWatchCount;
            AttributeKey[] queryKeys = new AttributeKey[0];
            // An empty AttributeKey array is passed, so the watch request names no attribute keys.
            _ChatInteractionCache.StartWatching(this, queryKeys);
        }

        /// <summary>
        /// Start watching the Chat.
        /// </summary>
        public void ChatStartWatching()
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                // The scope groups the status and exception traces of this call on the
                // Interactions topic.
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        ChatStartWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        // The trace includes the instance id so that failures can be matched to
                        // this particular object.
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Start watching the Chat.
        /// </summary>
        public void ChatStartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace contexts open so that the IceLibTaskId
            // context can carry it. The callback-side trace contexts reuse the same id through the
            // state object.
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(asyncTaskId, completedCallback, userState);
                    // Start-watching takes no arguments, so the state holds only the task id, the
                    // callback and the user state. The tracker receives the method that does the
                    // work and the method that reports completion.
                    _AsyncTaskTracker.PerformTask(asyncState, ChatStartWatchingAsyncPerformTask,
                                                  ChatStartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work half of ChatStartWatchingAsync. It re-establishes the session, task and interaction
        /// trace contexts from the state and then runs the same Impl as the blocking call. A thrown
        /// exception is traced here and then rethrown.
        /// </summary>
        private void ChatStartWatchingAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        ChatStartWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Completion half. It turns the Exception, Cancelled and UserState values held by the
        /// state into AsyncCompletedEventArgs and raises the caller's callback with this object as
        /// sender.
        /// </summary>
        private void ChatStartWatchingAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Shared body of both stop-watching paths. It removes this object as a watcher from the
        /// chat cache.
        /// </summary>
        private void ChatStopWatchingImpl()
        {
            _ChatInteractionCache.StopWatching(this);
        }

        /// <summary>
        /// Stop watching the Chat.
        /// </summary>
        public void ChatStopWatching()
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        ChatStopWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stop watching the Chat.
        /// </summary>
        public void ChatStopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same shape as ChatStartWatchingAsync: it creates the task id, builds a state with no
            // arguments and hands the stop-watching work and completion methods to the tracker.
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(asyncTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChatStopWatchingAsyncPerformTask,
                                                  ChatStopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs ChatStopWatchingImpl under the task's trace contexts. It traces any exception and
        /// rethrows it.
        /// </summary>
        private void ChatStopWatchingAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        ChatStopWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the finished state and raises the stop-watching
        /// caller's callback.
        /// </summary>
        private void ChatStopWatchingAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #region AddMembers

        /// <summary>
        /// Builds and sends the request that adds other interactions to this chat. The array has
        /// already been checked by the public method as non-empty with no null entries.
        /// </summary>
        private void AddMembersImpl(InteractionId[] interactionsToAdd)
        {
            // The session check comes before any message is built.
            InteractionsManager.Session.CheckSession();
            // Filter
            List<uint> wireIdsToAdd = new List<uint>();
            // Entries that are the system member id or this chat's own interaction id are dropped,
            // and everything else keeps its order. For example, [A, SystemMemberId, thisChat, B]
            // becomes the wire ids of A and B, with a count of 2.
            foreach (InteractionId interactionId in interactionsToAdd)
            {
                if (interactionId != ChatMember.SystemMemberId &&
                    interactionId != _ChatInteractionCache.InteractionId)
                {
                    wireIdsToAdd.Add(interactionId.WireId);
                }
            }
            {
                // A filtered list can be empty, for instance when only the chat's own id was
                // passed. The message is still sent in that case, with a count of 0.
                Message message = InteractionsManager.Session.CreateMessage(ChatMessageType.AddMemberToChat);
                // Payload order: this chat's wire id, the count of member wire ids, each wire id,
                // the participant role as an int, and a boolean flag. The count has to match the
                // number of ids written after it.
                message.Payload.Writer.Write(InteractionId.WireId);
                message.Payload.Writer.Write(wireIdsToAdd.Count);
                foreach (uint wireId in wireIdsToAdd)
                {
                    message.Payload.Writer.Write(wireId);
                }
                // Every added member gets ChatParticipantRole.Normal, and the trailing flag is
                // always false here.
                message.Payload.Writer.Write((int)ChatParticipantRole.Normal).Write(false);
                // The send throws if the session reports an error, and the public callers trace
                // that exception and rethrow it.
                InteractionsManager.Session.SendMessageAndThrowIfError(message);
            }
        }

        /// <summary>
        /// Adds the interaction(s) provided to the chat group.
        /// These additional members are only permanent for the life of the session.
        /// </summary>
        /// <param name="interactionsToAdd">The list of interaction ids to add.</param>
        public void AddMembers(InteractionId[] interactionsToAdd)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    // The ids are joined with "|" for the status trace before validation runs, so
                    // a call that then fails validation still leaves a trace of what was passed.
                    var trace = StreamHelpers.TraceArray("interactionIds=", interactionsToAdd, "|");
                    TraceTopics.Interactions.status("Invoked. {}", trace);
                    try
                    {
                        // Rejects an empty array or any null element before anything reaches the
                        // session.
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionsToAdd, "interactionsToAdd");
                        AddMembersImpl(interactionsToAdd);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the interaction(s) provided to the chat group.
        /// These additional members are only permanent for the life of the session.
        /// </summary>
        /// <param name="interactionsToAdd">The list of interaction ids to add.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void AddMembersAsync(InteractionId[] interactionsToAdd, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var trace = StreamHelpers.TraceArray("interactionIds=", interactionsToAdd, "|");
                TraceTopics.Interactions.status("Invoked. {}", trace);
                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(interactionsToAdd, "interactionsToAdd");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(interactionsToAdd, asyncTaskId, completedCallback, userState);
                    // The validated array is stored in the state, and AddMembersAsyncPerformTask
                    // reads it back from _InteractionIdsValue.
                    _AsyncTaskTracker.PerformTask(asyncState, AddMembersAsyncPerformTask,
                                                  AddMembersAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void AddMembersAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // It reads the array saved by AddMembersAsync. Only the constructor that
                        // takes an InteractionId array sets this field.
                        AddMembersImpl(asyncState._InteractionIdsValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the outcome of the add-members task to the caller's callback, using the
        /// exception and cancellation details held by the state.
        /// </summary>
        private void AddMembersAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion AddMembers

        #region AddUser

        /// <summary>
        /// Sends one AddUserToChat message that lists every user id in the order given. Unlike
        /// AddMembersImpl, it filters nothing.
        /// </summary>
        private void AddUsersImpl(string[] userIdsToAdd)
        {
            InteractionsManager.Session.CheckSession();
            Message message = InteractionsManager.Session.CreateMessage(ChatMessageType.AddUserToChat);
            // The array length is written as the count, followed by each user id as a string.
            message.Payload.Writer.Write(InteractionId.WireId).Write(userIdsToAdd.Length);
            foreach (string userId in userIdsToAdd)
            {
                message.Payload.Writer.Write(userId);
            }
            // As in AddMembersImpl, the role is ChatParticipantRole.Normal and the trailing flag
            // is false.
            message.Payload.Writer.Write((int)ChatParticipantRole.Normal).Write(false);
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Adds the user(s) ids to the chat.
        /// </summary>
        /// <param name="userIdsToAdd">The list of user ids to add.</param>
        public void AddUsers(string[] userIdsToAdd)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    var trace = StreamHelpers.TraceArray("users=", userIdsToAdd, "|");
                    TraceTopics.Interactions.status("Invoked. {}", trace);
                    try
                    {
                        // The array must be non-empty and must contain no null user ids.
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIdsToAdd, "userIdsToAdd");
                        AddUsersImpl(userIdsToAdd);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the user id to the chat.
        /// </summary>
        /// <param name="userIdToAdd">The user id to add.</param>
        public void AddUser(string userIdToAdd)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked. userId={}", userIdToAdd);
                    try
                    {
                        // The single-user form rejects both null and the empty string, then sends
                        // a one-element array.
                        Guard.ArgumentNotNullOrEmptyString(userIdToAdd, "userIdToAdd");
                        AddUsersImpl(new string[] { userIdToAdd });
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the user(s) ids to the chat.
        /// </summary>
        /// <param name="userIdsToAdd">The list of user ids to add.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void AddUsersAsync(string[] userIdsToAdd, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                var trace = StreamHelpers.TraceArray("userIds=", userIdsToAdd, "|");
                TraceTopics.Interactions.status("Invoked. {}", trace);
                try
                {
                    // Validation happens on the caller's thread, before the state is built, so a
                    // bad array throws to the caller and no task is started.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(userIdsToAdd, "userIdsToAdd");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(userIdsToAdd, asyncTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, AddUsersAsyncPerformTask,
                                                  AddUsersAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the user id to the chat.
        /// </summary>
        /// <param name="userIdToAdd">The user id to add.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void AddUserAsync(string userIdToAdd, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. userId={}", userIdToAdd);
                try
                {
                    // This path checks only for null before wrapping the id in a one-element
                    // array. It shares the array worker and callback with AddUsersAsync.
                    Guard.ArgumentNotNull(userIdToAdd, "userIdToAdd");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(new string[] { userIdToAdd }, asyncTaskId, completedCallback, userState);
                    // A string[] argument selects the state constructor that fills _UserIdsValue,
                    // and that is the field AddUsersAsyncPerformTask reads.
                    _AsyncTaskTracker.PerformTask(asyncState, AddUsersAsyncPerformTask,
                                                  AddUsersAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void AddUsersAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // It reads the user ids saved by AddUsersAsync or AddUserAsync.
                        AddUsersImpl(asyncState._UserIdsValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Shared completion method for both user-add Async entry points. It raises the callback
        /// with the state's outcome.
        /// </summary>
        private void AddUsersAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion AddUser

        #region SetTypingIndicator

        /// <summary>
        /// Sends an UpdateTyping message. The payload is the chat wire id followed by the typing
        /// flag.
        /// </summary>
        private void SetTypingIndicatorImpl(bool isTyping)
        {
            InteractionsManager.Session.CheckSession();
            Message message = InteractionsManager.Session.CreateMessage(ChatMessageType.UpdateTyping);
            message.Payload.Writer.Write(InteractionId.WireId).Write(isTyping);
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Sends the typing indicator in the chat.
        /// </summary>
        /// <param name="isTyping">True if typing, false otherwise.</param>
        public void SetTypingIndicator(bool isTyping)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    // Typing calls trace at verbose level rather than status level.
                    TraceTopics.Interactions.verbose("Invoked. isTyping={}", isTyping);
                    try
                    {
                        SetTypingIndicatorImpl(isTyping);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the typing indicator in the chat.
        /// </summary>
        /// <param name="isTyping">True if typing, false otherwise.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void SetTypingIndicatorAsync(bool isTyping, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.verbose("Invoked. isTyping={}", isTyping);
                try
                {
                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(isTyping, asyncTaskId, completedCallback, userState);
                    // The bool overload of the state constructor stores isTyping in _BooleanValue
                    // for the work method.
                    _AsyncTaskTracker.PerformTask(asyncState, SetTypingIndicatorAsyncPerformTask,
                                                  SetTypingIndicatorAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SetTypingIndicatorAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    // The background typing task traces its start with note rather than status.
                    TraceTopics.Interactions.note("Invoked.");
                    try
                    {
                        // It reads back the flag stored by SetTypingIndicatorAsync.
                        SetTypingIndicatorImpl(asyncState._BooleanValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the caller's callback once the typing task has finished, passing the state's
        /// exception, cancellation flag and user state.
        /// </summary>
        private void SetTypingIndicatorAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion SetTypingIndicator

        #region SendText

        /// <summary>
        /// Writes the chat wire id, the text after StringHelper.RemoveByteOrderMarks, and a false
        /// flag, then sends the SendChatText message.
        /// </summary>
        private void SendTextImpl(string message)
        {
            InteractionsManager.Session.CheckSession();
            Message chatMessage = InteractionsManager.Session.CreateMessage(ChatMessageType.SendChatText);
            chatMessage.Payload.Writer.Write(InteractionId.WireId).Write(StringHelper.RemoveByteOrderMarks(message)).Write(false);
            InteractionsManager.Session.SendMessageAndThrowIfError(chatMessage);
        }

        /// <summary>
        /// Sends a text message to a chat instance.
        /// </summary>
        /// <param name="message">The string to send.</param>
        public void SendText(string message)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked. message={}", message);
                    try
                    {
                        // Null is rejected, but an empty string passes and is sent.
                        Guard.ArgumentNotNull(message, "message");
                        SendTextImpl(message);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a text message to a chat instance.
        /// </summary>
        /// <param name="message">The string to send.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void SendTextAsync(string message, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. message={}", message);
                try
                {
                    Guard.ArgumentNotNull(message, "message");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(message, asyncTaskId, completedCallback, userState);
                    // The string overload of the state constructor keeps the text in _StringValue.
                    _AsyncTaskTracker.PerformTask(asyncState, SendTextAsyncPerformTask, SendTextAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SendTextAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // It reads the text stored by SendTextAsync.
                        SendTextImpl(asyncState._StringValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the result of the text task to the caller's callback.
        /// </summary>
        private void SendTextAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion SendText

        #region SendUrl

        /// <summary>
        /// The URI is sent as the text from Uri.ToString(), placed between the chat wire id and a
        /// false flag.
        /// </summary>
        private void SendUrlImpl(Uri uri)
        {
            InteractionsManager.Session.CheckSession();
            Message message = InteractionsManager.Session.CreateMessage(ChatMessageType.SendChatUrl);
            message.Payload.Writer.Write(InteractionId.WireId).Write(uri.ToString()).Write(false);
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Sends a URL message to a chat instance.
        /// </summary>
        /// <param name="uri">The URI link to send.</param>
        public void SendUrl(Uri uri)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // A null URI is rejected here. SendUrlImpl calls ToString on it without
                        // its own check.
                        Guard.ArgumentNotNull(uri, "uri");
                        SendUrlImpl(uri);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a URL message to a chat instance.
        /// </summary>
        /// <param name="uri">The URI link to send.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void SendUrlAsync(Uri uri, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Validation runs before the task is queued, so a null URI throws to the
                    // caller of SendUrlAsync.
                    Guard.ArgumentNotNull(uri, "uri");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(uri, asyncTaskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendUrlAsyncPerformTask, SendUrlAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SendUrlAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // It reads the URI stored by the Uri overload of the state constructor.
                        SendUrlImpl(asyncState._UriValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the URL task's completion callback with the outcome recorded in the state.
        /// </summary>
        private void SendUrlAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion SendUrl

        #region SendFile

        /// <summary>
        /// The path-only form passes a null stream, which makes SendFileImpl upload from the file
        /// at that path.
        /// </summary>
        private void SendFileImpl(string path)
        {
            SendFileImpl(null, path);
        }

        /// <summary>
        /// Uploads the file under a newly generated remote name, then announces it in the chat by
        /// that name together with the local file name. The upload has to finish before the message
        /// is sent so that the chat message points to a file that already exists.
        /// </summary>
        private void SendFileImpl(Stream fileStream, string path)
        {
            // The session is taken from the chat cache's manager, and a RemoteFileHelper is
            // created on it for this single upload.
            var sessionInternal = _ChatInteractionCache.InteractionsManager.Session;
            var remoteFileHelper = new RemoteFileHelper(sessionInternal);
            // A fresh remote name for the ChatAttachment file type is created for each send.
            var friendlyName = RemoteFileHelper.NewRemoteFileName(ServerFileType.ChatAttachment);

            // A non-null stream decides the mode. With a stream, the content is read from it and
            // path only supplies the client-side name. Without one, the helper reads from the
            // local path.
            if (fileStream != null)
            {
                // Disposing a BinaryReader that was built without leaveOpen also closes the
                // wrapped stream. A caller's stream is therefore closed after this call, whether
                // it succeeds or fails.
                using (var br = new BinaryReader(fileStream))
                {
                    remoteFileHelper.UploadFile(friendlyName, br, path);
                }
            }
            else
            {
                remoteFileHelper.UploadFile(path, friendlyName);
            }

            // Only the last path segment is sent. For example, C:\docs\report.pdf becomes
            // report.pdf, and a bare name such as report.pdf is left unchanged.
            var originalPath = Path.GetFileName(path);

            Message message = InteractionsManager.Session.CreateMessage(ChatMessageType.SendChatFile);
            // Payload order: chat wire id, generated remote name, local file name, false flag.
            message.Payload.Writer.Write(InteractionId.WireId).Write(friendlyName).Write(originalPath).Write(false);
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Sends a file in the chat.
        /// </summary>
        /// <param name="path">Path to the file on the local file system.</param>
        public void SendFile(string path)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // Only null is rejected here. A missing file surfaces from the upload
                        // inside SendFileImpl.
                        Guard.ArgumentNotNull(path, "path");
                        SendFileImpl(path);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a file in the chat given a file stream and file name.
        /// </summary>
        /// <param name="fileStream">The file stream to send.</param>
        /// <param name="fileName">The client-side file name.</param>
        public void SendFile(Stream fileStream, string fileName)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // Both the stream and the name must be non-null. The name is used only for
                        // the upload call and for the file name in the chat message.
                        Guard.ArgumentNotNull(fileStream, "fileStream");
                        Guard.ArgumentNotNull(fileName, "fileName");
                        SendFileImpl(fileStream, fileName);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a file in the chat.
        /// </summary>
        /// <param name="path">Path to the file on the local file system.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void SendFileAsync(string path, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Passes a null stream to the stream overload, so the background task uploads from the
            // path.
            SendFileAsync(null, path, completedCallback, userState);
        }

        /// <summary>
        /// Sends a file in the chat given a file stream and file name.
        /// </summary>
        /// <param name="fileStream">The file stream to send.</param>
        /// <param name="fileName">The client-side file name.</param>
        /// <param name="completedCallback">Invoked at the completion of the task.</param>
        /// <param name="userState">User state.</param>
        public void SendFileAsync(Stream fileStream, string fileName, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long asyncTaskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncTaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Only the name is checked. A null stream is accepted on purpose, because it
                    // selects the path upload inside SendFileImpl.
                    Guard.ArgumentNotNull(fileName, "fileName");

                    // Create a state object to be sent to async events
                    AsyncChatInteractionState asyncState = new AsyncChatInteractionState(fileStream, fileName, asyncTaskId, completedCallback, userState);
                    // The state keeps the stream and the name together, and
                    // SendFileAsyncPerformTask hands both to SendFileImpl.
                    _AsyncTaskTracker.PerformTask(asyncState, SendFileAsyncPerformTask, SendFileAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SendFileAsyncPerformTask(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked.");
                    try
                    {
                        // _FileStream is null for the path overload, so this same call covers both
                        // upload modes.
                        SendFileImpl(asyncState._FileStream, asyncState._StringValue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the file task's completion callback from the outcome held by the state.
        /// </summary>
        private void SendFileAsyncCompleted(AsyncChatInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion SendFile

        /// <summary>
        /// Entry points called from within the library to raise this object's events. Each reads
        /// its backing delegate once and passes it, with this object as sender, to
        /// EventHelper.SafeRaise.
        /// </summary>
        internal void OnChatMemberAdded(ChatMemberEventArgs e)
        {
            // A delegate value is immutable, so the handler list passed here stays fixed even if a
            // subscriber is added or removed at the same moment.
            EventHelper.SafeRaise(_ChatMemberAdded, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnChatMemberChanged(ChatMemberEventArgs e)
        {
            EventHelper.SafeRaise(_ChatMemberChanged, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnTypingChanged(ChatMemberEventArgs e)
        {
            EventHelper.SafeRaise(_TypingChanged, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnChatMemberRemoved(ChatMemberEventArgs e)
        {
            EventHelper.SafeRaise(_ChatMemberRemoved, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnTextAdded(ChatUpdateEventArgs e)
        {
            EventHelper.SafeRaise(_TextAdded, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnUrlAdded(ChatUpdateEventArgs e)
        {
            EventHelper.SafeRaise(_UrlAdded, this, e, TraceTopics.Interactions, _InstanceId);
        }

        #region Nested type: AsyncChatInteractionState

        /// <summary>
        /// One state type carries the arguments for every Async operation. Each constructor fills
        /// only the fields for its operation, so the others stay null or false, and each work
        /// method must read the field that its matching constructor set.
        /// </summary>
        private class AsyncChatInteractionState : AsyncTaskState
        {
            /// <summary>
            /// Every constructor sets this field, so each completion method can raise the caller's
            /// callback no matter which operation ran.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;

            /// <summary>
            /// Filled only by the InteractionId[] constructor and read only by
            /// AddMembersAsyncPerformTask.
            /// </summary>
            public readonly InteractionId[] _InteractionIdsValue;

            public readonly string[] _UserIdsValue;

            public readonly bool _BooleanValue;

            /// <summary>
            /// Holds the chat text for SendText, or the client-side file name for SendFile,
            /// depending on which constructor was used.
            /// </summary>
            public readonly string _StringValue;

            public readonly Uri _UriValue;

            public readonly Stream _FileStream;

            /// <summary>
            /// Used by the watch operations, which pass no arguments beyond the task id, callback
            /// and user state.
            /// </summary>
            public AsyncChatInteractionState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            public AsyncChatInteractionState(InteractionId[] interactionIdsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _InteractionIdsValue = interactionIdsValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncChatInteractionState(string[] userIdsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _UserIdsValue = userIdsValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncChatInteractionState(bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncChatInteractionState(string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// The only constructor that sets two payload fields. The stream may be null, which
            /// signals an upload from the path.
            /// </summary>
            public AsyncChatInteractionState(Stream fileStream, string stringValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _FileStream = fileStream;
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncChatInteractionState(Uri uriValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _UriValue = uriValue;
                _CompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
