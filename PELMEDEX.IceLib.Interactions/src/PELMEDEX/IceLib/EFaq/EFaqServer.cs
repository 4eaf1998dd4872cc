/*
 * Sends e-FAQ queries for one server over the session and returns parsed results, either
 * synchronously or through an async task tracker. Query and QueryAsync both trace and check their
 * arguments, and both end in QueryImpl. QueryImpl builds a request message in a fixed field order,
 * sends it, and wraps the XML reply in EFaqQueryResults. On the async path the inputs go into a
 * state object: the perform step writes the results into it, and the completion step reads them
 * back into event args. The name and topics come from the shared EFaqServerCache, and request ids
 * come from a counter shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// Represents an e-FAQ server.
    /// </summary>
    public class EFaqServer
    {
        /// <summary>
        /// Carries one async call's inputs and output between QueryAsync, QueryAsyncPerformTask and
        /// QueryAsyncCompleted. The entry-id constructor fills only _EntryIds and
        /// _CompletedCallback. The query constructor fills only the query, topics, options and
        /// query callback, leaving the other fields at their defaults.
        /// </summary>
        private class AsyncEFaqServerState : AsyncTaskState
        {
            public AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<EFaqQueryCompletedEventArgs> _QueryCompletedCallback;
            public IEnumerable<string> _EntryIds;
            
            public readonly string _QueryString;
            public readonly IEnumerable<EFaqTopic> _Faqs;
            public readonly EFaqQueryOptions _Options;

            /// <summary>
            /// Written by the perform step and read by the completion step; it stays null if
            /// QueryImpl throws.
            /// </summary>
            public EFaqQueryResults _EFaqQueryResultsReturn;

            public AsyncEFaqServerState(IEnumerable<string> entryIds, long taskId,
                AsyncCompletedEventHandler completedCallback, object userState)
                :base(taskId, userState)
            {
                _EntryIds = entryIds;
                _CompletedCallback = completedCallback;
            }

            public AsyncEFaqServerState(string queryString, 
                    IEnumerable<EFaqTopic> faqs, EFaqQueryOptions options, 
                    long taskId, 
                    EventHandler<EFaqQueryCompletedEventArgs> completedCallback, object userState)
                :base(taskId, userState)
            {
                _QueryString = queryString;
                _Faqs = faqs;
                _Options = options;
                _QueryCompletedCallback = completedCallback;
            }
        }

        readonly EFaqServerCache _EFaqServerCache;
        readonly AsyncTaskTracker<AsyncEFaqServerState> _AsyncTaskTracker;

        /// <summary>
        /// Written first in every request, ahead of the fields that follow.
        /// </summary>
        readonly ushort _StreamingVersion = 1;

        /// <summary>
        /// Used only in trace output, to tell this wrapper's log lines apart from those of other
        /// wrappers.
        /// </summary>
        readonly InstanceId _InstanceId = new InstanceId();

        internal EFaqServer(EFaqServerCache eFaqServerCache)
        {
            _EFaqServerCache = eFaqServerCache;
            // Tasks are tracked against the session that is current when this wrapper is
            // constructed.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncEFaqServerState>(
                _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session);
        }

        internal EFaqServerCache EFaqServerCache
        {
            get
            {
                return _EFaqServerCache;
            }
        }

        /// <summary>
        /// Gets the name of this e-FAQ service.
        /// </summary>
        public string Name 
        {
            get { return _EFaqServerCache.Name; }
        }

        /// <summary>
        /// Gets the set of e-FAQ Topics local to this e-FAQ Service that are 
        /// accessible to the currently-logged-in user.
        /// </summary>
        public ReadOnlyCollection<EFaqTopic> FaqTopics
        {
            // AsReadOnly wraps the cache's current list without copying it. If the cache later
            // replaces its list, a view taken earlier keeps showing the old one.
            get { return _EFaqServerCache.FaqTopics.AsReadOnly(); }
        }

        #region External Methods

        /// <summary>
        /// Shared by the sync and async paths. It does no argument checks of its own, so callers
        /// must run the null guards first.
        /// </summary>
        private EFaqQueryResults QueryImpl(string query, IEnumerable<EFaqTopic> faqs, 
            EFaqQueryOptions options)
        {
            // make sure the session is still active
            Session session = _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session;
            // The session check runs before the message is built or a request id is taken.
            session.CheckSession();

            // and ask the Core to give me a message to send out
            Message message = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_EFaqQuery);
            
            // and write out the properties!

            // write out the streaming version
            message.Payload.Writer.Write(_StreamingVersion);

            // Fields are written in a fixed order that the receiver must read back in the same
            // order: version, query, server name, request id, minimum grade, score threshold, mode
            // as an int, maximum results, topic count, then the topics. Reordering them or
            // changing a type changes the format.
            message.Payload.Writer.Write(query);

            message.Payload.Writer.Write(_EFaqServerCache.Name);

            // Every call takes a new id, and it is traced at status level so the request can be
            // followed in the logs.
            string eFaqQueryId = NextRequestId;
            TraceTopics.Interactions.status("EFaqQueryId='{}'", eFaqQueryId);

            message.Payload.Writer.Write(eFaqQueryId);

            message.Payload.Writer.Write(options.MinimumGrade);

            message.Payload.Writer.Write(options.ScoreThreshold);

            // The public mode is mapped to its internal code before it is written; an unmapped
            // value is sent as EFaqQueryModeNone.
            int internalEFaqQueryMode = (int)ToInternalEFaqQueryMode(options.QueryMode);
            message.Payload.Writer.Write(internalEFaqQueryMode);

            message.Payload.Writer.Write(options.MaximumResults);

            // faqs is enumerated twice, once to count and once to write. It must yield the same
            // topics both times, or the count sent will not match the names that follow it.
            int numFaqs = 0;
            foreach(EFaqTopic eFaq in faqs)
            {
                numFaqs++;
            }
            message.Payload.Writer.Write(numFaqs);

            foreach (EFaqTopic eFaq in faqs)
            {
                message.Payload.Writer.Write(eFaq.Name);
                // Each topic name is followed by an int 0, which completes that topic's two-field
                // record.
                message.Payload.Writer.Write(0);
            }

            // and send out the message!
            Message responseMessage = session.SendMessageAndThrowIfError(message);

            string xml;
            
            // Receive the response message (XML)
            xml = responseMessage.Payload.Reader.ReadString();
            // Parsing happens inside the constructor, so malformed reply XML surfaces as an
            // exception from this call.
            EFaqQueryResults queryResults = new EFaqQueryResults(_EFaqServerCache, 
                query, options, xml);

            return queryResults;
        }

        /// <summary>
        /// Performs a query of the server and returns the results.
        /// </summary>
        /// <param name="queryString">The query to be run.</param>
        /// <param name="faqs">The list of e-FAQ topics to be included in the query.</param>
        /// <param name="options">The options for the query.</param>
        /// <returns>An e-FAQ query results object.</returns>
        public EFaqQueryResults Query(string queryString, IEnumerable<EFaqTopic> faqs,
            EFaqQueryOptions options)
        {
            using (TraceContext.SessionIdFromSession(
                _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                // The topic list is formatted only when status tracing is on, which saves the
                // string work otherwise.
                if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Status))
                {
                    string faqsString = FaqTopicsToString(faqs);
                    TraceTopics.Interactions.status(
                        "queryString='{}', faqs='{}', options={}, InstanceId={}",
                        queryString, faqsString, options, _InstanceId);
                }

                try
                {
                    // The guards sit inside the try, so their failures are traced with this
                    // instance's id before being rethrown unchanged.
                    Guard.ArgumentNotNull(queryString, "queryString");
                    Guard.ArgumentCollectionMembersNotNull(faqs, "faqs");
                    Guard.ArgumentNotNull(options, "options");

                    EFaqQueryResults results = QueryImpl(queryString, faqs, options);

                    TraceTopics.Interactions.verbose("Returning: {}, InstanceId={}",
                        results.Xml, _InstanceId);

                    return results;
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous performance of querying the server.
        /// </summary>
        /// <param name="queryString">The query to be run.</param>
        /// <param name="faqs">The list of e-FAQ topics to be included in the query.</param>
        /// <param name="options">The options for the query.</param>
        /// <param name="completedCallback">Called when the query is completed.</param>
        /// <param name="userState">User state/context to be returned in the completed callback.</param>
        public void QueryAsync(string queryString, IEnumerable<EFaqTopic> faqs, EFaqQueryOptions options,
            EventHandler<EFaqQueryCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before any tracing so that every trace line for this call,
            // including guard failures, carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(
                _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Status))
                {
                    string faqsString = FaqTopicsToString(faqs);
                    TraceTopics.Interactions.status(
                        "queryString='{}', faqs='{}', options={}, InstanceId={}",
                        queryString, faqsString, options, _InstanceId);
                }

                try
                {
                    Guard.ArgumentNotNull(queryString, "queryString");
                    Guard.ArgumentCollectionMembersNotNull(faqs, "faqs");
                    Guard.ArgumentNotNull(options, "options");
                
                    AsyncEFaqServerState asyncState =
                        new AsyncEFaqServerState(queryString, faqs, options,
                            taskId, completedCallback, userState);
                    
                    // No query runs on this thread; the tracker is given the perform and
                    // completion steps to run for this state.
                    _AsyncTaskTracker.PerformTask(asyncState, QueryAsyncPerformTask, QueryAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        void QueryAsyncPerformTask(AsyncEFaqServerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(
                _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                
                try
                {
                    // The result is stored in the state instead of being returned, so that
                    // QueryAsyncCompleted can read it.
                    asyncState._EFaqQueryResultsReturn = QueryImpl(asyncState._QueryString,
                        asyncState._Faqs, asyncState._Options);
                
                    TraceTopics.Interactions.verbose("Returning: {}, InstanceId={}",
                        asyncState._EFaqQueryResultsReturn.Xml, _InstanceId);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    // Rethrown after tracing so the failure reaches whatever invoked the perform
                    // step.
                    throw;
                }
            }
        }

        void QueryAsyncCompleted(AsyncEFaqServerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(
                _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // If the query threw, the result passed here is null, and the args take whatever
                // Exception and Cancelled values the state holds.
                EFaqQueryCompletedEventArgs completedArgs = new EFaqQueryCompletedEventArgs(
                    asyncState._EFaqQueryResultsReturn, asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(asyncState._QueryCompletedCallback, this, completedArgs,
                    TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion
        
        #region Private Methods

        // Translate the wrapped enum to the internal code.
        static InternalEFaqQueryMode ToInternalEFaqQueryMode(EFaqQueryMode eFaqQueryMode)
        {
            // Maps each of the five public modes to its internal counterpart. Any other value is
            // traced as a warning and sent as EFaqQueryModeNone instead of throwing.
            switch (eFaqQueryMode)
            {
                case EFaqQueryMode.NaturalLanguage:
                    return InternalEFaqQueryMode.EFaqQueryModeNatural;
                case EFaqQueryMode.BooleanExpression:
                    return InternalEFaqQueryMode.EFaqQueryModeBoolean;
                case EFaqQueryMode.Wildcard:
                    return InternalEFaqQueryMode.EFaqQueryModeWildcard;
                case EFaqQueryMode.AutoDetect:
                    return InternalEFaqQueryMode.EFaqQueryModeAutoDetect;
                case EFaqQueryMode.FetchEntries:
                    return InternalEFaqQueryMode.EFaqQueryModeFetchEntries;
                default:
                    TraceTopics.Interactions.warning(
                        "Unknown internal enum value, defaulted to EFaqQueryModeNone.");
                    return InternalEFaqQueryMode.EFaqQueryModeNone;
            }
        }

        string NextRequestId
        {
            
            // Resets the counter to 0 once it reaches Int64.MaxValue, then increments it, so the
            // number restarts at 1 instead of wrapping. With the counter at its initial 1, the
            // first id is Session.<session id>.2.
            get
            {
                // NOTE: Used to protect against rollover, probably way overkill...
                Interlocked.CompareExchange(ref _NextRequestNumber, 0L, Int64.MaxValue);
                long req = Interlocked.Increment(ref _NextRequestNumber);
                Session session = _EFaqServerCache.EFaqServerListCache.InteractionsManager.Session;
                return string.Format("Session.{0}.{1}", session.SessionId, req);
            }
        }

        /// <summary>
        /// Builds a pipe-separated list of topic names for traces, for example A|B|[null] for two
        /// topics followed by a null one. It returns null when faqs itself is null, so it can run
        /// before the argument checks.
        /// </summary>
        private static string FaqTopicsToString(IEnumerable<EFaqTopic> faqs)
        {
            string strFaqs = null;
            if (faqs != null)
            {
                StringBuilder faqsBuilder = new StringBuilder();
                string strFaqsDelim = string.Empty;
                foreach (EFaqTopic eFaq in faqs)
                {
                    faqsBuilder.Append(strFaqsDelim);
                    faqsBuilder.Append(eFaq == null ? "[null]" : eFaq.Name);
                    strFaqsDelim = "|";
                }
                strFaqs = faqsBuilder.ToString();
            }
            return strFaqs;
        }

        #endregion

        /// <summary>
        /// Static, so every EFaqServer shares one sequence of request numbers; NextRequestId
        /// changes it only through Interlocked calls.
        /// </summary>
        static long _NextRequestNumber = 1;
    }
}
