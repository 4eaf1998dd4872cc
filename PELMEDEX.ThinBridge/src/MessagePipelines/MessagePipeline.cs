/*
 * Abstract base for a message connection over a NetworkAbstractionLayer. StartProcessing creates
 * the job group, the job helpers and the WaitStateManager, then starts an asynchronous read loop:
 * read a fixed-size BridgeHeader, check its version and payload size, read the payload, let the
 * subclass build a Message with GetMessageFromBytes, and route it to a pending WaitState by
 * correlation ID or to the message-received event before reading the next header. A read or parse
 * error ends the loop through StopReading, which queues a Disconnected job and fails every pending
 * wait. BeginSend registers a WaitState before sending, EndSend blocks on it, and writes are
 * serialized on the network layer's StreamLocker.
 */
using System;
using System.IO;

namespace PELMEDEX.ThinBridge.MessagePipelines
{
    internal abstract class MessagePipeline : IDisposable
    {
        /// <summary>
        /// Trace level that gates the full ToString dump of each message, on top of the one-line
        /// note that is always written.
        /// </summary>
        private const int _DebuggingMoreTraceLevel = 91;
        /// <summary>
        /// Checked against header.PayloadSize before the payload buffer is allocated, so an
        /// oversized header ends the read loop with MessageTooLargeException instead of allocating.
        /// </summary>
        private const int _MaximumBytesAllowed = Limits.PAYLOAD_SIZE; // 50 MB
        /// <summary>
        /// IsMessageVersionSupported accepts this version in addition to MessageVersion, so
        /// unencrypted frames are read on any pipeline.
        /// </summary>
        private const int _UnencryptedMessageVersion = Version.MSGVERSION_UNENCRYPTED;

        /// <summary>
        /// Compared against the version of every incoming header.
        /// </summary>
        protected int MessageVersion { get; set; }
        protected NetworkAbstractionLayer NetworkLayer { get; private set; }
        protected BufferMerger Merger { get; private set; }
        
        /// <summary>
        /// This field, _JobGroup and _MessageQueueJobs are null until StartProcessing runs, which
        /// is why Dispose checks each one for null.
        /// </summary>
        private WaitStateManager _WaitStateManager;
        private JobGroup _JobGroup;
        private MessageQueueJobs _MessageQueueJobs;
        private readonly IBridgeClientEvents _Events;
        /// <summary>
        /// Set first in Dispose; read callbacks check it so they stop starting new reads and skip
        /// exception tracing.
        /// </summary>
        private bool _Disposed;
        /// <summary>
        /// The default returns false, so traced payloads are not suppressed until a filter is
        /// installed.
        /// </summary>
        private Func<bool> _ShouldSuppressSensitiveDataTracingFunc = () => false;

        protected MessagePipeline(int messageVersion, NetworkAbstractionLayer networkLayer, IBridgeClientEvents events)
        {
            MessageVersion = messageVersion;
            NetworkLayer = networkLayer;
            _Events = events;
            Merger = new BufferMerger();
        }

        protected Func<bool> ShouldSuppressSensitiveDataTracingFunc
        {
            get { return _ShouldSuppressSensitiveDataTracingFunc; }
        }

        public void SetSuppressSensitiveDataTracingFilter(Func<bool> shouldSuppressSensitiveDataTracingFunc)
        {
            // Send calls this function every time it traces a payload, so it must not be null.
            _ShouldSuppressSensitiveDataTracingFunc = shouldSuppressSensitiveDataTracingFunc;
        }

        public virtual void Send(Message message)
        {
            Send(NetworkLayer.Stream, message);
        }
        
        public virtual void Send(Stream destinationStream, Message message)
        {
            // A nonzero correlation ID was stamped by BeginSend and marks a request that expects a
            // response; zero marks a one-way event.
            if (message.CorrelationID != 0)
            {
                TraceTopics.BridgeClient.note(
                    "Sending Request for  {} [{},{},{}]",
                    message.CorrelationID,
                    message.ObjectType,
                    message.ObjectID,
                    message.EventID);
                if (TraceTopics.BridgeClient.should_trace(_DebuggingMoreTraceLevel))
                {
                    TraceTopics.BridgeClient.note_at_level(
                        _DebuggingMoreTraceLevel,
                        "Request: {}", 
                        message.ToString());
                }
            }
            else
            {
                TraceTopics.BridgeClient.note(
                    "Sending Event [{},{},{}]",
                    message.ObjectType,
                    message.ObjectID,
                    message.EventID);
                if (TraceTopics.BridgeClient.should_trace(_DebuggingMoreTraceLevel))
                {
                    TraceTopics.BridgeClient.note_at_level(
                        _DebuggingMoreTraceLevel,
                        "Event: {}",
                        message.ToString());
                }
            }

            // The suppression filter is evaluated again on each traced send.
            if (MessageTracer.DefaultShouldTracePayload)
            {
                MessageTracer.TraceMessagePayload(
                    MessageTracer.MessageDirection.Out,
                    message.Payload.GetBytes(),
                    message.Payload.GetLength(),
                    message,
                    ShouldSuppressSensitiveDataTracingFunc());
            }
        }

