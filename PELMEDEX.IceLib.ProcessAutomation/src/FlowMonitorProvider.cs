/*
 * Sends workflow monitoring requests to the server over the session taken from the given
 * ProcessManager. QueryRunningWorkflows starts a watch and StopRunningWorkflows ends one, both
 * through SendWorkflowWatchRequest, which differs only in the leading start/stop flag.
 * SearchForWorkflows sends a separate search query built from search settings. The public methods
 * log any exception to the ProcessAutomation trace topic and rethrow it, so callers still see the
 * failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class FlowMonitorProvider
    {
        // Message identifier of the monitor watch request.
        private const long MonitorWatchRequest = 661;
        // Message identifier of the monitor search query request.
        private const long MonitorSearchQueryRequest = 662;

        /// <loc desc="Constant" speech="no" />
        private const string WorkflowFilter =
            "<FILTER_DEF>\r\n" +
            "  <MONITORED_OBJECT>WORKFLOW</MONITORED_OBJECT>\r\n" +
            "  <PRIMARY_FILTER>\r\n" +
            "    <TYPE>WF_NAME</TYPE>\r\n" +
            "    <VALUE>*</VALUE>\r\n" +
            "  </PRIMARY_FILTER>\r\n" +
            "  <FILTER_DEF />\r\n" +
            "</FILTER_DEF>";

        private readonly ProcessManager _Manager;
        private readonly Session _Session;

        public FlowMonitorProvider(ProcessManager manager)
        {
            _Manager = manager;
            _Session = manager.Session;
        }

        /// <summary>
        /// Returns true only when the watch response carries an optional trailing boolean and that
        /// boolean is true; a response with nothing after its header gives false.
        /// </summary>
        public bool QueryRunningWorkflows(ProcessMonitorFilter filter, uint filterId)
        {
            try
            {
                _Session.CheckSession();
                Message runningWorkflowQueryResponse = SendWorkflowWatchRequest(true, filter, filterId);

                // Compares the stream position with its length to learn whether any bytes remain
                // unread, so that ReadBoolean is never called past the end of the payload.
                bool hasMoreMatches = runningWorkflowQueryResponse.Payload.Reader.BaseStream.Position < runningWorkflowQueryResponse.Payload.Reader.BaseStream.Length;
                bool isCompleteBecauseMoreMatches = hasMoreMatches && runningWorkflowQueryResponse.Payload.Reader.ReadBoolean();
                return isCompleteBecauseMoreMatches;
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex, "While starting process workflow watch");
                throw;
            }
        }

        public Message SearchForWorkflows(ProcessInstanceSearchSettings searchSettings, uint filterId)
        {
            try
            {
                _Session.CheckSession();
                // The payload holds, in order, a true flag, the caller's filter identifier and the
                // XML produced by the search settings.
                Message request = _Session.CreateMessage(MonitorSearchQueryRequest);

                string filterExpression = searchSettings.ToXml();

                request.Payload.Writer.Write(true);
                request.Payload.Writer.Write(filterId);
                request.Payload.Writer.Write(filterExpression);

                Message response = _Manager.Session.SendMessageAndThrowIfError(request);
                return response;
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex, "While starting process workflow watch");
                throw;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        internal void StopRunningWorkflows(ProcessMonitorFilter filter, uint filterId)
        {
            try
            {
                // Unlike the query and search methods, which call CheckSession, a stop on a
                // session that is not Up is only traced and skipped, so no request is sent.
                if (_Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.ProcessAutomation.status("Session.ConnectionState is not Up. Session is in the disconnected state.");
                    return;
                }

                SendWorkflowWatchRequest(false, filter, filterId);
            }
            catch (Exception ex)
            {
                TraceTopics.ProcessAutomation.exception(ex, "While stopping process workflow watch");
                throw;
            }
        }


        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private Message SendWorkflowWatchRequest(bool startingWatch, ProcessMonitorFilter filter, uint filterId)
        {
            var request = _Session.CreateMessage(MonitorWatchRequest);

            // The filter expression is built before anything is written, so a failure here leaves
            // the created request unsent.
            string filterExpression = filter.CreateFilterExpression();

            // Field order is start/stop flag, filter identifier, the fixed workflow-name filter
            // matching every name, then the caller's filter expression; the same layout serves
            // both starting and stopping.
            request.Payload.Writer.Write(startingWatch);
            request.Payload.Writer.Write(filterId);
            request.Payload.Writer.Write(WorkflowFilter);
            request.Payload.Writer.Write(filterExpression);

            return _Manager.Session.SendMessageAndThrowIfError(request);
        }
    }
}
