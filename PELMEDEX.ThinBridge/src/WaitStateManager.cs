/*
 * Tracks outstanding requests by correlation ID so that responses read from the network reach
 * their callers. EnqueueMessage stamps each message with a fresh ID and stores a WaitState. The
 * reader thread takes the WaitState back with GetAndRemove and signals it, while the caller blocks
 * in GetResponse. ProcessWaitStates drains every pending entry at once, completing each with an
 * exception or the timeout message and queueing its callback. All table access locks the table
 * itself, so reader, callers and cleanup can run on different threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
    internal class WaitStateManager : IDisposable
    {
        /// <summary>
        /// Keys are boxed int correlation IDs and values are WaitState objects; the table also
        /// serves as the lock object.
        /// </summary>
        private readonly Hashtable _Waiting = new Hashtable();
        private JobGroup _JobGroup;
        private readonly IBridgeClientEvents _Events;

        private int _NextId;

        public WaitStateManager(JobGroup jobGroup, IBridgeClientEvents events)
        {
            _JobGroup = jobGroup;
            _Events = events;
        }

        public void ProcessWaitStates(Exception exception, DoWorkCallback waitStateCallbackJob)
        {
            TraceTopics.BridgeClient.verbose("Obtaining WaitState lock.");
            // Entries are copied and cleared under the lock, then signaled outside it, so the lock
            // is held only for the copy.
            var messageList = new List<WaitState>();
            lock(_Waiting)
            {
                TraceTopics.BridgeClient.verbose("Processing pending WaitStates.");
                foreach (var waitState in _Waiting.Values)
                {
                    messageList.Add((WaitState) waitState);
                }
                _Waiting.Clear();
            }

            foreach (WaitState waitState in messageList)
            {
                if (exception != null)
                {
                    TraceTopics.BridgeClient.verbose(
                        "Signaling wait for CorrelationID={} with exception {}, JobGroup InstanceId={}.",
                        waitState.CorrelationID,
                        exception.Message,
                        _JobGroup.InstanceId);
                    waitState.Exception = exception;
                }
                else
                {
                    TraceTopics.BridgeClient.verbose(
                        "Signaling wait for CorrelationID={} with timeout, JobGroup InstanceId={}.",
                        waitState.CorrelationID,
                        _JobGroup.InstanceId);
                    // A null exception means normal cleanup; each WaitState gets its own message,
                    // because TimeoutMessage builds a new one on each get.
                    waitState.Response = WaitState.TimeoutMessage;
                }

                waitState.SetEvent();

                if (waitState.Callback != null)
                {
                    TraceTopics.BridgeClient.note("Enqueuing Callback [CorrelationID={}, JobGroup InstanceId={}]", waitState.CorrelationID, _JobGroup.InstanceId);
                    _JobGroup.QueueJob(waitStateCallbackJob, waitState);
                }
            }
        }

        public void Add(int correlationId, WaitState waitState)
        {
            lock(_Waiting)
            {
                // Hashtable.Add throws on a duplicate key, so each correlation ID can be pending
                // only once.
                _Waiting.Add(correlationId, waitState);
            }
        }

        public void Remove(int correlationId)
        {
            lock(_Waiting)
            {
                if (_Waiting.ContainsKey(correlationId))
                {
                    _Waiting.Remove(correlationId);
                }
                else
                {
                    TraceTopics.BridgeClient.warning("Tried to remove WaitState for correlation ID of {}, but it did not exist.", correlationId);
                }
            }
        }
        
        public WaitState GetAndRemove(int correlationId)
        {
            WaitState waitStateValueToReturn = null;
            lock (_Waiting)
            {
                // ID 0 marks an event: it is never looked up and never warned about. A missing
                // nonzero ID logs a warning and returns null.
                if (correlationId != 0 && _Waiting.ContainsKey(correlationId))
                {
                    waitStateValueToReturn = (WaitState)_Waiting[correlationId];
                    _Waiting.Remove(correlationId);
                }
                else if (correlationId != 0)
                {
                    TraceTopics.BridgeClient.warning("Could not remove WaitState. CorrelationID = {}, ContainsKey={}", correlationId, _Waiting.ContainsKey(correlationId));
                }
            }
            return waitStateValueToReturn;
        }
        

        public void Dispose()
        {
            lock(_Waiting)
            {
                foreach (WaitState waitState in _Waiting.Values)
                {
                    // Each pending WaitState's event handle is closed and its entry dropped.
                    waitState.Dispose();
                }
                _Waiting.Clear();
            }
        }

        public IAsyncResult EnqueueMessage(Message message, AsyncCallback callback, object state)
        {
            // The counter starts at 0 and is incremented before use, so the first ID is 1 and 0
            // stays free to mean "no response expected".
            int nextId = GetNextId();
            message.SetCorrelationID(nextId);
            var waitState = new WaitState
                                {
                                    Callback = callback,
                                    State = state,
                                    CorrelationID = nextId,
                                };
            // A zero or negative override keeps the 60 s default. A positive one is clamped to
            // 60–300 s, plus 5 s padding above the default: 120000 gives 125000, 10000 gives 60000
            // and 600000 gives 305000.
            if (message.WaitTimeoutOverride > 0)
            {
                waitState.SetWaitTimeoutMilliseconds(message.WaitTimeoutOverride);
            }
            Add(nextId, waitState);
            return waitState;
        }

        public Message GetResponse(WaitState waitState)
        {
            // Returns without waiting when a response is already stored; a wait failed with an
            // exception has no Response, so it goes to the wait below, which returns at once.
            if (waitState.IsCompleted)
            {
                _Events.OnResponseReceived(waitState.Response);
                return waitState.Response;
            }

            if (waitState.Event.WaitOne(waitState.WaitTimeoutMilliseconds, false))
            {
                TraceTopics.BridgeClient.verbose("Wait signaled for CorrelationID={}", waitState.CorrelationID);
                if (waitState.Exception != null)
                {
                    // A disconnect exception stored by ProcessWaitStates is rethrown to the
                    // EndSend caller.
                    throw waitState.Exception;
                }
                _Events.OnResponseReceived(waitState.Response);
                return waitState.Response;
            }
            else
            {
                TraceTopics.BridgeClient.verbose("Wait timed out for CorrelationID={}", waitState.CorrelationID);
                // Removing the entry on timeout sends a late response down the pipeline's event
                // path. The caller gets the timeout message, not an exception, and
                // OnResponseReceived is not raised.
                Remove(waitState.CorrelationID);
                return WaitState.TimeoutMessage;
            }
        }

        private int GetNextId()
        {
            // Interlocked makes concurrent BeginSend calls get distinct IDs.
            return Interlocked.Increment(ref _NextId);
        }
    }
}