        protected void PerformAfterSendProcessing(Message message)
        {
            // Raised only when a subclass calls this after its write.
            _Events.OnRequestSent(message);
        }

        protected virtual void StartReading()
        {
            using (TraceTopics.BridgeClient.scope())
            {
                // Set before the first read because StopReading does nothing while this flag is
                // false.
                NetworkLayer.ReadOperationRunning = true;
                StartReadingNextHeader();
            }
        }

        private void StartReadingNextHeader()
        {
            // Not starting a read after disposal is what ends the loop.
            if (_Disposed)
            {
                return;
            }
            // The buffer length is exactly the header size, and HasBytesAvailableException treats
            // any shorter read as a failure, so the whole header must arrive in one callback.
            var minimumBytesToRead = BridgeHeader.GetSize();
            byte[] buffer = new byte[minimumBytesToRead];
            ReadFromNetworkStreamAsync(buffer, HeaderBytesAvailable, null);
        }

        /// <summary>
        /// Every read in the loop goes through this virtual, so a subclass can intercept it.
        /// </summary>
        internal virtual void ReadFromNetworkStreamAsync(byte[] buffer, ReadFromStreamAsyncCallback callback, object state)
        {
            NetworkLayer.ReadFromNetworkStreamAsync(buffer, callback, state);
        }

