/*
 * Keeps a local, lock-guarded copy of the memos for one kind of watch (my memos, general memos, or
 * a single alert set) together with the MemoList objects watching it. The first StartWatching
 * sends a start-watch request and seeds the copy from the memos the response returns; later
 * watchers only register. HandleMemo and HandleMemoDeleted apply pushed changes to the copy and
 * raise added, changed or deleted events on each watcher, pruning expired memos as they go. When
 * the last watcher stops, the copy is emptied and, if the session is up, a stop-watch request is
 * sent. CommitMemo and DeleteMemo only send requests and do not touch the copy themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    ///<summary>
    /// We have one of these for each MyMemoQueue, GeneralQueue, AlertQueue. It holds
    /// the Memos for the particular MemoList (MyMemo, General, Alert) 
    ///</summary>
    internal class MemoListCache
    {
        #region Members

        /// <summary>
        /// Used for every request sent by this cache and passed to Memo.CreateMemo when pushed
        /// memos arrive.
        /// </summary>
        private readonly Session _Session;
        /// <summary>
        /// Guarded by locking on the list itself. Because an update removes the old copy and
        /// appends the new one, memos end up ordered by when they were last received.
        /// </summary>
        private readonly List<Memo> _MemoList = new List<Memo>();
        /// <summary>
        /// Guarded by locking on the list itself in StartWatching, StopWatching and IsWatching. Its
        /// count drives the server traffic: going from 0 to 1 sends the start request, and going
        /// from 1 to 0 sends the stop request.
        /// </summary>
        private readonly List<MemoList> _Watchers = new List<MemoList>();
        /// <summary>
        /// Mapped to the wire enum in BuildWatchSettings and also written into the trace scopes.
        /// </summary>
        private readonly MemoWatchType _WatchType;
        /// <summary>
        /// Only appears in the trace scopes, where it tells this cache apart from other caches in
        /// the logs.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Sent in the watch settings for both the start and the stop request; it is string.Empty
        /// when the two-argument constructor is used.
        /// </summary>
        private readonly string _AlertSetId;

        #endregion
        #region Constructor

        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="session">A connected session.</param>
        ///<param name="watchType">Indicates what kind of watch list it is</param>
        ///<param name="alertSetId">The specific alert set ID requested.</param>
        internal MemoListCache(Session session, MemoWatchType watchType, string alertSetId)
        {
            // Only stores its arguments; nothing is sent to the server until the first
            // StartWatching.
            _Session = session;
            _WatchType = watchType;
            _AlertSetId = alertSetId;
        }

        /// <summary>
        /// Passes string.Empty as the alert set id; the manager uses this overload for the MyMemos
        /// and GeneralMemos caches.
        /// </summary>
        internal MemoListCache(Session session, MemoWatchType cacheType)
            : this(session, cacheType, string.Empty)
        {
        }

        #endregion

        #region Properties

        internal Session Session
        {
            get { return _Session; }
        }

        #endregion

        /// <summary>
        /// Returns all of the memos in this list.
        /// </summary>
        /// <returns>Returns all of the memos in this list.</returns>
        public ReadOnlyCollection<Memo> GetMemos()
        {
            ReadOnlyCollection<Memo> memos;
            
            // Expired memos are pruned on each read, so the result leaves out any memo whose
            // IsExpired was true at the moment of the call.
            lock (_MemoList)
            {
                _MemoList.RemoveAll(delegate(Memo memo)
                                    {
                                        if (memo.IsExpired)
                                        {
                                            TraceTopics.Statistics.note("GetMemos removing expired memo:{} from the queue", memo.MessageId) ;
                                            return true;
                                        }
                                        return false;
                                                
                                    } );
                
                // The read-only wrapper is over a copy taken under the lock, so later adds
                // and removals by HandleMemo do not show through it.
                memos = new ReadOnlyCollection<Memo>(new List<Memo>(_MemoList));
            }
            // Callers get a snapshot; to see later changes they must call again or listen to the
            // watcher events.
            return memos;
        }

        #region Internal Methods

        ///<summary>
        /// Starts watching, which includes sending a StartWatch message to 
        /// the server if this is the first MemoList from this MemoListCache
        /// </summary>
        /// <param name="list">The memolist that is requesting you to start 
        /// watching for it.</param>
        internal void StartWatching(MemoList list)
        {
            TraceTopics.Statistics.status("Invoked.");
            // Every exception, including the duplicate-watch error, is traced and then rethrown
            // unchanged.
            try
            {
                // The duplicate check, the first-watcher request and the registration all run
                // under one lock, so two concurrent first watchers cannot both send a start
                // request.
                lock (_Watchers)
                {
                    //Check to see if the watchers list already contains the requesting list.
                    if (_Watchers.Contains(list))
                    {
                        // Watching twice is an error, not a no-op, which matches StopWatching
                        // throwing for a list it does not hold.
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }

                    int watchCount = _Watchers.Count;

                    //If this is the first one of us to be watched tell the server to start watching us.
                    if (watchCount == 0)
                    {
                        // Only the first watcher pays for the session check and the server round
                        // trip; later watchers reuse the memos already cached.
                        _Session.CheckSession();

                        // If this request throws, the list is not added to _Watchers, so
                        // StartWatching can be retried for the same list.
                        MemoStartWatchResponse response =
                            _Session.SendMessageAndThrowIfError<MemoStartWatchRequest, MemoStartWatchResponse>(
                                new MemoStartWatchRequest() {WatchSettings = BuildWatchSettings()});

                        // Select is lazy, so each Memo is built while AddRange enumerates it
                        // inside the memo lock. A message id missing from
                        // SendToAlertSetSubscribers leaves the flag false, because TryGetValue
                        // writes the default on a miss.
                        IEnumerable<Memo> workingList = response.ExistingMessages.Select(
                            delegate(MemoData messageData)
                                {
                                    bool sendToAlertSetSubscribers;
                                    response.SendToAlertSetSubscribers.TryGetValue(
                                        messageData.MessageId, out sendToAlertSetSubscribers);
                                    return new Memo(messageData, sendToAlertSetSubscribers);
                                });

                        //Add the memos to our internal list.
                        lock (_MemoList)
                        {
                            // Appended without checking for duplicates, which relies on
                            // StopWatching clearing the list when the last watcher left.
                            _MemoList.AddRange(workingList);
                        }
                    }

                    //Keep track that this request is watching us.
                    _Watchers.Add(list);
                }
            }
            catch (Exception ex)
            {
                // The list is not yet in _Watchers when a request or conversion fails here, so the
                // caller sees the exception and nothing stays registered.
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        ///<summary>
        /// Returns whether or not the Cache is watching the given MemoList.
        ///</summary>
        ///<param name="list">The memolist to check.</param>
        ///<returns>True if this cache is watching the given memolist, else false.</returns>
        public bool IsWatching(MemoList list)
        {
            bool watchingList;
            // The lock gives a consistent answer while StartWatching or StopWatching runs, but the
            // result can be stale as soon as it is returned.
            lock (_Watchers)
            {
                watchingList = _Watchers.Contains(list);
            }
            return watchingList;
        }

        ///<summary>
        /// Stops watching, which includes sending a StopWatch message to 
        /// the server when the last user of this MemoQueueCache stops watching this queue.
        /// </summary>
        /// <param name="list">The memolist that is requesting you to stop
        /// watching for it.</param>
        internal void StopWatching(MemoList list)
        {
            try
            {
                TraceTopics.Statistics.status("Invoked.");
                lock (_Watchers)
                {
                    //Check to see if the watchers list contains the requesting list.
                    if (!_Watchers.Contains(list))
                    {
                        // Stopping a list that never started, or stopping it twice, throws instead
                        // of being ignored.
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // The list is removed before any server call, so it stays unregistered even if
                    // the stop request below throws.
                    _Watchers.Remove(list);

                    //If there are no watchers left tell the server to stop watching us.
                    if (_Watchers.Count == 0)
                    {
                        lock (_MemoList)
                        {
                            // The memos are cleared before the stop request and regardless of its
                            // outcome. This keeps a later first StartWatching, which appends
                            // without de-duplicating, from doubling memos.
                            _MemoList.Clear();
                        }
                        // With the connection not up, the stop request is skipped and only traced;
                        // local state is already reset, so the call still succeeds.
                        if (_Session.ConnectionState != ConnectionState.Up)
                        {
                            TraceTopics.Statistics.status(
                                "Session.ConnectionState is not Up. Session is in the disconnected state");
                        }
                        else
                        {
                            // Sent with the same settings as the start request; a server error
                            // propagates to the caller after local state has already been reset.
                            _Session.SendMessageAndThrowIfError<MemoStopWatchRequest, MemoStopWatchResponse>(
                                new MemoStopWatchRequest() {WatchSettings = BuildWatchSettings()});
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Converts a Memo into a create request addressed to the given users and workgroups. The
        /// local cache is left unchanged; it changes only when HandleMemo receives the memo.
        /// </summary>
        internal void CommitMemo(IEnumerable<string> userIDs, IEnumerable<string> workgroupIDs, Memo memo)
        {
            TraceTopics.Statistics.status("Invoked.");
            try
            {
                
                //Add the icon if it isn't null
                string iconString;
                // The icon is saved into a memory stream and sent as base64; a memo without an
                // icon sends string.Empty.
                if(memo.Icon != null)
                {
                    using(var stream = new System.IO.MemoryStream())
                    {
                        memo.Icon.Save(stream);
                        iconString = System.Convert.ToBase64String(stream.ToArray());
                    }
                }
                else
                {
                    iconString = string.Empty;
                }
                //Create the destinations for this request
                var memoRecipients = new List<Internal.Messages.MemoRecipient>();
                // Both userIDs and workgroupIDs must be non-null, since foreach over null throws.
                // Users are listed before workgroups, and an empty sequence simply adds no
                // recipients of that type.
                foreach(string currentUserId in userIDs)
                {
                    memoRecipients.Add(new Internal.Messages.MemoRecipient()
                        {
                            RecipientId = currentUserId, 
                            RecipientType = MemoRecipientTypeEnum.User, 
                            //Always leave this empty
                            DisplayName = string.Empty
                        });
                }
                foreach(string currentWorkgroupId in workgroupIDs)
                {
                    memoRecipients.Add(new Internal.Messages.MemoRecipient()
                        {
                            RecipientId = currentWorkgroupId, 
                            RecipientType = MemoRecipientTypeEnum.Workgroup, 
                            //Always leave this empty
                            DisplayName = string.Empty
                        });
                }
                // The MemoData mirrors the memo's fields; a null sound file or URL becomes
                // string.Empty, and the expiration is turned into a string by Conversions.
                _Session.SendMessageAndThrowIfError<MemoCreateRequest, MemoCreateResponse>(
                    new MemoCreateRequest()
                        {
                            MessageData = new MemoData()
                                {
                                    AlertSetId = memo.AlertSetId,
                                    MemoRecipients = memoRecipients,
                                    SenderId = memo.SenderId,
                                    SenderDisplayName = memo.SenderDisplayName,
                                    CanExpire = memo.CanExpire,
                                    Expiration = Conversions.ConvertDateTimeToString(memo.Expiration),
                                    Icon = iconString,
                                    AllowEditing = memo.IsEditable,
                                    MessageId = memo.MessageId,
                                    MessageName = memo.MessageName,
                                    MessageText = memo.MessageText,
                                    PopupType = memo.PopupType,
                                    Sound = memo.SoundFile ?? string.Empty,
                                    Url = memo.Url ?? string.Empty
                                },
                            SendToAlertSetSubscribers = memo.SendToAlertSetSubscribers
                        });
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Only asks the server to delete by id. The cached memo stays in the list until
        /// HandleMemoDeleted processes the matching delete event.
        /// </summary>
        internal void DeleteMemo(string messageId)
        {
            TraceTopics.Statistics.status("Invoked.");
            try
            {
                _Session.SendMessageAndThrowIfError<MemoDeleteRequest, MemoDeleteResponse>(
                    new MemoDeleteRequest(){MessageId = messageId});
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Applies one pushed memo. When Memo.CreateMemo returns null, the memo is dropped with no
        /// cache change and no events.
        /// </summary>
        internal void HandleMemo(MemoData messageData, bool sendToAlertSetSubscribers)
        {
            using (TraceTopics.Statistics.scope("HandleMemo, InstanceId: {}, WatchType: {}", _InstanceId, _WatchType))
            {
                try
                {
                    Memo memo = Memo.CreateMemo(_Session, messageData, sendToAlertSetSubscribers);

                    if (memo == null)
                    {
                        return;
                    }

                    // Records whether a memo with the same id was already cached, which decides
                    // between a changed and an added event.
                    bool found = false;
                    lock (_MemoList)
                    {
                        // A single pass removes both the older copy of the same id and any expired
                        // memos. For example, cache [A, B(expired), C] receiving A becomes [C, A],
                        // and watchers get OnMemoChanged.
                        _MemoList.RemoveAll(delegate(Memo curMemo)
                                            {
                                                if (curMemo.MessageId == memo.MessageId)
                                                {
                                                    TraceTopics.Statistics.note(
                                                        "HandleMemo updating memo:{} in the queue",
                                                        memo.MessageId);
                                                    TraceTopics.Statistics.verbose(
                                                        "HandleMemo {}old message:{} {}new message:{}",
                                                        Environment.NewLine, curMemo.MessageText,
                                                        Environment.NewLine, memo.MessageText);
                                                    found = true;
                                                    return true;
                                                }
                                                if (curMemo.IsExpired)
                                                {
                                                    TraceTopics.Statistics.note(
                                                        "GetMemos removing expired memo:{} from the queue",
                                                        curMemo.MessageId);
                                                    return true;
                                                }
                                                return false;
                                            });
                        if (!found)
                        {
                            TraceTopics.Statistics.note("HandleMemo adding memo:{} to the queue", memo.MessageId);
                            TraceTopics.Statistics.verbose("HandleMemo adding memo text:{}", memo.MessageText);
                        }
                        // Added in both cases; for an update this replaces the copy removed above.
                        _MemoList.Add(memo);
                    }

                    // Events are raised after the memo lock is released, and each watcher gets its
                    // own MemoEventArgs.
                    foreach (MemoList watcher in _Watchers)
                    {
                        if (found)
                        {
                            watcher.OnMemoChanged(new MemoEventArgs(memo));
                        }
                        else
                        {
                            watcher.OnMemoAdded(new MemoEventArgs(memo));
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies one pushed deletion by message id and tells the watchers only if that id was
        /// cached.
        /// </summary>
        internal void HandleMemoDeleted(string messageId)
        {
            using (TraceTopics.Statistics.scope("HandleMemoDeleted, InstanceId: {}, WatchType: {}", _InstanceId, _WatchType))
            {
                try
                {
                    // A null or empty id is logged as an error and ignored, with no pruning and no
                    // events.
                    if (String.IsNullOrEmpty(messageId))
                    {
                        TraceTopics.Statistics.error("HandleMemoDeleted consuming no name memo");
                        return;
                    }
                    TraceTopics.Statistics.note("HandleMemoDeleted: {}", messageId);
                    // Set inside the predicate; if the id occurred more than once, it ends up
                    // holding the last matching memo.
                    Memo deleted = null;
                    lock (_MemoList)
                    {
                        _MemoList.RemoveAll(delegate(Memo curMemo)
                                            {
                                                if(curMemo.MessageId == messageId)
                                                {
                                                    TraceTopics.Statistics.note("HandleMemoDeleted removing memo:{} from the queue", messageId);
                                                    deleted = curMemo;
                                                    return true;
                                                }
                                                if (curMemo.IsExpired)
                                                {
                                                    TraceTopics.Statistics.note("GetMemos removing expired memo:{} from the queue", curMemo.MessageId);
                                                    return true;
                                                }
                                                return false;
                                            } );
                    }
                
                    // An id that is not cached raises no event, even though expired memos may have
                    // been pruned silently in the same pass.
                    if (deleted != null)
                    {
                        //if found, call OnMemoDeleted on the watching lists
                        foreach (MemoList watcher in _Watchers)
                        {
                            watcher.OnMemoDeleted(new MemoEventArgs(deleted));
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        #endregion Internal Methods

        /// <summary>
        /// Builds the settings for both the start and the stop request, so they match. An unknown
        /// watch type throws ArgumentOutOfRangeException, which StartWatching and StopWatching
        /// trace and rethrow.
        /// </summary>
        private MemoWatchSettings BuildWatchSettings()
        {
            var settings = new MemoWatchSettings();

            settings.AlertSetId = _AlertSetId;
            switch (_WatchType)
            {
                case MemoWatchType.MyMemos:
                    settings.WatchType = MemoMessageWatchTypeEnum.MyMemos;
                    break;
                case MemoWatchType.GeneralMemos:
                    settings.WatchType = MemoMessageWatchTypeEnum.General;
                    break;
                case MemoWatchType.AlertMemos:
                    settings.WatchType = MemoMessageWatchTypeEnum.Alerts;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return settings;
        }

        /// <summary>
        /// Writes each cached memo's id and text at verbose level, or a single line when the list
        /// is empty, holding the memo lock throughout.
        /// </summary>
        private void TraceMemoList()
        {
            lock (_MemoList)
            {
                if (_MemoList.Count > 0)
                {
                    foreach (Memo m in _MemoList)
                    {
                        TraceTopics.Statistics.verbose("{}: {}", m.MessageId, m.MessageText);
                    }
                }
                else
                {
                    TraceTopics.Statistics.verbose("MemoList is empty.");
                }
            }
        }
    }
}
