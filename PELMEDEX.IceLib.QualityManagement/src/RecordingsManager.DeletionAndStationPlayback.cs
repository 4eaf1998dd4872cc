using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// The <see cref="RecordingsManager"/> class handles recording operations. 
    /// When handling their own recordings, any user with the Record permission can retrieve a recording. 
    /// To perform operations on recordings that the user doesn't own, the user must have the Manage Recordings permission 
    /// (the owner then does not need the Record permission).
    /// </summary>
    /// <example>
    /// The following example shows how to retrieve a recording with an interaction ID of 150515.
    /// <code>
    /// sampleDataProvider.RecordingsManager.GetPlaybackUriForInteractionIdAsync(150515, delegate(object sender, GetPlaybackUriCompletedEventArgs e) {
    ///     if (null != e.Error)
    ///     {
    ///         ... deal with error condition ...
    ///     }
    ///     else if (e.Cancelled)
    ///     {
    ///         ... deal with cancellation case - normally not applicable ...
    ///     }
    ///     else 
    ///     {
    ///         ... Here's where you access the result. In this case, e.UriData contains the URI as a string for playing the recording.
    ///     }
    /// });
    /// </code>
    /// </example>
    public partial class RecordingsManager
    {
        #region public methods for RemoveRecordingAttributes
        private void RemoveRecordingAttributesImpl(string recordingId, IEnumerable<string> attributeNames)
        {
            // The trace scope surrounds validation as well, so argument failures are also logged
            // within this operation.
            using (TraceTopics.QualityManagement.scope())
            {
                try
                {
                    // If we haven't logged in then we're not ready to deal with this
                    _Session.CheckSession();

                    // The recording ID must be non-null and non-empty before any message is built.
                    Guard.ArgumentNotNullOrEmptyString(recordingId, "recordingId");
                    Guard.ArgumentNotNull(attributeNames, "attributeNames");
                    // This also rejects an empty list, so a request is never sent with no
                    // attribute names.
                    Guard.ArgumentCollectionNotNullOrEmpty(attributeNames, "attributeNames");
                    foreach (string attributeName in attributeNames)
                    {
                        // Each name is trimmed before the check, so a name made only of white
                        // space is rejected as if it were empty. A null entry is passed through as
                        // null and fails the same check. The error names the whole
                        // "attributeNames" parameter, not the single bad entry.
                        Guard.ArgumentNotNullOrEmptyString((null != attributeName) ? attributeName.Trim() : null, "attributeNames");
                    }

                    // Start the message setup
                    Message remoteMessage = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RemoveRecordingAttributes);

                    // Put our serialization markers in
                    // Unlike CTI and InformationStore services, the RS service uses using Ion 0.4 message markers.
                    BinaryWriter writer = new BinaryWriter(remoteMessage.Payload.Writer.BaseStream);
                    // This request is framed with Ion 0.4 start and end markers around the
                    // payload. The reader below expects the same framing, so both sides must
                    // change together.
                    writer.WriteMarkerStart();

                    writer.Write(recordingId);
                    // The whole attribute list goes out as one collection inside the same marker
                    // pair as the recording ID. The server reads the ID first and the list second,
                    // so keep that order.
                    writer.Write<string>(attributeNames);

                    writer.WriteMarkerEnd();

                    // send the message and get the response
                    Message responseMessage = _Session.SendMessageAndThrowIfError(remoteMessage);

                    // Start deserializing
                    BinaryReader reader = new BinaryReader(responseMessage.Payload.Reader.BaseStream);

                    // The status code sits inside its own marker block. That block must be closed
                    // before a second block can be read.
                    reader.ReadMarkerStart();

                    // Zero means success. Any other value means an error message follows in the
                    // response.
                    int result = reader.ReadInt32();

                    reader.ReadMarkerEnd();

                    // If it failed then throw the exception the server sent back
                    if (result != (int)RecordingManager.UpdateStatus.OK)
                    {
                        // On failure the server sends a second, separate marker block that holds
                        // only the error text. On success that block is absent, so it must be read
                        // only when the result is non-zero.
                        reader.ReadMarkerStart();
                        string exceptionMessage = reader.ReadString();
                        reader.ReadMarkerEnd();

                        throw new IceLibException(exceptionMessage);
                    }
                }
                catch(Exception e)
                {
                    // The exception is logged with the instance ID and then rethrown unchanged,
                    // keeping its original stack.
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Initiates the asynchronous removal of named attributes on a recording. The ID returned from the 
        /// GetPlaybackUriForInteractionIdAsync method or the GetPlaybackUriForStandAloneRecordingIdAsync identifies the recording.
        /// </summary>
        /// <param name="recordingId">The recording ID from GetPlaybackUriForInteractionIdAsync or GetPlaybackUriForStandAloneRecordingIdAsync.</param>
        /// <param name="attributeNames">A list of attribute names to remove.</param>
        /// <param name="completedCallback">The <see cref="EventHandler{T}"/> that handles the event raised as the operation completes.</param>
        /// <param name="userState">An object that is passed to the directory to identify the asynchronous request.</param>
        public void RemoveRecordingAttributesAsync(string recordingId, IEnumerable<string> attributeNames, EventHandler<AsyncCompletedEventArgs> completedCallback, Object userState)
        {
            // The task ID is made before entering the trace scopes, so every trace line for this
            // request, including the queueing itself, carries the same ID.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.QualityManagement.note("Removing recording attributes.  recordingId={}, InstanceId={}", recordingId, _InstanceId);

                    try
                    {
                        // The recording ID and the names are captured here and validated only when
                        // the task runs. Invalid arguments therefore reach the caller through the
                        // completion callback's Error, not as an exception from this call.
                        AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(recordingId, attributeNames, taskId, completedCallback, userState);
                        // The first delegate does the work and the second reports the outcome. The
                        // outcome carries any exception from the first through the state object.
                        _AsyncTaskTracker.PerformTask(state, new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(RemoveRecordingAttributesAsyncPerformTask), new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(RemoveRecordingAttributesAsyncCompleted));
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This runs on the tracker's worker. It rethrows after logging so the tracker can record
        /// the exception on the state for the completion step.
        /// </summary>
        private void RemoveRecordingAttributesAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.QualityManagement.scope())
                    {
                        TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                        try
                        {
                            // StringValue carries the recording ID and StringEnumerable carries
                            // the attribute names, as set by the constructor.
                            RemoveRecordingAttributesImpl(asyncState.StringValue, asyncState.StringEnumerable);
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void RemoveRecordingAttributesAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Exception, Cancelled and UserState are all copied from the state, so the
                    // caller's handler sees the failure raised by the worker.
                    AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // SafeRaise is given the trace topic and instance ID so that problems while
                    // raising the event are traced against this manager.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.QualityManagement, _InstanceId);
                }
            }
        }
        #endregion

        #region public methods for removing recordings

        /// <summary>
        /// Unlike attribute removal, this request uses no Ion markers. The count and the IDs are
        /// written straight to the payload writer, and the response is read the same way. The
        /// caller must pass a non-null, non-empty collection, because the count is read before
        /// anything is sent.
        /// </summary>
        private void DeleteRecordingsImpl(ICollection<string> recordingIds)
        {
            _Session.CheckSession();

            Message remoteMessage = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_DeleteRecordings);

            // The count goes ahead of the IDs so the server knows how many strings to read. For
            // three IDs the payload is 3 followed by the three strings in enumeration order.
            remoteMessage.Payload.Writer.Write(recordingIds.Count);

            foreach (string id in recordingIds)
            {
                remoteMessage.Payload.Writer.Write(id);
            }

            // send the message and get the response
            Message responseMessage = _Session.SendMessageAndThrowIfError(remoteMessage);

            // A non-zero result is followed by an error string. A zero result is followed by
            // nothing.
            int result = responseMessage.Payload.Reader.ReadInt32();

            // If it failed then throw the exception the server sent back
            if (result != 0)
            {
                string exceptionMessage = responseMessage.Payload.Reader.ReadString();

                throw new IceLibException(exceptionMessage);
            }
        }

        /// <summary>
        /// Initiates the asynchronous removal of a list of recordings. 
        /// The interaction IDs contained in the list matches the interaction ID retrieved with the 
        /// <see cref="SimpleRecorder.GetPlaybackUriForInteractionIdAsync"/> or <see cref="RecordingsManager.GetPlaybackUriForStandAloneRecordingIdAsync"/> methods.
        /// To perform this method, you need the Manage Playback of Other User's Recordings permission.
        /// </summary>
        /// <param name="recordingIds">A list of IDs for recordings. These are interaction IDs unless recordings are not tied to interactions.</param>
        /// <param name="completedCallback">The <see cref="EventHandler{T}"/> that handles the event raised as the operation completes.</param>
        /// <param name="userState">An object that is passed to the directory to identify the asynchronous request.</param>
        internal void DeleteRecordingsAsync(IEnumerable<string> recordingIds, EventHandler<AsyncCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    try
                    {
                        // The null check comes before the conversion so the caller gets an
                        // ArgumentNullException naming the parameter, rather than a failure inside
                        // the conversion.
                        if (null == recordingIds) { throw new ArgumentNullException("recordingIds"); }

                        // The input is turned into a collection here, before the task is queued.
                        // This means the caller's sequence is enumerated once, on the calling
                        // thread, and later changes to it do not reach the request.
                        Collection<string> collectionOfStrings = ConvertToCollection<string>(recordingIds);

                        // An empty list is rejected at once, so the server is never sent a count
                        // of zero.
                        if (0 == collectionOfStrings.Count) { throw new ArgumentException(); }

                        AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(collectionOfStrings, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(state, new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(DeleteRecordingsAsyncPerformTask), new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(DeleteRecordingsAsyncCompleted));
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a list of recordings. The interaction IDs contained in the list matches the interaction ID retrieved with the 
        /// <see cref="SimpleRecorder.GetPlaybackUriForInteractionIdAsync"/> or <see cref="RecordingsManager.GetPlaybackUriForStandAloneRecordingIdAsync"/> methods.
        /// To perform this method, you need the Manage Playback of Other User's Recordings permission.
        /// </summary>
        /// <param name="recordingIds">A list of IDs for recordings. These are interaction IDs unless recordings are not tied to interactions.</param>
        internal void DeleteRecordings(IEnumerable<string> recordingIds)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    if (null == recordingIds) { throw new ArgumentNullException("recordingIds"); }

                    // The input is turned into a collection so the count written to the message
                    // matches the number of IDs written after it.
                    Collection<string> collectionOfStrings = ConvertToCollection<string>(recordingIds);

                    if (0 == collectionOfStrings.Count) { throw new ArgumentException(); }

                    DeleteRecordingsImpl(collectionOfStrings);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void DeleteRecordingsAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.QualityManagement.scope())
                    {
                        TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                        try
                        {
                            // RecordingIds holds the collection built in DeleteRecordingsAsync,
                            // which has already been checked to be non-null and non-empty.
                            DeleteRecordingsImpl(asyncState.RecordingIds);
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void DeleteRecordingsAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.QualityManagement, _InstanceId);
                }
            }
        }
        #endregion

        #region Public Methods For QueryRecordingTags
        /// <summary>
        /// These are completion arguments that carry one typed result. The error, cancellation flag
        /// and user state are taken from the task state.
        /// </summary>
        internal class SimpleAsyncCompletedEventArgs<TResult> : AsyncCompletedEventArgs
        {
            private readonly TResult _result;

            public SimpleAsyncCompletedEventArgs(TResult result, AsyncTaskState state)
                : base(state.Exception, state.Cancelled, state.UserState)
            {
                _result = result;
            }

            public TResult Result
            {
                get { return _result; }
            }
        }
        #endregion

        #region Station playback API

        /// <summary>
        /// Starts playback of the specified recording on a station. 
        /// <note>
        /// The playback operation uses the audio capabilities the remote control center provides.
        /// </note>
        /// </summary>
        /// <param name="playbackUri">The URI that identifies the resource to play. 
        /// This URI can be a local file unless played back via the Remote Control Center.
        /// In the latter case, the local directory that recordings are stored in
        /// must be accessible from the network that the Remote Control Center is in. 
        /// This URI cannot be a stream.
        /// </param>
        /// <param name="station">The user's station identifier.</param>
        /// <returns></returns>
        public InteractionId StartStationAudioPlayback(string playbackUri, string station)
        {
            try
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                // An empty string is rejected the same way as null, and both raise
                // ArgumentNullException.
                if (String.IsNullOrEmpty(playbackUri)) { throw new ArgumentNullException("playbackUri"); }
                if (String.IsNullOrEmpty(station)) { throw new ArgumentNullException("station"); }

                // Only the arguments are checked here. The session is checked inside the
                // implementation, just before the message is built.
                return StartStationAudioPlaybackImpl(playbackUri, station);
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// This is the shared worker for the direct call and the asynchronous call. It returns the
        /// ID that identifies the playback session and must later be passed to
        /// StopStationAudioPlayback.
        /// </summary>
        private InteractionId StartStationAudioPlaybackImpl(string playbackUri, string station)
        {
            try
            {
                _Session.CheckSession();

                Message remoteMessage = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_StartStationAudioPlayback);

                remoteMessage.Payload.Writer.Write(playbackUri);
                remoteMessage.Payload.Writer.Write(station);

                // send the message and get the response
                Message responseMessage = _Session.SendMessageAndThrowIfError(remoteMessage);

                int result = responseMessage.Payload.Reader.ReadInt32();

                if (result == 0)
                {
                    // On success the server returns the playback call ID as an unsigned 32-bit
                    // value. It is widened to long before wrapping, so a value such as 4000000000
                    // stays positive instead of wrapping to a negative number.
                    return new InteractionId((long)responseMessage.Payload.Reader.ReadUInt32());
                }

                // Control reaches this point only when the result is non-zero. The error string
                // follows the status code.
                string exceptionMessage = responseMessage.Payload.Reader.ReadString();
                                
                throw new IceLibException(exceptionMessage);
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// Initiates the asynchronous playback of the specified recording on a station. Note that the 
        /// playback operation uses the audio capabilities the remote control center provides.
        /// </summary>
        /// <param name="playbackUri">The URI that identifies the resource to play. This URI can be a local file or a stream.</param>
        /// <param name="station">The user's station identifier.</param>
        /// <param name="completedCallback">The <see cref="EventHandler{T}"/> that handles the event raised as the operation completes.</param>
        /// <param name="userState">An object that is passed to the directory to identify the asynchronous request.</param>
        public void StartStationAudioPlaybackAsync(string playbackUri, string station, EventHandler<StartStationAudioPlaybackCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    try
                    {
                        // The URI and station are not checked here, unlike the direct call, so
                        // empty values are sent to the worker as given.
                        AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(playbackUri, station, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(state, new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(StartStationAudioPlaybackAsyncPerformTask), new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(StartStationAudioPlaybackAsyncCompleted));
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void StartStationAudioPlaybackAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.QualityManagement.scope())
                    {
                        TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                        try
                        {
                            // The result is stored on the state object so the completion step can
                            // hand it to the caller's handler. If this call throws, CallId keeps
                            // its earlier value.
                            asyncState.CallId = StartStationAudioPlaybackImpl(asyncState.StringValue, asyncState.Station);                        
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }          

        private void StartStationAudioPlaybackAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    // The handler is copied to a local before the null check, so the check and the
                    // call use the same delegate.
                    EventHandler<StartStationAudioPlaybackCompletedEventArgs> eventHandler = asyncState._StartStationAudioPlaybackCompletedCallback;
                    if (null != eventHandler)
                    {
                        try
                        {
                            var args = new StartStationAudioPlaybackCompletedEventArgs(
                                asyncState.CallId, 
                                asyncState.Exception, 
                                asyncState.Cancelled, 
                                asyncState.UserState);

                            TraceTopics.QualityManagement.verbose("Calling event handler");
                            // Here the handler is called directly rather than through
                            // EventHelper.SafeRaise. An exception thrown by client code is logged
                            // and then rethrown from the completion step.
                            eventHandler(this, args);
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                    else
                    {
                        TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                    }
                }
            }
        }
        #endregion

        #region Stop station playback API

        /// <summary>
        /// Stops playback initiated by a previous call to <see cref="RecordingsManager.StartStationAudioPlayback"/>.
        /// </summary>
        /// <param name="callId">An ID used to reference the playback session.</param>
        private void StopStationAudioPlaybackImpl(InteractionId callId)
        {
            try
            {
                _Session.CheckSession();

                Message remoteMessage = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_StopStationAudioPlayback);
                // Only the raw numeric ID is sent. It must be the value returned when playback was
                // started.
                remoteMessage.Payload.Writer.Write(callId.RawId);

                // Send the message and get the response
                Message responseMessage = _Session.SendMessageAndThrowIfError(remoteMessage);

                // Zero means playback was stopped. Any other value is followed by an error string.
                int result = responseMessage.Payload.Reader.ReadInt32();

                // If it fails, throw the exception the server sent back
                if (result != 0)
                {
                    string exceptionMessage = responseMessage.Payload.Reader.ReadString();
                    
                    throw new IceLibException(exceptionMessage);
                }
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// Stops playback initiated by a previous call to <see cref="RecordingsManager.StartStationAudioPlayback"/>.
        /// </summary>
        /// <param name="callId">An ID used to reference the playback session.</param>
        public void StopStationAudioPlayback(InteractionId callId)
        {
            try
            {
                TraceTopics.QualityManagement.note("Stopping station audio playback.  CallId={}, InstanceId={}", callId, _InstanceId);

                StopStationAudioPlaybackImpl(callId);
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                throw;
            }
        }              

        /// <summary>
        /// Initiates the asynchronous stopping of playback initiated by a previous call to <see cref="RecordingsManager.StartStationAudioPlayback"/>.
        /// </summary>
        /// <param name="callId">An ID used to reference the playback session.</param>
        /// <param name="completedCallback">The <see cref="EventHandler{T}"/> that handles the event raised as the operation completes.</param>
        /// <param name="userState">An object that is passed to the directory to identify the asynchronous request.</param>
        public void StopStationAudioPlaybackAsync(InteractionId callId, EventHandler<AsyncCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.QualityManagement.note("CallId={}, InstanceId={}", callId, _InstanceId);

                    try
                    {
                        // The call ID is stored on the state for the worker to send.
                        AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(callId, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(state, new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(StopStationAudioPlaybackAsyncPerformTask), new AsyncTaskTracker<AsyncRecordingsManagerState>.AsyncTaskDelegate(StopStationAudioPlaybackAsyncCompleted));
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        private void StopStationAudioPlaybackAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.QualityManagement.scope())
                    {
                        TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                        try
                        {
                            StopStationAudioPlaybackImpl(asyncState.CallId);
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopStationAudioPlaybackAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    // If no handler is set, the operation still runs and its outcome is only
                    // traced.
                    EventHandler<AsyncCompletedEventArgs> eventHandler = asyncState._StopStationAudioPlaybackCompletedCallback;
                    if (null != eventHandler)
                    {
                        try
                        {
                            var args = new AsyncCompletedEventArgs(
                                asyncState.Exception,
                                asyncState.Cancelled,
                                asyncState.UserState);

                            TraceTopics.QualityManagement.verbose("Calling event handler");
                            // As with start playback, an exception from the client handler is
                            // logged and rethrown, not swallowed.
                            eventHandler(this, args);
                        }
                        catch (Exception exception)
                        {
                            TraceTopics.QualityManagement.exception(exception, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                    else
                    {
                        TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                    }
                }
            }
        }
        
        #endregion

        #region Nested Classes

        /// <summary>
        /// This is an immutable holder for the three recorder email values, set only through the
        /// constructor.
        /// </summary>
        private class RecorderEmailSettings
        {
            #region Fields

            private readonly string _SystemEmailAddress;
            private readonly bool _UseSystemEmailAddress;
            private readonly string _UserEmailAddress;
            #endregion

            #region Constructors

            public RecorderEmailSettings(string systemEmailAddress, bool useSystemEmailAddress, string userEmailAddress)
            {
                _UseSystemEmailAddress = useSystemEmailAddress;
                _SystemEmailAddress = systemEmailAddress;
                _UserEmailAddress = userEmailAddress;
            }

            #endregion

            #region Public Properties

            public string SystemEmailAddress
            {
                get { return _SystemEmailAddress; }
            }

            public string UserEmailAddress
            {
                get { return _UserEmailAddress; }
            }

            public bool UseSystemEmailAddress
            {
                get { return _UseSystemEmailAddress; }
            }

            #endregion
        }

        private partial class AsyncRecordingsManagerState : AsyncTaskState
        {
            #region Constructors

            #region AsyncRecordingsManagerState(string, IEnumerable<string>, long, EventHandler<AsyncCompletedEventArgs>, object)
            /// <summary>
            /// This constructor serves operations that take one string plus a list of strings. It
            /// sets only the general completion callback, and all other callback fields stay null.
            /// </summary>
            public AsyncRecordingsManagerState(string stringValue, IEnumerable<string> stringEnumerable, long taskid, EventHandler<AsyncCompletedEventArgs> completedCallback, Object userState)
                : base(taskid, userState)
            {
                _StringValue = stringValue;
                _StringEnumerable = stringEnumerable;
                _CompletedCallback = completedCallback;
            }
            #endregion
            #endregion

            #region Public callbacks
            /// <summary>
            /// Each operation reads only its own callback field, so a state object built for one
            /// operation leaves the other fields null.
            /// </summary>
            public EventHandler<GetPlaybackUriCompletedEventArgs> _GetUriCompletedCallback;
            public EventHandler<GetExportUriCompletedEventArgs> _GetExportUriCompletedCallback;
            public EventHandler<AsyncCompletedEventArgs> _CompletedCallback;
            public EventHandler<RegisterUserCompletedEventArgs> _RegisterUserCompletedCallback;
            public EventHandler<StartStationAudioPlaybackCompletedEventArgs> _StartStationAudioPlaybackCompletedCallback;
            public EventHandler<AsyncCompletedEventArgs> _StopStationAudioPlaybackCompletedCallback;
            public EventHandler<QueryRecordingTagsCompletedEventArgs> _QueryRecordingTagsCompletedCallback;
            public EventHandler<QueryRecordingAttributesCompletedEventArgs> _QueryRecordingAttributesCompletedCallback;

            private RegisterUserData _RegisterUserData;            
            #endregion

            #region Public properties

            public RegisterUserData RegisterUserData
            {
                get { return _RegisterUserData; }
                set { _RegisterUserData = value; }
            }            

            /// <summary>
            /// This is read-only here. It is set only through a constructor that takes the ID
            /// collection.
            /// </summary>
            public Collection<string> RecordingIds
            {
                get
                {
                    return _RecordingIds;
                }
            }

            public IDictionary<string, string> Attributes
            {
                get { return _Attributes; }
                set { _Attributes = value; }
            }

            public IList<string> Tags
            {
                get { return _Tags; }
                set { _Tags = value; }
            }

            public RecordingUriData UriData
            {
                get { return _UriData; }
                set { _UriData = value; }
            }

            public string StringValue
            {
                get { return _StringValue; }
                set { _StringValue = value; }
            }

            public IEnumerable<string> StringEnumerable
            {
                get { return _StringEnumerable; }
                set { _StringEnumerable = value; }
            }

            public RecordingMediaType MediaType
            {
                get { return _MediaType; }
            }

            public IEnumerable<EmailAddress> ToRecipients
            {
                get { return _ToRecipients; }
            }

            public IEnumerable<EmailAddress> CCRecipients
            {
                get { return _CCRecipients; }
            }

            public string EmailBody
            {
                get { return _EmailBody; }
            }

            public string EmailSubject
            {
                get { return _EmailSubject; }
            }

            public string ScreenRecordingParticipantId
            {
                get { return _ScreenRecordingParticipantId; }
            }

            public int AttachmentId
            {
                get { return _AttachmentId; }
            }

            public EmailPriority Importance
            {
                get { return _Importance; }
            }           

            public string Station
            {
                get { return _Station; }
            }

            /// <summary>
            /// This is written by the start playback worker and read by its completion step, and it
            /// is also used to carry the ID to stop.
            /// </summary>
            public InteractionId CallId
            {
                get { return _CallId; }
                set { _CallId = value; }
            }
            public bool AllowFileAccessForAttributes
            {
                get { return _AllowFileAccessForAttributes; }
                set { _AllowFileAccessForAttributes = value; }
            }

            public string PublicKeyData
            {
                get { return _PublicKeyData; }
                set { _PublicKeyData = value; }
            }

            public bool RequestHTTPS
            {
                get { return _RequestHTTPS; }
                set { _RequestHTTPS = value; }
            }
            #endregion

            #region Fields

            private RecordingMediaType _MediaType;
            private Collection<string> _RecordingIds;
            private IDictionary<string, string> _Attributes;
            private IList<string> _Tags;
            private IEnumerable<string> _StringEnumerable;

            private IEnumerable<EmailAddress> _ToRecipients;
            private IEnumerable<EmailAddress> _CCRecipients;
            private string _EmailBody;
            private string _EmailSubject;
            private string _ScreenRecordingParticipantId;
            private int _AttachmentId;
            private EmailPriority _Importance;

            private RecordingUriData _UriData;
            private string _StringValue;
            private string _Station;
            private InteractionId _CallId;
            private bool _AllowFileAccessForAttributes;

            private string _PublicKeyData;
            private bool _RequestHTTPS;
            #endregion
        }

        #endregion
    }
}
