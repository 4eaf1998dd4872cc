using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Class that represents an eFaq FAQ entry.
    /// </summary>
    public class EFaqEntry
    {

        #region AsyncEFaqEntryState

        private class AsyncEFaqEntryState : AsyncTaskState
        {
            private readonly AsyncCompletedEventHandler _CompletedCallback;
            public AsyncCompletedEventHandler CompletedCallback { get { return _CompletedCallback; } }

            public AsyncEFaqEntryState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }
        #endregion

        #region Attributes

        private readonly EFaqQueryResults _EFaqQueryResults;
        private readonly EFaqServerCache _EFaqServerCache;
        private static readonly Internal.PlainTextRenderer _PlainTextRenderer;
        private readonly AsyncTaskTracker<AsyncEFaqEntryState> _AsyncTaskTracker;

        private String _Id;
        private double _Grade;
        private String _Question;
        private String
            _QuestionAsPlainText;
        private String _Answer;
        private String _AnswerAsPlainText;


        #endregion

        #region Static Constructor

        static EFaqEntry()
        {
            // One renderer is shared by all entries; each use locks on it.
            _PlainTextRenderer = new PELMEDEX.IceLib.Internal.PlainTextRenderer();
            _PlainTextRenderer.WrapLines = false;
            _PlainTextRenderer.RemoveTrailingNewlines = true;
        }
        #endregion

        #region Constructor/Destructor

        internal EFaqEntry(EFaqQueryResults eFaqQueryResults)
        {
            _EFaqQueryResults = eFaqQueryResults;
            _EFaqServerCache = eFaqQueryResults.EFaqServer.EFaqServerCache;
            // Reads the session through a chain of references, so eFaqQueryResults and that chain
            // must be set up before an entry is created.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncEFaqEntryState>(_EFaqServerCache.EFaqServerListCache.InteractionsManager.Session);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets string associated with id.
        /// </summary>
        public string Id
        {
            get { return _Id; }
            internal set { _Id = value; }
        }

        /// <summary>
        /// Gets grade, between [0,1], that the answer fits the question.
        /// </summary>
        public double Grade
        {
            get { return _Grade; }
            internal set { _Grade = value; }
        }

        /// <summary>
        /// Gets string of question, if null in internal form then null is assigned.
        /// </summary>
        public string Question
        {
            get { return _Question; }
            // Clearing the cache makes the next QuestionAsPlainText render again from the new
            // text.
            internal set { _Question = value; _QuestionAsPlainText = null; }
        }

        /// <summary>
        /// Gets string of question where the HTML has been reduced to plain text with new lines,
        /// if null in internal form then null is assigned.
        /// </summary>
        public string QuestionAsPlainText
        {
            get
            {
                // Rendered lazily once and cached; two threads may both render, which is harmless
                // as the result is the same.
                if (_QuestionAsPlainText == null)
                {
                    // The shared renderer is locked because all entries use it.
                    lock (_PlainTextRenderer) _QuestionAsPlainText = _PlainTextRenderer.Render(_Question).ToString();
                }
                return _QuestionAsPlainText;
            }
        }

        /// <summary>
        /// Gets string of answer, if null in internal form then null is assigned.
        /// </summary>
        public string Answer
        {
            get { return _Answer; }
            internal set { _Answer = value; _AnswerAsPlainText = null; }
        }

        /// <summary>
        /// Gets string of answer where the HTML has been reduced to plain text with new lines,
        /// if null in internal form then null is assigned.
        /// </summary>
        public string AnswerAsPlainText
        {
            get
            {
                if (_AnswerAsPlainText == null)
                {
                    lock (_PlainTextRenderer) _AnswerAsPlainText = _PlainTextRenderer.Render(_Answer).ToString();
                }
                return _AnswerAsPlainText;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Marks the eFAQ entry as one that the user has used.
        /// </summary>
        private void MarkAsUsedImpl()
        {
            // The write order below is the message layout: version, server name, entry id, query
            // id. Changing it requires the reader to change too.
            Session session = _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session;
            // Fails before building the message when the session is not usable.
            session.CheckSession();
            PELMEDEX.ThinBridge.Message message = session.CreateMessage(ResponseType.EFaqEntryIUsed);
            message.Payload.Writer.Write(_StreamingVersion);
            message.Payload.Writer.Write(_EFaqServerCache.Name);
            message.Payload.Writer.Write(_Id);
            message.Payload.Writer.Write(_EFaqQueryResults.QueryId);
            session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Marks the eFAQ entry as one that the user has used.
        /// </summary>
        public void MarkAsUsed()
        {
            // The task id only tags trace output on this synchronous path.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                    try
                    {
                        MarkAsUsedImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Interactions.exception(e);
                        throw;
                    }
                }
        }

        /// <summary>
        /// Marks the eFAQ entry as one that the user has used.
        /// </summary>
        /// <param name="completedCallback">Method to be executed when the operation is complete.</param>
        /// <param name="userState">User state.</param>
        public void MarkAsUsedAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    AsyncEFaqEntryState asyncState = new AsyncEFaqEntryState(taskId, completedCallback, userState);
                    // MarkAsUsedImpl runs in the background; failures reach the callback through
                    // asyncState.Exception instead of being thrown to the caller.
                    _AsyncTaskTracker.PerformTask(asyncState, MarkAsUsedAsyncPerformTask, MarkAsUsedAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        private void MarkAsUsedAsyncPerformTask(AsyncEFaqEntryState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    MarkAsUsedImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    // The rethrow lets the tracker capture the exception for the completion step.
                    throw;
                }
            }
        }

        private void MarkAsUsedAsyncCompleted(AsyncEFaqEntryState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // A failure inside the user callback is handled by SafeRaise and not thrown back
                // into the tracker.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }
        #endregion

        #region Private Attributes

        private readonly Internal.InstanceId _InstanceId = new PELMEDEX.IceLib.Internal.InstanceId();
        /// <summary>
        /// Sent as the first field of every message; bump only together with the server's parser.
        /// </summary>
        private readonly UInt16 _StreamingVersion = 1;
        #endregion
    }
}