        private void HeaderBytesAvailable(Exception exception, byte[] buffer, int bytesRead, object state)
        {
            Exception disconnectedException = null;

            // After disposal disconnectedException stays null, so the call below returns at once
            // and the loop ends without tracing.
            if (!_Disposed)
            {
                try
                {
                    if (!HasBytesAvailableException(exception, buffer, bytesRead, out disconnectedException))
                    {
                        var header = new BridgeHeader(buffer);
                        // The version is checked before the size, so a header with an unknown
                        // version is rejected whatever size it claims.
                        if (!IsMessageVersionSupported(header.Version))
                        {
                            disconnectedException = new VersionMismatchException(
                                                            header.Version, 
                                                            MessageVersion);
                        }
                        else if (header.PayloadSize > _MaximumBytesAllowed)
                        {
                            disconnectedException = new MessageTooLargeException(
                                                            header.PayloadSize,
                                                            _MaximumBytesAllowed);
                        }
                        else
                        {
                            // The header rides along as callback state so MessageBytesAvailable
                            // can check the version again and pass the header to
                            // GetMessageFromBytes.
                            var nextBytes = new byte[header.PayloadSize];
                            ReadFromNetworkStreamAsync(
                                nextBytes,
                                MessageBytesAvailable,
                                new MessageBytesAvailableData(header));
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any exception while parsing the header or starting the payload read becomes
                    // the disconnect reason.
                    disconnectedException = exc;
                }
            }

            // Called on every path; it returns immediately when no exception was recorded.
            StopReadingHeaderIfExceptionOccurred(disconnectedException);
        }

        private static bool HasBytesAvailableException(Exception exception, byte[] buffer, int bytesRead, out Exception disconnectedException)
        {
            // Checks run in order: a callback error first, then zero bytes as a closed peer, then
            // a short read; for example, 3 bytes into a 10-byte buffer gives
            // StreamReadException(3, 10).
            if (exception != null)
            {
                disconnectedException = exception;
                return true;
            }
            if (bytesRead == 0)
            {
                disconnectedException = new IOException("0 bytes read from network stream");
                return true;
            }
            if (bytesRead < buffer.Length)
            {
                disconnectedException = new StreamReadException(bytesRead, buffer.Length);
                return true;
            }
            disconnectedException = null;
            return false;
        }

        private void StopReadingHeaderIfExceptionOccurred(Exception disconnectedException)
        {
            if (disconnectedException == null)
            {
                return;
            }
            if (!_Disposed)
            {
                // ObjectDisposedException and IOException are not traced as exceptions here, but
                // they still reach StopReading below.
                if (!(disconnectedException is ObjectDisposedException))
                {
                    if (!(disconnectedException is IOException))
                    {
                        TraceTopics.BridgeClient.exception(disconnectedException);
                    }
                }
            }
            StopReading(disconnectedException);
        }

        private void StopReadingMessageIfExceptionOccurred(Exception disconnectedException)
        {
            if (disconnectedException != null)
            {
                if (!_Disposed)
                {
                    //Don't trace exception if the TBC has been disposed
                    if (!(disconnectedException is ObjectDisposedException))
                    {
                        // Unlike the header path, an IOException during a payload read is traced,
                        // with a note attached.
                        if (disconnectedException is IOException)
                        {
                            string msg = "Caught an IOException while not waiting for the next message";
                            TraceTopics.BridgeClient.exception(
                                disconnectedException,
                                msg);
                        }
                        else
                        {
                            TraceTopics.BridgeClient.exception(disconnectedException);
                        }
                    }
                }
                StopReading(disconnectedException);
            }
        }

        /// <summary>
        /// Virtual so a pipeline can change which header versions it accepts.
        /// </summary>
        protected virtual bool IsMessageVersionSupported(int messageVersion)
        {
            return (messageVersion == MessageVersion || messageVersion == _UnencryptedMessageVersion);
        }

        private void MessageBytesAvailable(Exception exception, byte[] buffer, int bytesRead, object state)
        {
            Exception disconnectedException = null;
            try
            {
                if (!_Disposed)
                {
                    // The state is the MessageBytesAvailableData created in HeaderBytesAvailable.
                    MessageBytesAvailableData messageBytesAvailableData = state as MessageBytesAvailableData;
                    BridgeHeader header = messageBytesAvailableData.BridgeHeader;
                    if (!HasBytesAvailableException(exception, buffer, bytesRead, out disconnectedException))
                    {
                        Message newMessage = null;
                        if (IsMessageVersionSupported(header.Version))
                        {
                            // The subclass can report a failure through the ref exception. If it
                            // returns null without setting one, neither branch below runs and no
                            // next header read is started.
                            newMessage = GetMessageFromBytes(header, buffer, ref disconnectedException);
                        }
                        else
                        {
                            TraceTopics.BridgeClient.warning("Unknown message header version byte");
                            disconnectedException = new IOException("Unknown message header version encountered.");
                        }

                        if (disconnectedException == null && newMessage != null)
                        {
                            // GetAndRemove returns null for correlation ID 0 and for IDs no longer
                            // pending, such as one removed after a timeout, so those messages go
                            // to the event path.
                            WaitState waitState = _WaitStateManager.GetAndRemove(newMessage.CorrelationID);
                            if (waitState != null)
                            {
                                OnReceiveResponse(waitState, newMessage);
                            }
                            else
                            {
                                OnReceiveEvent(newMessage);
                            }
                            // The next header is read only after dispatch, so messages are handled
                            // one at a time in arrival order.
                            StartReadingNextHeader();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                disconnectedException = exc;
            }
            // Outside the try, so exceptions thrown during dispatch also stop reading.
            StopReadingMessageIfExceptionOccurred(disconnectedException);
        }

        public abstract Message GetMessageFromBytes(BridgeHeader header, byte[] bytes, ref Exception disconnectedException);

        private void OnReceiveResponse(WaitState waitState, Message newMessage)
        {
            TraceTopics.BridgeClient.note(
                "Received Response to {} [{},{},{}]", 
                newMessage.CorrelationID, 
                newMessage.ObjectType, 
                newMessage.ObjectID, 
                newMessage.EventID);
            if (TraceTopics.BridgeClient.should_trace(_DebuggingMoreTraceLevel))
            {
                TraceTopics.BridgeClient.note_at_level(
                    _DebuggingMoreTraceLevel, 
                    "Response: {}", 
                    newMessage.ToString());
            }

            // Response is set before the event is signaled so a woken waiter sees it; IsCompleted
            // also tests Response for null.
            waitState.Response = newMessage;
            waitState.SetEvent();

            if (waitState.Callback != null)
            {
                TraceTopics.BridgeClient.note("Enqueuing Callback [CorrelationID={}, JobGroup InstanceId={}]", waitState.CorrelationID, _JobGroup.InstanceId);
                // The callback runs as a job on this pipeline's job group, not on the reader
                // thread.
                _JobGroup.QueueJob(_MessageQueueJobs.MessageQueueDoWorkWaitState, waitState);
            }
        }

        private void OnReceiveEvent(Message newMessage)
        {
            TraceTopics.BridgeClient.note("Received Event [{},{},{}, JobGroup InstanceId={}]", newMessage.ObjectType, newMessage.ObjectID, newMessage.EventID, _JobGroup.InstanceId);
            if (TraceTopics.BridgeClient.should_trace(_DebuggingMoreTraceLevel))
            {
                TraceTopics.BridgeClient.note_at_level(_DebuggingMoreTraceLevel, "Event: {}", newMessage.ToString());
            }
            OnMessageReceived(newMessage);
        }

        internal void StopReading(Exception disconnectedException)
        {
            using (TraceTopics.BridgeClient.scope())
            {
                // Because the flag is cleared at the end, later calls do nothing until
                // StartReading sets it again, so pending waits are failed once per read run.
                if (NetworkLayer.ReadOperationRunning)
                {
                    try
                    {
                        if (disconnectedException != null && _Events.HasDisconnectedSubscriber)
                        {
                            TraceTopics.BridgeClient.status("Enqueuing Disconnected Event");
                            // Queued on the shared pool rather than on this pipeline's job group.
                            MessageQueueWorkerPool.Instance.QueueJob(_MessageQueueJobs.DisconnectedDoWork, disconnectedException);
                        }

                        // With an exception, each pending wait fails with it; with null, each
                        // completes with the timeout message.
                        _WaitStateManager.ProcessWaitStates(disconnectedException, _MessageQueueJobs.MessageQueueDoWorkWaitState);
                    }
                    catch (Exception exc)
                    {
                        if (!_Disposed)
                        {
                            TraceTopics.BridgeClient.exception(exc, "Caught an unexpected exception");
                        }
                    }
                    // Cleared even when the processing above threw.
                    NetworkLayer.ReadOperationRunning = false;
                }
            }
        }

        public void StartProcessing()
        {
            // The job group is created first because both helpers take it, and reading starts last
            // so read callbacks find every field assigned.
            _JobGroup = MessageQueueWorkerPool.Instance.CreateJobGroup();
            _MessageQueueJobs = new MessageQueueJobs(_JobGroup, _Events);
            _WaitStateManager = new WaitStateManager(_JobGroup, _Events);
            StartReading();
        }

        public void CleanupPendingRequests()
        {
            // A null exception completes every pending request with the timeout message.
            _WaitStateManager.ProcessWaitStates(null, _MessageQueueJobs.MessageQueueDoWorkWaitState);
        }

        protected void OnMessageReceived(Message newMessage)
        {
            // Without a subscriber the event is dropped rather than queued.
            if (_Events.HasMessageReceivedSubscriber)
            {
                EventData data = new EventData(newMessage);
                TraceTopics.BridgeClient.note(
                    "Enqueuing Event ({}) [{},{},{}, JobGroup InstanceId={}]",
                    data.SequenceId,
                    newMessage.ObjectType, 
                    newMessage.ObjectID,
                    newMessage.EventID, 
                    _JobGroup.InstanceId);
                _JobGroup.QueueJob(_MessageQueueJobs.MessageQueueDoWorkEventData, data);
            }
        }

        public void Dispose()
        {
            // Set before anything is torn down so in-flight read callbacks see it and stop.
            _Disposed = true;
            if (_MessageQueueJobs != null)
            {
                _MessageQueueJobs.Dispose();
            }
            if (_JobGroup != null)
            {
                _JobGroup.Cancel();
            }
            if (_WaitStateManager != null)
            {
                _WaitStateManager.Dispose();
            }
            if (NetworkLayer != null)
            {
                NetworkLayer.Dispose();
            }
        }

        public IAsyncResult BeginSend(Message message, AsyncCallback callback, object state)
        {
            // The WaitState is registered and the correlation ID stamped before sending, so even
            // an immediate response finds its entry.
            IAsyncResult asyncResult = _WaitStateManager.EnqueueMessage(message, callback, state);
            Send(message);
            return asyncResult;
        }

        public Message EndSend(IAsyncResult asyncResult)
        {
            // A null result and a result of another type both raise ArgumentNullException.
            WaitState waitState = asyncResult as WaitState;
            if (waitState == null)
            {
                throw new ArgumentNullException("asyncResult");
            }
            return _WaitStateManager.GetResponse(waitState);
        }

        protected void WriteToNetworkLayer(Stream stream, params IBinaryWriterStreamer[] binaryWriterStreamers)
        {
            // The lock keeps merged writes from concurrent senders from interleaving on the
            // stream.
            lock(NetworkLayer.StreamLocker)
            {
                Merger.WriteMerged(stream, binaryWriterStreamers);
            }
        }

        protected void WriteToNetworkLayer(params IBinaryWriterStreamer[] binaryWriterStreamers)
        {
            lock (NetworkLayer.StreamLocker)
            {
                Merger.WriteMerged(NetworkLayer.Stream, binaryWriterStreamers);
            }
        }
    }
}
