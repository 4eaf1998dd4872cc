/*
 * Keeps a table of recorder policy apply progress, one entry per policy type, and passes each
 * change on to registered PolicyApplyProgress watchers. The first StartWatching call sends a
 * start-watch request over the session, fills the table from the response's current progress and
 * subscribes to progress events. HandleProgressEvent then replaces the entry for each event's
 * policy type and calls OnUpdated on every watcher. When StopWatching removes the last watcher,
 * the event handler is deregistered and a stop-watch request is sent. Both watcher methods run
 * under a lock on the m_watchers list.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
    class PolicyApplyProgressCache
    {
        /// <summary>
        /// Returns the live dictionary itself, so callers see later changes made by events and by
        /// StartWatching.
        /// </summary>
        public Dictionary<ERecorderPolicyType, ProgressState> States { get { return m_states; } }

        /// <summary>
        /// Only the session is kept from the manager; nothing is sent to the server until the first
        /// watcher arrives.
        /// </summary>
        public PolicyApplyProgressCache(QualityManagementManager mgr)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                m_session = mgr.Session;
            }
        }


        //fyi this method requires that the m_watchers queue be locked whle it iterates states
        //so the necessary operations on states should be done while watchers is locked.  (eg start/stop watching)
        private void HandleProgressEvent(object sender, MessageReceivedEventArgs e)
        {
            // Only the policy-progress event ID is handled; any other ID falls through the switch
            // with no effect.
            switch (e.Message.EventID)
            {
                case InternalThinSessionEventIds.eThinSessionEvt_RecorderPolicyProgress:
                    //grab values from event
                    PolicyApplyProgressEvent progressEvent = new PolicyApplyProgressEvent(e.Message.Payload.Reader);
                    // An event replaces the whole stored state for its policy type; types with no
                    // event keep their snapshot values.
                    ProgressState state = new ProgressState(progressEvent);

                    //update our current list
                    m_states[progressEvent.type] = state;

                    //show to watchers
                    lock (m_watchers)
                    {
                        var args = new PolicyApplyProgress.UpdateEventArgs(state);
                        // The list is copied before iterating. A watcher's OnUpdated that calls
                        // StopWatching re-enters the same lock on this thread, and removing from
                        // the list while ForEach walks it would throw.
                        new List<PolicyApplyProgress>(m_watchers).ForEach(x => x.OnUpdated(args));
                    }
                    break;
            }
        }

        internal void StartWatching(PolicyApplyProgress progress)
        {
            lock (m_watchers)
            {
                using (TraceTopics.QualityManagement.scope())
                {
                    m_watchers.Add(progress);

                    // Only the change from zero to one watcher sends the request and registers the
                    // handler. With watchers A then B, A's call does the server round trip, while
                    // B is only added and reads the existing States.
                    if (m_watchers.Count == 1)
                    {
                        PolicyProgressStartWatchResponse response;
                        try
                        {
                            //create request
                            PELMEDEX.ThinBridge.Message requestMessage =
                                m_session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStartWatch);
                            PolicyProgressStartWatchRequest request =
                                new PolicyProgressStartWatchRequest();
                            request.serialize(requestMessage.Payload.Writer);

                            //get response
                            PELMEDEX.ThinBridge.Message responseMessage =
                                m_session.SendMessage(requestMessage);
                            response =
                                new PolicyProgressStartWatchResponse(responseMessage.Payload.Reader);
                        }
                        catch
                        {
                            //take the watcher back out so a later watcher sends the request again
                            m_watchers.Remove(progress);
                            throw;
                        }

                        //record states while we prepare to start watching for events
                        m_states.Clear();
                        // The earlier Clear drops entries left from a previous watch period. Each
                        // currentProgress entry then sets its type, and a later duplicate type
                        // overwrites an earlier one.
                        response.currentProgress.ForEach(x =>
                        {
                            TraceTopics.QualityManagement.verbose("Adding state: {}", x.type);
                            m_states[x.type] = new ProgressState(x);
                        });

                        //register for event
                        m_session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_RecorderPolicyProgress, HandleProgressEvent);
                    }
                }
            }
        }

        internal void StopWatching(PolicyApplyProgress progress)
        {
            lock (m_watchers)
            {
                using (TraceTopics.QualityManagement.scope())
                {
                    m_watchers.Remove(progress);
                    // Only the last watcher leaving triggers teardown; removing a watcher that is
                    // not in the list still reaches this check.
                    if (m_watchers.Count == 0)
                    {
                        // Event delivery to this cache is stopped before the server is told. If
                        // sending the stop request throws, the watcher is already removed and the
                        // handler deregistered.
                        m_session.DeregisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_RecorderPolicyProgress, HandleProgressEvent);

                        //create request
                        PELMEDEX.ThinBridge.Message requestMessage =
                            m_session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyProgressStopWatch);
                        PolicyProgressStopWatchRequest request =
                            new PolicyProgressStopWatchRequest();
                        request.serialize(requestMessage.Payload.Writer);

                        //send request
                        PELMEDEX.ThinBridge.Message responseMessage =
                            m_session.SendMessage(requestMessage);
                        PolicyProgressStopWatchResponse response =
                            new PolicyProgressStopWatchResponse(responseMessage.Payload.Reader);
                    }
                }
            }
        }

        PELMEDEX.IceLib.Connection.Session m_session;

        /// <summary>
        /// Holds at most one state per policy type and is replaced wholesale on the first watcher.
        /// </summary>
        Dictionary<ERecorderPolicyType, ProgressState> m_states =
            new Dictionary<ERecorderPolicyType, ProgressState>();
        /// <summary>
        /// Also the lock object that orders watcher changes against event fan-out.
        /// </summary>
        List<PolicyApplyProgress> m_watchers = new List<PolicyApplyProgress>();
    }

}
