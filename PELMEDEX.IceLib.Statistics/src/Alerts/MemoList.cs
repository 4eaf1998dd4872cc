/*
 * Gives callers one memo queue, taken from a cache that the statistics manager looks up by watch
 * type and alert set id: reading its memos, starting and stopping watching, and committing and
 * deleting memos, each in a blocking and a callback form. Every public operation except GetMemos
 * opens the session trace context and calls a private Impl method that forwards to the cache; on
 * failure it logs the exception with this instance's id and rethrows. The Async forms get a task
 * id, pack their arguments into an AsyncMemoState, and give the tracker a perform step and a
 * completion step. The completion step turns the state's exception, cancellation flag and user
 * state into AsyncCompletedEventArgs for the caller's callback. The internal On methods raise
 * MemoAdded, MemoDeleted and MemoChanged with this list as sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Internal;

using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Both constructors are private, so instances come only from the three static factories; each
    /// factory fixes the watch type, and only the alert factory takes an alert set id from the
    /// caller.
    /// </summary>
    public class MemoList
    {
        /// <summary>
        /// Bound to the manager's session; it issues the task ids and runs each async operation's
        /// perform and completion steps.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncMemoState> _AsyncTaskTracker;

        /// <summary>
        /// Fetched once in the constructor by watch type and alert set id; every operation,
        /// including GetMemos, goes through it, and its Session feeds each trace context.
        /// </summary>
        private readonly MemoListCache _MemoListCache;

        private readonly MemoWatchType _WatchType;

        /// <summary>
        /// String.Empty for the my-memo and general-memo lists, which are built through the
        /// two-argument constructor.
        /// </summary>
        private readonly string _AlertSetId;

        /// <summary>
        /// Returns the cache's collection directly, with no trace scope or exception logging,
        /// unlike the other public operations.
        /// </summary>
        public ReadOnlyCollection<Memo> GetMemos()
        {
            return _MemoListCache.GetMemos();
        }

        public MemoWatchType WatchType
        {
            get { return _WatchType; }
        }

        public string AlertSetId
        {
            get { return _AlertSetId; }
        }

        /// <summary>
        /// Created per MemoList and written into every exception log and every SafeRaise call, so
        /// log entries can be tied to this instance.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        
        /// <summary>
        /// Only the manager is null-checked; alertSetID goes to RetrieveCache unchecked. The cache
        /// is fetched before the tracker is built, so a failed lookup throws before any other field
        /// is set.
        /// </summary>
        private MemoList(StatisticsManager statisticsManager, MemoWatchType memoType, string alertSetID)
        {
            Guard.ArgumentNotNull(statisticsManager, "statisticsManager");

            _MemoListCache = statisticsManager.MemoQueueCache.RetrieveCache(memoType, alertSetID);
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncMemoState>(statisticsManager.Session);
            _WatchType = memoType;
            _AlertSetId = alertSetID;
        }

        /// <summary>
        /// Supplies String.Empty as the alert set id, so the my-memo and general-memo lists look up
        /// their cache with an empty id.
        /// </summary>
        private MemoList(StatisticsManager statisticsManager, MemoWatchType memoType)
            : this(statisticsManager, memoType, String.Empty)
        {
        }

        public static MemoList CreateAlertMemoList(StatisticsManager statisticsManager, string alertSetID)
        {
            return new MemoList(statisticsManager, MemoWatchType.AlertMemos, alertSetID);
        }

        public static MemoList CreateMyMemoList(StatisticsManager statisticsManager)
        {
            return new MemoList(statisticsManager, MemoWatchType.MyMemos);
        }
        public static MemoList CreateGeneralMemoList(StatisticsManager statisticsManager)
        {
            return new MemoList(statisticsManager, MemoWatchType.GeneralMemos);
        }



        /// <summary>
        /// Passes this instance itself, as IsWatching and StopWatching also do, so the cache is
        /// asked about the same object in each call.
        /// </summary>
        private void StartWatchingImpl()
        {
            _MemoListCache.StartWatching(this);
        }

        /// <summary>
        /// The session context is opened outside the trace scope so the status line and any
        /// exception log carry the session id; the bare throw rethrows the original exception with
        /// its stack trace.
        /// </summary>
        public void StartWatching()
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceTopics.Statistics.scope())
				{
					TraceTopics.Statistics.status("Invoked.");

					try
					{
						StartWatchingImpl();
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// The task id is created before the trace contexts, so the status line and any exception
        /// log written here carry it. The catch sees only failures in building the state or in
        /// PerformTask; the completion step later reads Exception and Cancelled from the state.
        /// </summary>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncMemoState state;
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Statistics.status("Invoked.");

					try
					{
						state = new AsyncMemoState(taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Reopens the session and task-id contexts from asyncState.TaskId, so its log lines match
        /// those written by StartWatchingAsync; the exception is rethrown to the tracker after
        /// logging.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Statistics.scope())
					{
						TraceTopics.Statistics.status("Invoked.");

						try
						{
							StartWatchingImpl();
						}
						catch (Exception ex)
						{
							TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
							throw;
						}

					}
				}
			}
        }

        /// <summary>
        /// Returns the caller's userState unchanged in the event args, so one callback can tell
        /// several requests apart; this list is the sender.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
				}
			}
        }
        
        /// <summary>
        /// Opens no trace scope and writes no status line; only a failure is logged before it is
        /// rethrown.
        /// </summary>
        public bool IsWatching()
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				try
				{
					return _MemoListCache.IsWatching(this);
				}
				catch (Exception ex)
				{
					TraceTopics.Statistics.exception(ex, "InstanceId={}", _InstanceId);
					throw;
				}
			}
        }

        /// <summary>
        /// Passes the same instance that StartWatchingImpl registered with the cache.
        /// </summary>
        private void StopWatchingImpl()
        {
            _MemoListCache.StopWatching(this);
        }

        /// <summary>
        /// Same tracing and rethrow pattern as StartWatching, forwarding to StopWatchingImpl
        /// instead.
        /// </summary>
        public void StopWatching()
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceTopics.Statistics.scope())
				{
					TraceTopics.Statistics.status("Invoked.");

					try
					{
						StopWatchingImpl();
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Uses the AsyncMemoState constructor that takes only the task id, callback and user
        /// state, since stopping needs no arguments.
        /// </summary>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncMemoState state;
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Statistics.status("Invoked.");

					try
					{
						state = new AsyncMemoState(taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Mirrors StartWatchingAsyncPerformTask, but calls StopWatchingImpl under the task id
        /// stored in the state.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Statistics.scope())
					{
						TraceTopics.Statistics.status("Invoked.");

						try
						{
							StopWatchingImpl();
						}
						catch (Exception ex)
						{
							TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
        }

        /// <summary>
        /// Builds the completion args from the state the same way as the other completion steps and
        /// raises the callback through SafeRaise.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
				}
			}
        }

        /// <summary>
        /// The enumerables are passed as given and are not copied here, so an async commit sees
        /// whatever they yield when the cache enumerates them.
        /// </summary>
        private void CommitMemoImpl(IEnumerable<string> userIDs, IEnumerable<string> workgroupIDs, Memo memo)
        {
            _MemoListCache.CommitMemo(userIDs, workgroupIDs, memo);
        }

        /// <summary>
        /// The guards run inside the try, so a null argument is logged with the instance id before
        /// the guard's exception is rethrown to the caller.
        /// </summary>
        public void CommitMemo(IEnumerable<string> userIDs, IEnumerable<string> workgroupIDs, Memo memo)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceTopics.Statistics.scope())
				{
					TraceTopics.Statistics.status("{}", memo.MessageId);

					try
					{
						Guard.ArgumentNotNull(userIDs, "users");
						Guard.ArgumentNotNull(workgroupIDs, "groups");
						Guard.ArgumentNotNull(memo, "memo");
						CommitMemoImpl(userIDs, workgroupIDs, memo);

					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}

			}
        }

        /// <summary>
        /// Arguments are checked on the calling thread, so a null argument throws here at once
        /// instead of being reported through the callback; the six-argument state constructor
        /// carries users, workgroups and memo to the perform step.
        /// </summary>
        public void CommitMemoAsync(IEnumerable<string> userIDs, IEnumerable<string> workgroupIDs, Memo memo, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncMemoState state;
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Statistics.status("{}", memo.MessageId);

					try
					{
						Guard.ArgumentNotNull(userIDs, "userIDs");
						Guard.ArgumentNotNull(workgroupIDs, "workgroupIDs");
						Guard.ArgumentNotNull(userIDs, "userIDs");
						Guard.ArgumentNotNull(memo, "memo");
						
						state = new AsyncMemoState(userIDs, workgroupIDs, memo, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, CommitMemoAsyncPerformTask, CommitMemoAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Reads back the UserIDs, WorkgroupIDs and Message that CommitMemoAsync stored; only that
        /// constructor fills all three.
        /// </summary>
        private void CommitMemoAsyncPerformTask(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Statistics.scope())
					{
						TraceTopics.Statistics.status("Invoked.");

						try
						{
							CommitMemoImpl(asyncState.UserIDs, asyncState.WorkgroupIDs, asyncState.Message);
						}
						catch (Exception ex)
						{
							TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
        }

        /// <summary>
        /// Uses the same completion pattern as the watch operations, so a commit failure or
        /// cancellation reaches the caller through eventArgs.
        /// </summary>
        private void CommitMemoAsyncCompleted(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
				}
			}
        }

        /// <summary>
        /// The cache deletes by message id alone; no watch type or alert set id is passed with it.
        /// </summary>
        private void DeleteMemoImpl(string messageID)
        {
            _MemoListCache.DeleteMemo(messageID);
        }

        /// <summary>
        /// Null and empty ids are rejected; for example, DeleteMemo("") throws before the cache is
        /// reached.
        /// </summary>
        public void DeleteMemo(string messageID)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceTopics.Statistics.scope())
				{
					TraceTopics.Statistics.status("{}", messageID);

					try
					{
						Guard.ArgumentNotNullOrEmptyString(messageID, "messageID");
						DeleteMemoImpl(messageID);
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}

			}
        }

        /// <summary>
        /// Validates the id before the state is built, so the perform step never gets a null or
        /// empty MessageID; the string constructor leaves Message, UserIDs and WorkgroupIDs null.
        /// </summary>
        public void DeleteMemoAsync(string messageID, AsyncCompletedEventHandler completedCallback, object userState)
        {
			long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncMemoState state;
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.Statistics.status("{}", messageID);

					try
					{
						Guard.ArgumentNotNullOrEmptyString(messageID, "messageID");

						state = new AsyncMemoState(messageID, taskId, completedCallback, userState);
						_AsyncTaskTracker.PerformTask(state, DeleteMemoAsyncPerformTask, DeleteMemoAsyncCompleted);
					}
					catch (Exception ex)
					{
						TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Reads only MessageID from the state, which DeleteMemoAsync filled through the string
        /// constructor.
        /// </summary>
        private void DeleteMemoAsyncPerformTask(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.Statistics.scope())
					{
						TraceTopics.Statistics.status("Invoked.");

						try
						{
							DeleteMemoImpl(asyncState.MessageID);
						}
						catch (Exception ex)
						{
							TraceTopics.Statistics.exception(ex, "MemoList InstanceId={}", _InstanceId);
							throw;
						}
					}
				}
			}
        }

        /// <summary>
        /// Raises the caller's callback through SafeRaise with this list as sender and the original
        /// userState.
        /// </summary>
        private void DeleteMemoAsyncCompleted(AsyncMemoState asyncState)
        {
			using (TraceContext.SessionIdFromSession(_MemoListCache.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Statistics, _InstanceId);
				}
			}
        }

        /// <summary>
        /// Raised through OnMemoAdded, which passes this list as sender and the instance id to
        /// SafeRaise.
        /// </summary>
        public event EventHandler<MemoEventArgs> MemoAdded;
        internal void OnMemoAdded(MemoEventArgs e)
        {
            EventHelper.SafeRaise(MemoAdded, this, e, TraceTopics.Statistics, _InstanceId);
        }

        /// <summary>
        /// Raised through OnMemoDeleted, using the same SafeRaise call as MemoAdded.
        /// </summary>
        public event EventHandler<MemoEventArgs> MemoDeleted;
        internal void OnMemoDeleted(MemoEventArgs e)
        {
            EventHelper.SafeRaise(MemoDeleted, this, e, TraceTopics.Statistics, _InstanceId);
        }

        /// <summary>
        /// Raised through OnMemoChanged, using the same SafeRaise call as MemoAdded.
        /// </summary>
        public event EventHandler<MemoEventArgs> MemoChanged;
        internal void OnMemoChanged(MemoEventArgs e)
        {
            EventHelper.SafeRaise(MemoChanged, this, e, TraceTopics.Statistics, _InstanceId);
        }

        /// <summary>
        /// Each constructor fills only the fields one operation reads and sets the rest to null, so
        /// a perform step must read just the properties its constructor set: commit reads UserIDs,
        /// WorkgroupIDs and Message, delete reads MessageID, and start and stop read none. TaskId,
        /// UserState, Exception and Cancelled come from AsyncTaskState; the completion steps read
        /// Exception and Cancelled, which nothing in this class sets.
        /// </summary>
        internal class AsyncMemoState : AsyncTaskState
        {
            /// <summary>
            /// Read by every completion step and passed to SafeRaise as the handler to call.
            /// </summary>
            private readonly AsyncCompletedEventHandler _CompletedCallback;

            public AsyncCompletedEventHandler CompletedCallback
            {
                get { return _CompletedCallback; }
            }

            private readonly Memo _Message;

            public Memo Message
            {
                get { return _Message; }
            }

            private readonly IEnumerable<string> _UserIDs;

            public IEnumerable<string> UserIDs
            {
                get { return _UserIDs; }
            }

            private readonly IEnumerable<string> _WorkgroupIDs;

            public IEnumerable<string> WorkgroupIDs
            {
                get { return _WorkgroupIDs; }
            }

            private readonly string _MessageID;

            public string MessageID
            {
                get { return _MessageID; }
            }

            /// <summary>
            /// Stores the memo and the callback; the recipients and the message id stay null.
            /// </summary>
            public AsyncMemoState(Memo memo, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _Message = memo;
                _UserIDs = null;
                _WorkgroupIDs = null;
                _MessageID = null;
            }

            public AsyncMemoState(IEnumerable<string> userIDs, IEnumerable<string> workgroupIDs, Memo memo, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _Message = memo;
                _UserIDs = userIDs;
                _WorkgroupIDs = workgroupIDs;
                _MessageID = null;
            }

            /// <summary>
            /// Built by StartWatchingAsync and StopWatchingAsync, whose perform steps need only the
            /// task id.
            /// </summary>
            public AsyncMemoState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _Message = null;
                _UserIDs = null;
                _WorkgroupIDs = null;
                _MessageID = null;
            }

            public AsyncMemoState(string messageID, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _MessageID = messageID;
                _Message = null;
                _UserIDs = null;
                _WorkgroupIDs = null;
            }
        }
    }
}
