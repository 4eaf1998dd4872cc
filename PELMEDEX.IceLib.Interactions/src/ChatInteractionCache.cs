/*
 * Keeps a client-side cache of one chat interaction's members and text history, filled from server
 * replies and kept current by pushed messages. Starting a watch sends a get-chats request,
 * rebuilds the history from the reply and returns CacheMembers as a delegate, which fetches the
 * member list unless a non-system member is already cached. Stopping sends the matching request
 * with both flags false and clears every collection. The internal Handle methods decode pushed
 * party, typing, text and URL messages, resolve the sender through the shared or history member
 * cache, and raise events on each managed ChatInteraction watcher. One lock object guards all four
 * collections, and member lookups return event-raising actions that most callers run after leaving
 * that lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    internal class ChatInteractionCache : WatchedAttributeCache
    {
        #region private 'tuple' class

        /// <summary>
        /// Mutable record for one member as decoded from a reply, before it is turned into a
        /// ChatMember. The last three properties have public setters so that
        /// ProcessAdditionalProperties can correct them in place after the first pass over the
        /// stream.
        /// </summary>
        private class ChatMemberData
        {
            /// <summary>
            /// Used when only the wire id is known: the id is wrapped in an InteractionId and the
            /// user id starts as an empty string until additional properties supply one.
            /// </summary>
            public ChatMemberData(uint interactionId, string displayName, bool isExternal, ChatMemberType chatMemberType)
                : this(new InteractionId(interactionId), displayName, isExternal, chatMemberType, string.Empty)
            {
            }

            public ChatMemberData(InteractionId interactionId, string displayName, bool isExternal,
                                  ChatMemberType chatMemberType, string userId)
            {
                InteractionId = interactionId;
                DisplayName = displayName;
                IsExternal = isExternal;
                ChatMemberType = chatMemberType;
                UserId = userId;
            }

            public InteractionId InteractionId { get; private set; }
            public string DisplayName { get; private set; }
            public bool IsExternal { get; set; }
            public ChatMemberType ChatMemberType { get; set; }
            public string UserId { get; set; }
        }

        /// <summary>
        /// One history line read from the get-chats reply: the sender data plus its text. Because
        /// it derives from ChatMemberData, an array of these can go through
        /// ProcessAdditionalProperties and be cast back afterwards.
        /// </summary>
        private class ChatTuple : ChatMemberData
        {
            public ChatTuple(ChatMemberData chatMemberData, string text)
                : base(chatMemberData.InteractionId, chatMemberData.DisplayName, chatMemberData.IsExternal,
                       chatMemberData.ChatMemberType, chatMemberData.UserId)
            {
                Text = text;
                // DateTime.MinValue marks "no timestamp"; it stays that way when the reply carries
                // no timestamp block.
                TimeStamp = DateTime.MinValue;
            }

            public string Text { get; private set; }
            public DateTime TimeStamp { get; set; }
        }

        #endregion

        /// <summary>
        /// Pairs a resolved ChatMember with the event-raising actions produced while resolving it,
        /// so the caller can run those actions after _SyncRoot is released.
        /// </summary>
        private class GetOrCreateSharedMemberResults
        {
            #region Public Methods

            public GetOrCreateSharedMemberResults(ChatMember chatMember)
            {
                ActionsOutOfLock = new List<Action>();
                ChatMember = chatMember;
            }

            public void AddActionOutOfLock(Action action)
            {
                // Null is ignored so callers can pass the result of UpdateChatMember, which is
                // null when nothing changed or no event is wanted.
                if (action == null) return;

                ActionsOutOfLock.Add(action);
            }

            #endregion

            #region Public Properties

            public ChatMember ChatMember { get; private set; }
            public List<Action> ActionsOutOfLock { get; set; }

            #endregion
        }


        /// <summary>
        /// Key names matched against additional-property keys; _UserIdKey is also used for the
        /// ContainsKey check in ReadAdditionalProperties and the TimeStamp key only by
        /// HandleChatNewUrl.
        /// </summary>
        private const string _UserIdKey = "UserId";
        private const string _TimeStamp = "TimeStamp";
        private const string _IsExternalKey = "IsExternal";
        /// <summary>
        /// Guards _ChatMembers, _ChatHistory and both keyed member caches; every read or change of
        /// these collections in this class happens inside lock on this object.
        /// </summary>
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// Members currently in the chat, in arrival order; a member is added by
        /// GetOrCreateSharedMember when asked to and removed by HandleChatPartyRemoved.
        /// </summary>
        private readonly List<ChatMember> _ChatMembers = new List<ChatMember>();
        /// <summary>
        /// Keyed by ChatMemberId only, so every message about the same wire id resolves to the same
        /// ChatMember object whether or not it is in _ChatMembers.
        /// </summary>
        private readonly ManagedWeakReferenceCache<ChatMemberId, ChatMember> _SharedChatMembers = new ManagedWeakReferenceCache<ChatMemberId, ChatMember>(TraceTopics.Interactions);

        private readonly List<ChatText> _ChatHistory = new List<ChatText>();
        /// <summary>
        /// Keyed by interaction id, user id and display name together, so history lines from one id
        /// under a different name or user id get their own key; the create function still reuses
        /// the shared member for that id when one exists.
        /// </summary>
        private readonly ManagedWeakReferenceCache<ChatHistoryMemberId, ChatMember> _ChatHistoryMembers = new ManagedWeakReferenceCache<ChatHistoryMemberId, ChatMember>(TraceTopics.Interactions);

        private readonly InteractionId _InteractionId;

        #region public constructors

        /// <summary>
        /// Stores the interaction id inside session and interaction trace contexts so the status
        /// trace is tagged with both; the base class is told the watched type is ChatInteraction.
        /// </summary>
        public ChatInteractionCache(InteractionsManager interactionsManager, InteractionId interactionId)
            : base(interactionsManager, typeof(ChatInteraction))
        {
            using (TraceContext.SessionIdFromSession(interactionsManager.Session))
            {
                using (TraceContext.InteractionId.create(interactionId.WireId))
                {
                    TraceTopics.Interactions.status("Invoked.");
                    _InteractionId = interactionId;
                }
            }
        }

        #endregion

        #region Public Properties

        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a snapshot array taken under the lock, so callers can enumerate it while
        /// handlers keep changing the list. Throws NotCachedException when no watch is active,
        /// since the list is only filled while watched.
        /// </summary>
        public ChatMember[] GetMembers()
        {
            if (ManagedWatchCount == 0)
            {
                throw new NotCachedException("Chat Members");
            }

            ChatMember[] members;
            lock (_SyncRoot)
            {
                members = _ChatMembers.ToArray();
            }
            return members;
        }

        /// <summary>
        /// Same snapshot rule as GetMembers, applied to the history list; lines appended by the
        /// text and URL handlers after this call are not in the returned array.
        /// </summary>
        public ChatText[] GetHistory()
        {
            if (ManagedWatchCount == 0)
            {
                throw new NotCachedException("Chat History");
            }

            ChatText[] history;
            lock (_SyncRoot)
            {
                history = _ChatHistory.ToArray();
            }
            return history;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Rebuilds the history from the server and returns CacheMembers as a delegate rather than
        /// calling it. Any exception is traced and rethrown, leaving whatever the lock block had
        /// already written to _ChatHistory.
        /// </summary>
        protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
        {
            try
            {
                TraceTopics.Interactions.status("Invoked.");
                InteractionsManager.Session.CheckSession();

                // Set up request.
                Message request = InteractionsManager.Session.CreateMessage(RequestCodes.ChatInteraction_GetChats);
                // Payload is the interaction wire id followed by two true flags; StopWatchingImpl
                // sends the same request with both flags false.
                request.Payload.Writer.Write(_InteractionId.WireId).Write(true).Write(true);
                //send request, wait for reply
                Message response = InteractionsManager.Session.SendMessageAndThrowIfError(request);

                List<GetOrCreateSharedMemberResults> getOrCreateSharedMemberResults =
                    new List<GetOrCreateSharedMemberResults>();
                lock (_SyncRoot)
                {
                    // The history is rebuilt from scratch on every start, so entries from an
                    // earlier watch are never duplicated.
                    _ChatHistory.Clear();

                    int count = response.Payload.Reader.ReadInt32();
                    // Capacity only grows, so a shorter reply keeps the larger buffer from an
                    // earlier watch.
                    if (_ChatHistory.Capacity < count)
                    {
                        _ChatHistory.Capacity = count;
                    }
                    // Each entry is read as display name, member wire id, then text. Member type
                    // starts as None and IsExternal as false, since this part of the reply carries
                    // neither.
                    ChatTuple[] tuples = new ChatTuple[count];
                    for (int i = 0; i < count; i++)
                    {
                        string displayName = response.Payload.Reader.ReadString();
                        uint memberInteractionId = response.Payload.Reader.ReadUInt32();
                        string text = response.Payload.Reader.ReadString();
                        ChatMemberData chatMemberData = new ChatMemberData(memberInteractionId, displayName, false, ChatMemberType.None);
                        tuples[i] = new ChatTuple(chatMemberData, text);
                    }

                    // Update timestamp (ICE SP14)
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        // The timestamp block, when present, holds one timestamp per entry in the
                        // same order as the entries above, read through the session.
                        foreach (ChatTuple tuple in tuples)
                        {
                            tuple.TimeStamp = StreamDateTime.Read(InteractionsManager.Session,
                                                                    response.Payload.Reader,
                                                                    false);
                        }
                    }

                    List<ChatTuple> chatTuple = tuples.ToList();
                    // Update isExternal and userids (ICE CP8)
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        // The cast works because ProcessAdditionalProperties returns the same
                        // ChatTuple objects it was given, updated in place, in the original order.
                        chatTuple = ProcessAdditionalProperties(response, tuples, count).Cast<ChatTuple>().ToList();
                    }

                    foreach (ChatTuple tuple in chatTuple)
                    {
                        // A history member is keyed by interaction id, user id and display name;
                        // with no additional properties the user id is still the empty string set
                        // by the uint constructor.
                        ChatHistoryMemberId chatMemberId =
                            new ChatHistoryMemberId(tuple.InteractionId, tuple.UserId, tuple.DisplayName);
                        GetOrCreateSharedMemberResults results = GetOrCreateHistoryMember(chatMemberId,
                                                                                          tuple.ChatMemberType);
                        ChatText chatText = new ChatText(results.ChatMember, tuple.Text,
                                                         tuple.TimeStamp);
                        _ChatHistory.Add(chatText);
                        getOrCreateSharedMemberResults.Add(results);

                    }
                }

                // Deferred actions run only after the lock is released, in the same order as the
                // history entries that produced them.
                foreach (GetOrCreateSharedMemberResults results in getOrCreateSharedMemberResults)
                {
                    foreach (Action actionOutOfLock in results.ActionsOutOfLock)
                    {
                        actionOutOfLock.Invoke();
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }

            // Returned unexecuted; the member list is fetched by whoever invokes this delegate.
            return CacheMembers;
        }

        /// <summary>
        /// No follow-up action is returned: changing the watched attributes does not touch the chat
        /// collections here.
        /// </summary>
        protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
        {
            return null;
        }

        /// <summary>
        /// Sends the stop request and empties all four collections.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    if (InteractionsManager.Session.ConnectionState != Connection.ConnectionState.Up)
                    {
                        TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        // Returning here still runs the finally block, so the caches are cleared
                        // even when the session is down and no request is sent.
                        return;
                    }
                    TraceTopics.Interactions.status("Invoked.");
                    Message request = InteractionsManager.Session.CreateMessage(RequestCodes.ChatInteraction_GetChats);
                    request.Payload.Writer.Write(_InteractionId.WireId).Write(false).Write(false);
                    InteractionsManager.Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
                finally
                {
                    // Runs whether the request succeeds, throws or is skipped, so a stopped cache
                    // never keeps stale members or history.
                    lock (_SyncRoot)
                    {
                        _ChatHistory.Clear();
                        _SharedChatMembers.Clear();
                        _ChatHistoryMembers.Clear();
                        _ChatMembers.Clear();
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetches the member list from the server, at most once while any non-system member is
        /// cached. New members are added to _ChatMembers without add events; members already in the
        /// list get change events if their data differs.
        /// </summary>
        public void CacheMembers()
        {
            
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    InteractionsManager.Session.CheckSession();
                    List<Action> actions = new List<Action>();
                    // If the chat members are already in the cache, don't bother updating the list
                    lock (_SyncRoot)
                    {
                        // Look for any members that are not a system member
                        if (_ChatMembers.Count(member => member.ChatMemberType != ChatMemberType.SystemMember) > 0)
                        {
                            // A list holding only system members, or nothing, falls through and
                            // triggers a fetch; e.g. one system member plus one internal member
                            // returns here.
                            return;
                        }
                        Message request = InteractionsManager.Session.CreateMessage(RequestCodes.ChatInteraction_GetMembers);

                        // Payload is the interaction wire id followed by a false flag.
                        request.Payload.Writer.Write(InteractionId.WireId).Write(false);
                        Message response = InteractionsManager.Session.SendMessageAndThrowIfError(request);

                        // Member entries are read as wire id, display name and an external flag, a
                        // different field order from the get-chats history entries.
                        uint count = response.Payload.Reader.ReadUInt32();
                        if (_ChatMembers.Capacity < count)
                        {
                            _ChatMembers.Capacity = (int)count;
                        }
                        ChatMemberData[] chatMemberData = new ChatMemberData[count];
                        for (int i = 0; i < count; i++)
                        {
                            uint id = response.Payload.Reader.ReadUInt32();
                            string displayName = response.Payload.Reader.ReadString();
                            bool isExternal = response.Payload.Reader.ReadBoolean();
                            // Example: isExternal true gives ChatMemberType.External; additional
                            // properties read below may still override both the flag and the type.
                            ChatMemberType t = (isExternal) ? ChatMemberType.External : ChatMemberType.Internal;
                            chatMemberData[i] = new ChatMemberData(id, displayName, isExternal, t);
                        }
                        //process members
                        List<ChatMemberData> chatMemberList = chatMemberData.ToList();

                        // Update isExternal and userids (ICE CP8)
                        if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                        {
                            chatMemberList = ProcessAdditionalProperties(response, chatMemberData, (int)count).ToList();
                        }

                        foreach (ChatMemberData chatMember in chatMemberList)
                        {
                            // sendAddEvent is false, so members seen for the first time are added
                            // silently and only changes to members already listed produce actions.
                            IEnumerable<Action> actionsOutOfLock = ProcessChatMember(new ChatMemberId(chatMember.InteractionId), chatMember.DisplayName, chatMember.ChatMemberType, chatMember.UserId, false);
                            if (actionsOutOfLock != null)
                            {
                                actions.AddRange(actionsOutOfLock);
                            }
                        }

                        // These actions run before the lock block ends, so _SyncRoot is still held
                        // while they raise change events.
                        foreach (var a in actions)
                        {
                            a.Invoke();
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }           
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads one property block per member, in member order, and applies it to the entry at the
        /// same index in place. Each block is an Int32 count followed by key and value string
        /// pairs; keys are compared without regard to case. Returns the same objects in the same
        /// order.
        /// </summary>
        private List<ChatMemberData> ProcessAdditionalProperties(Message response, IList<ChatMemberData> chatMemberData, int memberCount)
        {
            List<ChatMemberData> chatMembers = new List<ChatMemberData>();
            //Parse additional information into a dictionary
            for (int i = 0; i < memberCount; i++)
            {
                // The loop assumes the stream holds exactly memberCount blocks, one for each entry
                // read earlier.
                int propertyCount = response.Payload.Reader.ReadInt32();
                for (int j = 0; j < propertyCount; j++)
                {
                    String keyValue = response.Payload.Reader.ReadString();
                    if (keyValue.Equals(_UserIdKey, StringComparison.OrdinalIgnoreCase))
                    {
                        chatMemberData[i].UserId = response.Payload.Reader.ReadString();
                    }
                    else if (keyValue.Equals(_IsExternalKey, StringComparison.OrdinalIgnoreCase))
                    {
                        bool isExternal;
                        // When the value does not parse as a boolean, TryParse leaves isExternal
                        // false, so the member becomes Internal; e.g. "True" gives External and
                        // "yes" gives Internal.
                        bool.TryParse(response.Payload.Reader.ReadString(), out isExternal);
                        chatMemberData[i].IsExternal = isExternal;
                        chatMemberData[i].ChatMemberType = isExternal ? ChatMemberType.External : ChatMemberType.Internal;
                    }
                    else
                    {
                        // The value is still read here even though it is only traced, so the
                        // reader stays aligned on the next key.
                        TraceTopics.Interactions.warning("Unrecognized additional property received key='{}', value='{}'",
                            keyValue, response.Payload.Reader.ReadString()
                            );
                    }
                }
                chatMembers.Add(chatMemberData[i]);
            }
            return chatMembers;
        }

        /// <summary>
        /// Resolves a member for the current list and returns the event actions the caller should
        /// run. A member already in _ChatMembers is updated with a change event; otherwise it is
        /// fetched or created in the shared cache and added to _ChatMembers. The returned list is
        /// never null.
        /// </summary>
        private IEnumerable<Action> ProcessChatMember(ChatMemberId chatMemberId, string displayName, ChatMemberType chatMemberType, string userId, bool sendAddEvent)
        {
            List<Action> actions = new List<Action>();
           
            // Should already be locked
            ChatMember chatMember = GetChatMember(chatMemberId);
            if (chatMember != null)
            {
                // sendUpdateEvent is true because the member is known to be in the list, so
                // watchers already know about it.
                Action actionOutOfLock = UpdateChatMember(chatMember, displayName, chatMemberType, userId, true);
                if (actionOutOfLock != null)
                {
                    actions.Add(actionOutOfLock);
                }
            }
            else
            {
                GetOrCreateSharedMemberResults getOrCreateSharedMemberResults = GetOrCreateSharedMember(chatMemberId,
                                                                                                        displayName,
                                                                                                        chatMemberType,
                                                                                                        userId,
                                                                                                        true);
                chatMember = getOrCreateSharedMemberResults.ChatMember;

                // When sendAddEvent is false, the actions from the shared lookup are not copied
                // into the returned list.
                if (sendAddEvent)
                {
                    // Captures chatMember and raises OnChatMemberAdded on a copy of the watcher
                    // list when the action is run later.
                    Action addEventAction = () =>
                        {
                            ChatMemberEventArgs e = new ChatMemberEventArgs(chatMember);
                            // Get copy of managed watchers (using extension method) so that we aren't
                            // out of lock whilst iterating the collection.
                            ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                            // now we can process out of lock...
                            foreach (ChatInteraction w in managedWatchers)
                            {
                                if (w != null) w.OnChatMemberAdded(e);
                            }
                        };
                    // The add event is placed after the shared lookup's change actions, so any
                    // changed event fires before the added event for the same member.
                    actions =
                        new List<Action>(getOrCreateSharedMemberResults.ActionsOutOfLock)
                            {
                                addEventAction
                            };
                }
            }
            return actions;
        }

        /// <summary>
        /// Finds or creates the ChatMember shown as the sender of a history line, without touching
        /// _ChatMembers. When no entry exists for the key, the create function reuses the shared
        /// member for the same interaction id if there is one, or creates a new member that is not
        /// put into the shared cache.
        /// </summary>
        private GetOrCreateSharedMemberResults GetOrCreateHistoryMember(ChatHistoryMemberId chatHistoryMemberId, ChatMemberType memberType)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.note("Invoked. chatMemberId={}", chatHistoryMemberId);

                ChatMember chatMember;
                // Nothing assigns this inside the method, so the returned results carry an empty
                // action list.
                Action actionOutOfLock = null;

                // Lock ordering rules tell us to always get out of the notification cache first.
                lock (_SyncRoot)
                {
                    ManagedWeakReferenceCacheGetOrCreateOutParameters managedWeakReferenceCacheGetOrCreateOutParameters;
                    Func<ChatMember> createFunc = () =>
                        {
                            ChatMember newMember;
                            return _SharedChatMembers.TryGet(
                                    new ChatMemberId(chatHistoryMemberId.InteractionId), out newMember)
                                       ? newMember
                                       : CreateChatMember(
                                           new ChatMemberId(chatHistoryMemberId.InteractionId),
                                           chatHistoryMemberId.Displayname, memberType, chatHistoryMemberId.UserId);
                        };
                    // On a hit the existing member is returned as is; unlike
                    // GetOrCreateSharedMember, its display name, type and user id are not updated.
                    chatMember = _ChatHistoryMembers.GetOrCreate(chatHistoryMemberId, createFunc,
                                                                 out managedWeakReferenceCacheGetOrCreateOutParameters);
                    if (!managedWeakReferenceCacheGetOrCreateOutParameters.CreatedObject)
                    {
                        TraceTopics.Interactions.note("ChatHistoryMember {} was found in the cache.", chatMember);
                    }
                    else
                    {
                        TraceTopics.Interactions.note("ChatHistoryMember {} was not found in the cache.", chatMember);
                    }
                }

                GetOrCreateSharedMemberResults getOrCreateSharedMemberResult =
                    new GetOrCreateSharedMemberResults(chatMember);
                getOrCreateSharedMemberResult.AddActionOutOfLock(actionOutOfLock);
                return getOrCreateSharedMemberResult;
            }
        }

        private GetOrCreateSharedMemberResults GetOrCreateSharedMember(ChatMemberId memberId, string displayName, string userId,
            bool addToChatMemberCache)
        {
            return GetOrCreateSharedMember(memberId, displayName, ChatMemberType.None, userId, addToChatMemberCache);
        }

        /// <summary>
        /// Looks up or creates the member in the shared cache, updates an existing one from the
        /// message data and, when requested, appends it to _ChatMembers if not yet there. Any
        /// change event is returned as a deferred action rather than raised here.
        /// </summary>
        private GetOrCreateSharedMemberResults GetOrCreateSharedMember(ChatMemberId chatMemberId, string displayName, ChatMemberType chatMemberType, string userId,
                                                               bool addToChatMemberCache)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.note(
                    "Invoked. chatMemberId={}, displayname={}, chatMemberType={}, userId={}, addToChatMemberCache{}",
                    chatMemberId, displayName, chatMemberType, userId, addToChatMemberCache);

                ChatMember chatMember;
                Action actionOutOfLock = null;

                // Lock ordering rules tell us to always get out of the notification cache first.
                lock (_SyncRoot)
                {
                    ManagedWeakReferenceCacheGetOrCreateOutParameters managedWeakReferenceCacheGetOrCreateOutParameters;
                    Func<ChatMember> createFunc = () => CreateChatMember(chatMemberId, displayName, chatMemberType, userId);

                    chatMember = _SharedChatMembers.GetOrCreate(chatMemberId, createFunc,
                                                                out managedWeakReferenceCacheGetOrCreateOutParameters);
                    if (!managedWeakReferenceCacheGetOrCreateOutParameters.CreatedObject)
                    {
                        TraceTopics.Interactions.note("ChatMember {}[{}] was found in the shared cache.",
                                                      chatMember.DisplayName, chatMember.ChatMemberId);
                        // A change event is only wanted for members already in the chat list; e.g.
                        // a typing indicator from someone not listed updates the object silently.
                        bool foundInChatMemberList = _ChatMembers.Find(x => x.ChatMemberId == chatMemberId) != null;
                        actionOutOfLock = UpdateChatMember(chatMember, displayName, chatMemberType, userId, foundInChatMemberList);
                    }
                    else
                    {
                        TraceTopics.Interactions.note("ChatMember {}[{}] was not found in the shared cache.",
                                                      chatMember.DisplayName, chatMember.ChatMemberId);
                    }

                    // The Find guards against duplicates, so a member is appended at most once
                    // while the list holds it.
                    if (addToChatMemberCache)
                    {
                        if (_ChatMembers.Find(x => x.ChatMemberId == chatMemberId) == null)
                        {
                            TraceTopics.Interactions.note("ChatMember {}[{}] was added to the chat member cache.", chatMember.DisplayName, chatMember.ChatMemberId);
                            _ChatMembers.Add(chatMember);
                        }
                    }
                }

                GetOrCreateSharedMemberResults getOrCreateSharedMemberResult =
                    new GetOrCreateSharedMemberResults(chatMember);
                getOrCreateSharedMemberResult.AddActionOutOfLock(actionOutOfLock);
                return getOrCreateSharedMemberResult;
            }
        }

        /// <summary>
        /// Copies incoming data onto the member and returns an event action, or null when nothing
        /// changed or no event is wanted. Display name and user id are overwritten whenever they
        /// differ. Member type only moves away from None: e.g. None with incoming External becomes
        /// External, while Internal with incoming None or External stays Internal.
        /// </summary>
        private Action UpdateChatMember(ChatMember chatMember, string displayName,
            ChatMemberType chatMemberType, string userId, bool sendUpdateEvent)
        {
            bool changed = false;
            if (chatMember.DisplayName != displayName)
            {
                TraceTopics.Interactions.note("Changed DisplayName from {} to {}",
                                              chatMember.DisplayName, displayName);
                chatMember.DisplayName = displayName;
                changed = true;
            }
            if (chatMember.ChatMemberType == ChatMemberType.None && chatMemberType != ChatMemberType.None)
            {
                TraceTopics.Interactions.note("Changed ChatMemberType from {} to {}",
                                              chatMember.ChatMemberType, chatMemberType);
                chatMember.ChatMemberType = chatMemberType;
                changed = true;
            }
            if (chatMember.UserId != userId)
            {
                TraceTopics.Interactions.note("Changed UserID from {} to {}", chatMember.UserId,
                                              userId);
                chatMember.UserId = userId;
                changed = true;
            }

            Action actionOutOfLock = null;
            if (sendUpdateEvent)
            {
                if (changed)
                {
                    // Built now but run later by the caller, so the event reflects the member's
                    // state at the time it runs.
                    Action firePropertyEventAction = () =>
                        {
                            TraceTopics.Interactions.note("Sending chat member changed event(s)");
                            ChatMemberEventArgs memberEvent = new ChatMemberEventArgs(chatMember);
                            // Get copy of managed watchers (using extension method) so that we aren't
                            // out of lock whilst iterating the collection.
                            ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                            // now we can process out of lock...
                            foreach (ChatInteraction wObj in managedWatchers)
                            {
                                if (wObj != null) wObj.OnChatMemberChanged(memberEvent);
                            }
                        };
                    actionOutOfLock = firePropertyEventAction;
                }
            }
            return actionOutOfLock;
        }

        /// <summary>
        /// Chooses how a new member is built: the system member id always yields the
        /// session-culture system member, and an id whose wire id equals this chat's own
        /// interaction id is always typed ChatInteraction, whatever type was passed. All other ids
        /// use the passed type.
        /// </summary>
        private ChatMember CreateChatMember(ChatMemberId chatMemberId,
            string displayName, ChatMemberType chatMemberType, string userId)
        {
            ChatMember chatMember;
            if (chatMemberId == ChatMember.SystemMember.ChatMemberId) // Force the system member
            {
                chatMember = ChatMember.GetSystemMember(InteractionsManager.Session.CultureInfo, displayName);
            }
            else if (chatMemberId.InteractionId.WireId == _InteractionId.WireId)
            {
                chatMember = new ChatMember(chatMemberId, displayName, ChatMemberType.ChatInteraction, userId);
            }
            else
            {
                chatMember = new ChatMember(chatMemberId, displayName, chatMemberType, userId);
            }
            return chatMember;
        }

        /// <summary>
        /// Linear search of the current list by ChatMemberId; returns null when the member is not
        /// listed. Locking here is reentrant, so callers already holding _SyncRoot can use it.
        /// </summary>
        private ChatMember GetChatMember(ChatMemberId chatMemberId)
        {
            lock (_SyncRoot)
            {
                foreach (ChatMember member in _ChatMembers)
                {
                    if (member.ChatMemberId == chatMemberId)
                    {
                        return member;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty dictionary when the message ends here, a filled dictionary when a
        /// UserId key is present, and null when properties were sent without one. Callers treat
        /// null as "skip this message" and empty as "use the wire id as the user id".
        /// </summary>
        private Dictionary<string, string> ReadAdditionalProperties(Message message)
        {
            Dictionary<string, string> additionalProperties = new Dictionary<string, string>();

            // Additional properties are only sent in certain cases.
            if (message.Payload.Reader.BaseStream.Position != message.Payload.Reader.BaseStream.Length)
            {
                int memberCount = message.Payload.Reader.ReadInt32();
                for (int i = 0; i < memberCount; i++)
                {
                    // Dictionary.Add throws on a repeated key, and this dictionary's key lookup is
                    // case-sensitive, unlike the key matching in ProcessAdditionalProperties.
                    additionalProperties.Add(message.Payload.Reader.ReadString(),
                                         message.Payload.Reader.ReadString());
                }

                // If there was no user ID specified we are connected to an ICE version that does not support multi-override
                // This situation should not occur though, due to ICE version restrictions, so just log a warning if it occurs.
                if (!additionalProperties.ContainsKey(_UserIdKey))
                {
                    additionalProperties = null;
                    TraceTopics.Interactions.warning("A user ID was not received this chat member will be skipped.");
                }
            }
            return additionalProperties;
        }

        /// <summary>
        /// Decodes a party-added message as member wire id, display name, external flag and
        /// optional properties. A new member is added to the list and watchers get an added event;
        /// a member already listed only gets a changed event when its data differs.
        /// </summary>
        internal void HandleChatPartyAdded(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    uint memberId = message.Payload.Reader.ReadUInt32();
                    string displayName = message.Payload.Reader.ReadString();

                    bool isExternal = message.Payload.Reader.ReadBoolean();
                    ChatMemberType chatMemberType = isExternal
                                                        ? ChatMemberType.External
                                                        : ChatMemberType.Internal;

                    Dictionary<string, string> additionalProperties = ReadAdditionalProperties(message);

                    TraceTopics.Interactions.status("Invoked. memberId={}, displayName={}, chatMemberType={}",
                        memberId, displayName, chatMemberType, StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | ")
                        );

                    if (additionalProperties != null)
                    {
                        // Empty properties fall back to the wire id as text in invariant culture,
                        // e.g. member id 42 gives user id "42".
                        string userId = additionalProperties.Count == 0
                                            ? memberId.ToString(CultureInfo.InvariantCulture)
                                            : additionalProperties[_UserIdKey];

                        IEnumerable<Action> actionOutOfLock = ProcessChatMember(new ChatMemberId(memberId), displayName, chatMemberType, userId, true);
                        if (actionOutOfLock != null)
                        {
                            // Actions run here, outside any lock taken by ProcessChatMember.
                            foreach (Action a in actionOutOfLock)
                            {
                                a.Invoke();
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Decodes a typing message as member wire id, display name, typing flag and optional
        /// properties. The sender is resolved through the shared cache only, so typing never adds a
        /// member to the chat list.
        /// </summary>
        internal void HandleChatTypingIndicator(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    uint memberId = message.Payload.Reader.ReadUInt32();
                    string displayName = message.Payload.Reader.ReadString();
                    bool isTyping = message.Payload.Reader.ReadBoolean();
                    Dictionary<string, string> additionalProperties = ReadAdditionalProperties(message);

                    if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_VerboseNote))
                    {
                        TraceTopics.Interactions.verbose("Invoked. memberId={}, displayName={}, isTyping={}", memberId, displayName, isTyping,
                        StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | ")
                        );
                    }

                    if (additionalProperties != null)
                    {
                        string userId = additionalProperties.Count == 0
                                            ? memberId.ToString(CultureInfo.InvariantCulture)
                                            : additionalProperties[_UserIdKey];

                        // The four-argument overload passes ChatMemberType.None, which never
                        // changes an existing member's type.
                        GetOrCreateSharedMemberResults getOrCreateSharedMemberResults = GetOrCreateSharedMember(
                            new ChatMemberId(memberId), displayName, userId, false);
                        if (getOrCreateSharedMemberResults.ActionsOutOfLock != null)
                        {
                            foreach (Action a in getOrCreateSharedMemberResults.ActionsOutOfLock)
                            {
                                a.Invoke();
                            }
                        }
                        // Set after any change events have run, so change handlers still see the
                        // old typing state.
                        getOrCreateSharedMemberResults.ChatMember.IsTyping = isTyping;

                        ChatMemberEventArgs e = new ChatMemberEventArgs(getOrCreateSharedMemberResults.ChatMember);
                        // Get copy of managed watchers (using extension method) so that we aren't
                        // out of lock whilst iterating the collection.
                        ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                        // now we can process out of lock...
                        foreach (ChatInteraction w in managedWatchers)
                        {
                            if (w != null) w.OnTypingChanged(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Decodes a party-removed message as member wire id and optional properties; only members
        /// in the current list are removed, and unknown ids are traced and ignored.
        /// </summary>
        internal void HandleChatPartyRemoved(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    uint memberId = message.Payload.Reader.ReadUInt32();
                    Dictionary<string, string> additionalProperties = ReadAdditionalProperties(message);
                        
                    TraceTopics.Interactions.status("Invoked. memberId={}", 
                        memberId, StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | ")
                        );

                    if (additionalProperties != null)
                    {
                        string userId = additionalProperties.Count == 0
                                            ? memberId.ToString(CultureInfo.InvariantCulture)
                                            : additionalProperties[_UserIdKey];

                        ChatMember chatMember = GetChatMember(new ChatMemberId(memberId));
                        if (chatMember == null)
                        {
                            TraceTopics.Interactions.warning("Unknown MemberId {}", memberId, StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | "));
                            return;
                        }

                        // The member leaves _ChatMembers but stays in the shared and history
                        // caches, so earlier history lines keep pointing at the same object.
                        lock (_SyncRoot)
                        {
                            _ChatMembers.Remove(chatMember);
                            chatMember.IsTyping = false;
                        }

                        // Get copy of managed watchers (using extension method) so that we aren't
                        // out of lock whilst iterating the collection.
                        ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                        // The removed event is raised after the lock is released, using a copy of
                        // the watcher list.
                        ChatMemberEventArgs e = new ChatMemberEventArgs(chatMember);
                        // now we can process out of lock...
                        foreach (ChatInteraction w in managedWatchers)
                        {
                            if (w != null) w.OnChatMemberRemoved(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Decodes a text message as display name, member wire id, text, an optional timestamp and
        /// optional properties, appends a history line and raises OnTextAdded.
        /// </summary>
        internal void HandleChatNewText(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    string displayName = message.Payload.Reader.ReadString();
                    uint memberId = message.Payload.Reader.ReadUInt32();

                    string text = message.Payload.Reader.ReadString();
                    DateTime timestamp = DateTime.MinValue;
                    // Update timestamp (ICE SP14)
                    if (message.Payload.Reader.BaseStream.Position != message.Payload.Reader.BaseStream.Length)
                    {
                        // Without a timestamp the history line keeps DateTime.MinValue, the same
                        // marker used for history loaded at start.
                        timestamp = StreamDateTime.Read(InteractionsManager.Session, message.Payload.Reader, false);
                    }

                    Dictionary<string, string> additionalProperties = ReadAdditionalProperties(message);

                    TraceTopics.Interactions.status("Invoked. memberId={}, displayName={}", memberId,
                        displayName);
                    TraceTopics.Interactions.note("text={}, timestamp={}", text, timestamp,
                        StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | ")
                        );

                    if (additionalProperties != null)
                    {
                        string userId = additionalProperties.Count == 0
                                            ? memberId.ToString(CultureInfo.InvariantCulture)
                                            : additionalProperties[_UserIdKey];

                        // The sender is resolved as a history member with type None, so text from
                        // someone not in the member list never adds them to it.
                        GetOrCreateSharedMemberResults getOrCreateSharedMemberResults =
                            GetOrCreateHistoryMember(
                                new ChatHistoryMemberId(memberId, userId, displayName), ChatMemberType.None);
                        if (getOrCreateSharedMemberResults.ActionsOutOfLock != null)
                        {
                            foreach (Action a in getOrCreateSharedMemberResults.ActionsOutOfLock)
                            {
                                a.Invoke();
                            }
                        }
                        ChatText chatText = new ChatText(getOrCreateSharedMemberResults.ChatMember, text, timestamp);
                        // Appended under the lock so GetHistory snapshots never see a half-updated
                        // list.
                        lock (_SyncRoot)
                        {
                            _ChatHistory.Add(chatText);
                        }
                        // Get copy of managed watchers (using extension method) so that we aren't
                        // out of lock whilst iterating the collection.
                        ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                        ChatUpdateEventArgs e = new ChatUpdateEventArgs(getOrCreateSharedMemberResults.ChatMember);
                        e.Text = chatText.Text;

                        // now we can process out of lock...
                        foreach (ChatInteraction w in managedWatchers)
                        {
                            if (w != null) w.OnTextAdded(e);
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The message payload is not read and no event or history line is produced.
        /// </summary>
        internal void HandleChatNewFile(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                // File chat messages are no longer supported.
            }
        }

        /// <summary>
        /// Decodes a URL message as display name, member wire id, URL and optional properties; the
        /// URL is stored as the text of a history line and raised through OnUrlAdded.
        /// </summary>
        internal void HandleChatNewUrl(Message message)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    string displayName = message.Payload.Reader.ReadString();
                    uint memberId = message.Payload.Reader.ReadUInt32();

                    string url = message.Payload.Reader.ReadString();
                    Dictionary<string, string> additionalProperties = ReadAdditionalProperties(message);

                    TraceTopics.Interactions.status("Invoked. memberId={}, displayName={}", memberId,
                        displayName);
                    TraceTopics.Interactions.note("url={}", url,
                        StreamHelpers.TraceDictionary(", ", string.Empty, additionalProperties, " | ")
                        );

                    if (additionalProperties != null)
                    {
                        // A non-null dictionary is either empty or holds the UserId key, so this
                        // gives the same result as the Count check used by the other handlers.
                        string userId = additionalProperties.ContainsKey(_UserIdKey)
                                            ? additionalProperties[_UserIdKey]
                                            : memberId.ToString(CultureInfo.InvariantCulture);

                        DateTime timestamp;
                        if (additionalProperties.ContainsKey(_TimeStamp))
                        {
                            // Parsed with DateTime.TryParse under the current culture; an
                            // unparsable value or a missing key falls back to the local current
                            // time, not DateTime.MinValue.
                            if (!DateTime.TryParse(additionalProperties[_TimeStamp], out timestamp))
                            {
                                timestamp = DateTime.Now;
                            }
                        }
                        else
                        {
                            timestamp = DateTime.Now;
                        }

                        // Unlike HandleChatNewText, the sender is resolved through the shared
                        // cache by wire id, so the display name and user id from this message
                        // update the shared member.
                        GetOrCreateSharedMemberResults getOrCreateSharedMemberResults = GetOrCreateSharedMember(
                            new ChatMemberId(memberId), displayName, userId, false);
                        if (getOrCreateSharedMemberResults.ActionsOutOfLock != null)
                        {
                            foreach (Action a in getOrCreateSharedMemberResults.ActionsOutOfLock)
                            {
                                a.Invoke();
                            }
                        }
                        ChatText chatText = new ChatText(getOrCreateSharedMemberResults.ChatMember, url, timestamp);
                        lock (_SyncRoot)
                        {
                            _ChatHistory.Add(chatText);
                        }
                        // Get copy of managed watchers (using extension method) so that we aren't
                        // out of lock whilst iterating the collection.
                        ChatInteraction[] managedWatchers = GetManagedWatchersCopy<ChatInteraction>();
                        ChatUpdateEventArgs e = new ChatUpdateEventArgs(getOrCreateSharedMemberResults.ChatMember);
                        e.Url = url;
                        // now we can process out of lock...
                        foreach (ChatInteraction w in managedWatchers)
                        {
                            if (w != null) w.OnUrlAdded(e);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        #endregion
    }
}
