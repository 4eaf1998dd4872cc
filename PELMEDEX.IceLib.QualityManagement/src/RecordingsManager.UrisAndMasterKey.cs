/*
 * Requests playback and export URIs for recordings and manages a master key password by exchanging
 * messages over the session. Each synchronous operation checks the session, writes request fields
 * in a fixed order, sends the message and reads reply fields in a fixed order, so both orders must
 * match what the receiving side expects. Each asynchronous variant takes a task id from a tracker
 * and hands it a state object, a work step and a completion step. The completion step raises the
 * caller's callback through EventHelper.SafeRaise. Activating or changing the password first
 * fetches the password state for its exchange key, then encrypts each password into a buffer
 * before sending.
 */
using System;
using System.Linq;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// RecordingsManager provides access to specialized APIs related to Call Recording 
    /// and ScreenRecording that are not exposed via direct PELMEDEX.PureConnect object access.
    /// </summary>
    public partial class RecordingsManager
    {
        #region playback


        /// <summary>
        /// Runs the playback lookup as a tracked background task. The state object carries every
        /// argument to GetPlaybackUriAsyncPerformTask, and the outcome reaches the caller through
        /// GetPlaybackUriAsyncCompleted. Unlike GetPlaybackUri, this method does not reject an
        /// empty recordingId, so an empty id goes into the request unchanged. Exceptions raised
        /// while building or scheduling the task are logged and rethrown to the caller.
        /// </summary>
        [Obsolete("GetPlaybackUriAsync has been deprecated. Use GetPlaybackUri2Async instead.")]
        internal void GetPlaybackUriAsync(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is taken before the trace scopes open because the task-id scope below
            // needs it, and the same id is stored in the state so the worker logs under it too.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.note("recordingId={}, InstanceId={}",
                    recordingId, _InstanceId);
                try
                {
                    // In this constructor overload the file-access flag comes before the callback;
                    // the export methods use an overload that takes the callback first and then
                    // the HTTPS flag.
                    AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(recordingId, mediaType, screenRecordingParticipantId, attachmentId, taskId, allowFileAccessForAttributes, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(
                        state,
                        GetPlaybackUriAsyncPerformTask,
                        GetPlaybackUriAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                        _InstanceId);
                    throw;
                }
            }
        }


        /// <summary>
        /// Same as the overload above with allowFileAccessForAttributes fixed to false.
        /// </summary>
        [Obsolete("GetPlaybackUriAsync has been deprecated. Use GetPlaybackUri2Async instead.")]
        internal void GetPlaybackUriAsync(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback, object userState)
        {
            GetPlaybackUriAsync(recordingId, mediaType, screenRecordingParticipantId, attachmentId, false, completedCallback, userState);
        }

        /// <summary>
        /// Work step run by the tracker. It stores the result in asyncState.UriData rather than
        /// returning it, because the completion step reads the result from the same state object.
        /// Failures are logged and rethrown so they leave this step instead of being swallowed.
        /// </summary>
        private void GetPlaybackUriAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    // StringValue holds the recording id that was passed to the state constructor.
                    asyncState.UriData = GetPlaybackUriImpl(asyncState.StringValue,
                        asyncState.MediaType, asyncState.ScreenRecordingParticipantId,
                        asyncState.AttachmentId, asyncState.AllowFileAccessForAttributes);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step. It packs UriData, Exception, Cancelled and UserState from the shared
        /// state into the event args. When the work step failed, UriData has not been assigned by
        /// it, so callers should check the exception before using the URI data.
        /// </summary>
        private void GetPlaybackUriAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var args = new GetPlaybackUriCompletedEventArgs(asyncState.UriData,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._GetUriCompletedCallback, 
                    this, args, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        /// <summary>
        /// Synchronous overload that passes false for allowFileAccessForAttributes.
        /// </summary>
        [Obsolete("GetPlaybackUri has been deprecated. Use GetPlaybackUri2 instead.")]
        internal RecordingUriData GetPlaybackUri(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId)
        {
            return GetPlaybackUri(recordingId, mediaType, screenRecordingParticipantId, attachmentId, false);
        }

        /// <summary>
        /// Synchronous playback lookup. It validates the id, delegates to GetPlaybackUriImpl and
        /// logs any failure with the instance id before rethrowing.
        /// </summary>
        [Obsolete("GetPlaybackUri has been deprecated. Use GetPlaybackUri2 instead.")]
        internal RecordingUriData GetPlaybackUri(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes)
        {
            try
            {
                TraceTopics.QualityManagement.note(
                    "Fetching playback URI.  recordingId={}, InstanceId={}",
                    recordingId, _InstanceId);

                // IsNullOrEmpty means an empty string also raises ArgumentNullException, not only
                // null; for example, "" fails here before any message is built.
                if (string.IsNullOrEmpty(recordingId))
                    throw new ArgumentNullException("recordingId");

                RecordingUriData uriData = GetPlaybackUriImpl(recordingId,
                    mediaType, screenRecordingParticipantId, attachmentId, 
                    allowFileAccessForAttributes);
                return uriData;
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                    _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Shared by the synchronous and asynchronous playback paths. The request fields are the
        /// recording id, the media type, the participant id, the attachment id, the file-access
        /// flag and a trailing false flag. The reply starts with an int status: 0 is followed by a
        /// URI string, a length-prefixed attribute byte block and optionally a metadata string. Any
        /// other status is followed by an error string.
        /// </summary>
        private RecordingUriData GetPlaybackUriImpl(string recordingId, RecordingMediaType mediaType,
            string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes)
        {
            try
            {

                // Runs before any message is created, so a session that is no longer usable fails
                // before anything is sent.
                _Session.CheckSession();

                Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetRecordingPlaybackUri);
                request.Payload.Writer.Write(recordingId);
                // The enum's underlying value is sent as an unsigned 32-bit integer; a negative
                // underlying value would make Convert.ToUInt32 throw OverflowException.
                request.Payload.Writer.Write(Convert.ToUInt32(mediaType));
                request.Payload.Writer.Write(screenRecordingParticipantId);
                request.Payload.Writer.Write(attachmentId);
                request.Payload.Writer.Write(allowFileAccessForAttributes);
                request.Payload.Writer.Write(false); // this is used by the 2.0 version

                Message response = _Session.SendMessageAndThrowIfError(request);
                // The status is read first; every later read depends on which branch it selects.
                int status = response.Payload.Reader.ReadInt32();
                if (status == 0)
                {
                    string uri = response.Payload.Reader.ReadString();
                    // The length read from the reply sizes the array, and the loop then reads
                    // exactly that many single bytes. For example, length 3 yields a 3-byte array,
                    // and length 0 yields an empty array with no reads. A negative length makes
                    // the array allocation throw OverflowException.
                    int attrLength = response.Payload.Reader.ReadInt32();
                    byte[] attrData = new byte[attrLength];
                    for (int ixAttr = 0; ixAttr < attrLength; ixAttr++)
                    {
                        attrData[ixAttr] = response.Payload.Reader.ReadByte();
                    }

                    string recordingMetaData = string.Empty;
                    // Metadata is optional in the reply: it is read only when bytes remain after
                    // the attribute block. Otherwise it stays an empty string, so a reply that
                    // ends right after the attributes still parses.
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        recordingMetaData = response.Payload.Reader.ReadString();
                    }

                    // UriKind.Absolute makes a relative or malformed URI string throw
                    // UriFormatException. That exception is caught below, logged and rethrown.
                    return new RecordingUriData(new Uri(uri, UriKind.Absolute), attrData, recordingMetaData);
                }
                else
                {
                    // The server's error text becomes the IceLibException message; the status
                    // value itself is not carried into the exception.
                    string sysError = response.Payload.Reader.ReadString();
                    throw new IceLibException(sysError);
                }
            }
            catch (Exception exc)
            {
                // Logged here without the instance id. The synchronous caller logs the same
                // exception again with the instance id, so a failure on that path appears twice in
                // the trace.
                TraceTopics.QualityManagement.exception(exc);
                throw;
            }

        }

        #endregion // playback

        #region MasterKeyPassword

        /// <summary>
        /// Both lambdas capture the local result: the work step assigns it and the completion step
        /// reads it. This relies on the tracker running the completion after the work. If
        /// RevokeMasterKeyPassword throws, result keeps its default value when the args are built.
        /// </summary>
        internal void RevokeMasterKeyPasswordAsync(
            EventHandler<SimpleAsyncCompletedEventArgs<RevokeMasterKeyPasswordResult>> callback,
            object userState)
        {
            // Master key operations use _SimpleAsyncTaskTracker with the plain AsyncTaskState,
            // separate from the _AsyncTaskTracker used for the URI operations.
            long taskId = _SimpleAsyncTaskTracker.CreateTaskId();
            var state = new AsyncTaskState(taskId, userState);
            var result = default(RevokeMasterKeyPasswordResult);

            _SimpleAsyncTaskTracker.PerformTask(
                state,
                (AsyncTaskState s) =>
                {
                    result = RevokeMasterKeyPassword();
                },
                (AsyncTaskState s) =>
                {
                    var args = new SimpleAsyncCompletedEventArgs<RevokeMasterKeyPasswordResult>(
                        result, s);
                    EventHelper.SafeRaise(callback, this, args,
                        TraceTopics.QualityManagement, _InstanceId);
                });
        }

        /// <summary>
        /// Sends a request with no payload and reads back a single string. That string is returned
        /// inside the result instead of being thrown, so callers must inspect the error field
        /// themselves; only session or send failures surface as exceptions.
        /// </summary>
        private RevokeMasterKeyPasswordResult RevokeMasterKeyPassword()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("Revoking password...");

                try
                {
                    _Session.CheckSession();

                    var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_RevokeMasterKeyPassword);
                    var response = _Session.SendMessageAndThrowIfError(message);
                    var error = response.Payload.Reader.ReadString();

                    TraceTopics.QualityManagement.note("Revoked password. Error:<{}>",
                        error);
                    return new RevokeMasterKeyPasswordResult {error = error};
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same closure pattern as the revoke method. The password is captured by the work lambda
        /// and passed unchanged to ActivateMasterKeyPassword on the worker.
        /// </summary>
        internal void ActivateMasterKeyPasswordAsync(string password,
            EventHandler<SimpleAsyncCompletedEventArgs<ActivateMasterKeyPasswordResult>> callback,
            object userState)
        {
            long taskId = _SimpleAsyncTaskTracker.CreateTaskId();
            var state = new AsyncTaskState(taskId, userState);
            var result = default(ActivateMasterKeyPasswordResult);

            _SimpleAsyncTaskTracker.PerformTask(
                state,
                (AsyncTaskState s) =>
                {
                    result = ActivateMasterKeyPassword(password);
                },
                (AsyncTaskState s) =>
                {
                    var args = new SimpleAsyncCompletedEventArgs<ActivateMasterKeyPasswordResult>(
                        result, s);
                    EventHelper.SafeRaise(callback, this, args,
                        TraceTopics.QualityManagement, _InstanceId);
                });
        }

        /// <summary>
        /// Activation takes two round trips. GetMasterKeyPasswordState is called first to obtain
        /// the exchange key, and the activation message, although created before that call, is sent
        /// only after the password has been encrypted into it.
        /// </summary>
        private ActivateMasterKeyPasswordResult ActivateMasterKeyPassword(string password)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("Activating password...");

                try
                {
                    _Session.CheckSession();

                    var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ActivateMasterKeyPassword);
                    var state = GetMasterKeyPasswordState();

                    // The fixed 4096-byte buffer is the most encrypted output this method can
                    // send. bufferLength goes into encrypt_password as the buffer's capacity, and
                    // the value left in it after the call is the byte count written into the
                    // message.
                    const int bufferSize = 4096;
                    var buffer = new byte[bufferSize];
                    var bufferLength = buffer.Length;
                    var result = encrypt_password(state.passwordExchangeKey, state.passwordExchangeKey.Length, password,
                        buffer, ref bufferLength);
                    // Any non-zero result is treated as failure. Only the result code is logged,
                    // not the password, and an ArgumentException naming the parameter is thrown.
                    if (result != 0)
                    {
                        TraceTopics.QualityManagement.error("Failed to encrypt password. Error:<{}>", result);
                        throw new ArgumentException("password");
                    }

                    // The encrypted bytes are written with a length prefix: first the count, then
                    // exactly that many bytes from the start of the buffer. For example, a
                    // 256-byte result writes 256 and then buffer[0..255].
                    message.Payload.Writer.Write(bufferLength);
                    message.Payload.Writer.PutData(buffer, bufferLength);

                    var response = _Session.SendMessageAndThrowIfError(message);
                    var error = response.Payload.Reader.ReadString();

                    TraceTopics.QualityManagement.note("Activated password. Error:<{}>",
                        error);
                    return new ActivateMasterKeyPasswordResult { error = error };
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous change. Both passwords are captured by the work lambda, and the result is
        /// handed to the completion lambda through a shared local, as in the other master key
        /// methods.
        /// </summary>
        internal void ChangeMasterKeyPasswordAsync(string oldPassword, string newPassword, 
            EventHandler<SimpleAsyncCompletedEventArgs<ChangeMasterKeyPasswordResult>> callback,
            object userState)
        {
            long taskId = _SimpleAsyncTaskTracker.CreateTaskId();
            var state = new AsyncTaskState(taskId, userState);
            var result = default(ChangeMasterKeyPasswordResult);

            _SimpleAsyncTaskTracker.PerformTask(
                state,
                (AsyncTaskState s) =>
                {
                    result = ChangeMasterKeyPassword(oldPassword, newPassword);
                },
                (AsyncTaskState s) =>
                {
                    var args = new SimpleAsyncCompletedEventArgs<ChangeMasterKeyPasswordResult>(
                        result, s);
                    EventHelper.SafeRaise(callback, this, args,
                        TraceTopics.QualityManagement, _InstanceId);
                });
        }

        /// <summary>
        /// The old password is encrypted and written before the new one, each as its own
        /// length-prefixed block under the same exchange key. The receiving side depends on that
        /// order, so swapping the two blocks would change their meaning.
        /// </summary>
        internal ChangeMasterKeyPasswordResult ChangeMasterKeyPassword(string oldPassword, string newPassword)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("Changing password...");

                try
                {
                    _Session.CheckSession();

                    var message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ChangeMasterKeyPassword);
                    var state = GetMasterKeyPasswordState();

                    const int bufferSize = 4096;
                    var buffer = new byte[bufferSize];
                    var bufferLength = buffer.Length;
                    // The exchange key is fetched once, and the same key encrypts both passwords.
                    var result = encrypt_password(state.passwordExchangeKey, state.passwordExchangeKey.Length, oldPassword, 
                        buffer, ref bufferLength);
                    if (result != 0)
                    {
                        TraceTopics.QualityManagement.error("Failed to encrypt old password. Error:<{}>", result);
                        throw new ArgumentException("oldPassword");
                    }

                    message.Payload.Writer.Write(bufferLength);
                    message.Payload.Writer.PutData(buffer, bufferLength);

                    // A fresh buffer is allocated and the length is reset to 4096 before the
                    // second encryption. Without the reset, bufferLength would still hold the
                    // first output's size and would be passed as the capacity for the new
                    // password.
                    buffer = new byte[bufferSize];
                    bufferLength = buffer.Length;
                    result = encrypt_password(state.passwordExchangeKey, state.passwordExchangeKey.Length, newPassword,
                        buffer, ref bufferLength);
                    if (result != 0)
                    {
                        TraceTopics.QualityManagement.error("Failed to encrypt new password. Error:<{}>", result);
                        throw new ArgumentException("newPassword");
                    }

                    message.Payload.Writer.Write(bufferLength);
                    message.Payload.Writer.PutData(buffer, bufferLength);

                    var response = _Session.SendMessageAndThrowIfError(message);
                    var error = response.Payload.Reader.ReadString();

                    TraceTopics.QualityManagement.note("Changed password. Error:<{}>",
                        error);
                    return new ChangeMasterKeyPasswordResult { error = error };
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous state query. The MasterKeyPasswordState that is read, including its
        /// exchange key, is delivered to the callback through the shared result local.
        /// </summary>
        internal void GetMasterKeyPasswordStateAsync(
            EventHandler<SimpleAsyncCompletedEventArgs<MasterKeyPasswordState>> callback,
            object userState)
        {
            long taskId = _SimpleAsyncTaskTracker.CreateTaskId();
            var state = new AsyncTaskState(taskId, userState);
            var result = default(MasterKeyPasswordState);

            _SimpleAsyncTaskTracker.PerformTask(
                state,
                (AsyncTaskState s) =>
                {
                    result = GetMasterKeyPasswordState();
                },
                (AsyncTaskState s) =>
                {
                    var args = new SimpleAsyncCompletedEventArgs<MasterKeyPasswordState>(
                        result, s);
                    EventHelper.SafeRaise(callback, this, args,
                        TraceTopics.QualityManagement, _InstanceId);
                });
        }

        /// <summary>
        /// The reply holds five booleans, then an int length and that many exchange-key bytes.
        /// Object-initializer assignments run in the order they are written, so the five reads
        /// consume the booleans in exactly the listed field order. Reordering the initializer lines
        /// would swap their values.
        /// </summary>
        internal MasterKeyPasswordState GetMasterKeyPasswordState()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("Getting password state...");

                try
                {
                    _Session.CheckSession();

                    var request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetMasterKeyPasswordState);

                    Message response = _Session.SendMessageAndThrowIfError(request);
                    MasterKeyPasswordState state = new MasterKeyPasswordState
                    {
                        success = response.Payload.Reader.ReadBoolean(),
                        hasMasterKeyFile = response.Payload.Reader.ReadBoolean(),
                        passwordProtected = response.Payload.Reader.ReadBoolean(),
                        passwordActive = response.Payload.Reader.ReadBoolean(),
                        passwordAdmin = response.Payload.Reader.ReadBoolean()
                    };
                    // The key length read from the reply sizes the array, and Extract then fills
                    // it with that many bytes. A zero length gives an empty key, which is still
                    // passed to encrypt_password by the activate and change methods.
                    var exchangeKeyLength = response.Payload.Reader.ReadInt32();
                    state.passwordExchangeKey = new byte[exchangeKeyLength];
                    response.Payload.Reader.Extract(state.passwordExchangeKey, exchangeKeyLength);

                    // Only the success flag is traced; the exchange key bytes are never logged.
                    TraceTopics.QualityManagement.note("Got password state. Success:<{}>",
                        state.success);
                    return state;
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e);
                    throw;
                }
            }
        }

        #endregion // MasterKeyPassword

        #region export

        /// <summary>
        /// <para>GetSecureExportUri 
        /// releases notification, returns URI to access data via HTTPS (secure). 
        /// <note type="note">
        /// If you call this method with SoftToken authentication then you will also 
        /// need to send the Access Ticket as an attribute to the HTTP request created 
        /// by this method. The access ticket is passed as an Access-Ticket header.
        /// </note>
        /// </para>
        /// </summary>
        /// <param name="recordingId">
        /// The recording ID to get (this must come from elsewhere, for
        /// example done via Interaction attributes or Policy).
        /// </param>
        /// <param name="mediaType">The media type the ID refers to.</param>
        /// <param name="screenRecordingParticipantId">
        /// Identifies which participant's screen was recorded. This parameter is required
        /// if mediaType is set to <see cref="RecordingMediaType.ScreenRecording"/>
        /// </param>
        /// <param name="attachmentId">
        /// If mediaType is file attachment, this refers to the file attachment ID. Otherwise, it should be 0.
        /// </param>
        /// <returns>Uri containing requested data.</returns>
        public Uri GetSecureExportUri(string recordingId, RecordingMediaType mediaType, 
            string screenRecordingParticipantId, int attachmentId)
        {
            // Passes true as the HTTPS flag to GetExportUriImpl and returns just the Uri, because
            // export results carry no attribute data or metadata.
            try
            {
                TraceTopics.QualityManagement.note(
                    "Fetching export URI.  recordingId={}, InstanceId={}",
                    recordingId, _InstanceId);

                // As with playback, an empty string is rejected with ArgumentNullException, just
                // like null.
                if (string.IsNullOrEmpty(recordingId))
                    throw new ArgumentNullException("recordingId");

                RecordingUriData uriData = GetExportUriImpl(recordingId,
                    mediaType, screenRecordingParticipantId, attachmentId, true);
                return uriData.Uri;
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                    _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// <para>GetSecureExportUriAsync 
        /// releases notification, returns URI to access data via HTTPS (secure).
        /// </para>
        /// </summary>
        /// <param name="recordingId">
        /// The recording ID to get (this must come from elsewhere, for
        /// example done via Interaction attributes or Policy).
        /// </param>
        /// <param name="mediaType">The media type the ID refers to.</param>
        /// <param name="screenRecordingParticipantId">
        /// Identifies which participant's screen was recorded. This parameter is required
        /// if mediaType is set to <see cref="RecordingMediaType.ScreenRecording"/>
        /// </param>
        /// <param name="attachmentId">
        /// If mediaType is file attachment, this refers to the file attachment ID. Otherwise, it should be 0.
        /// </param>
        /// <param name="completedCallback">The callback that gets called once finished.</param>
        /// <param name="userState">The state object that's passed to the callback.</param>
        public void GetSecureExportUriAsync(string recordingId, 
            RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId,
            EventHandler<GetExportUriCompletedEventArgs> completedCallback,
            object userState)
        {
            // Schedules the HTTPS export on _AsyncTaskTracker. GetExportUriAsyncPerformTask does
            // the work and GetExportUriAsyncCompleted reports to the callback. No empty-id check
            // happens here, unlike GetSecureExportUri.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.note("recordingId={}, InstanceId={}, via HTTPS",
                    recordingId, _InstanceId);
                try
                {
                    // This overload takes the callback before the HTTPS flag; true here is what
                    // separates this method from GetExportUriAsync.
                    AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(recordingId,
                        mediaType, screenRecordingParticipantId, attachmentId, taskId, 
                        completedCallback, true, userState);

                    _AsyncTaskTracker.PerformTask(
                        state,
                        GetExportUriAsyncPerformTask, 
                        GetExportUriAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                        _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// <para>GetExportUri 
        /// releases notification, returns URI to access data via HTTP (unsecure)</para>
        /// </summary>
        /// <param name="recordingId">
        /// The recording ID to get (this must come from elsewhere, for
        /// example done via Interaction attributes or Policy).</param>
        /// <param name="mediaType">The media type the ID refers to.</param>
        /// <param name="screenRecordingParticipantId">
        /// Identifies which participant's screen was recorded. This parameter is required
        /// if mediaType is set to <see cref="RecordingMediaType.ScreenRecording"/>
        /// </param>
        /// <param name="attachmentId">
        /// If mediaType is file attachment, this refers to the file attachment ID. Otherwise, it should be 0.
        /// </param>
        /// <returns>Uri containing requested data.</returns>
        public Uri GetExportUri(string recordingId, RecordingMediaType mediaType,
             string screenRecordingParticipantId, int attachmentId)
        {
            // Same flow as GetSecureExportUri except that false is passed as the HTTPS flag.
            try
            {
                TraceTopics.QualityManagement.note(
                    "Fetching export URI.  recordingId={}, InstanceId={}",
                    recordingId, _InstanceId);

                if (string.IsNullOrEmpty(recordingId))
                    throw new ArgumentNullException("recordingId");

                RecordingUriData uriData = GetExportUriImpl(recordingId,
                    mediaType, screenRecordingParticipantId, attachmentId, false);
                return uriData.Uri;
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                    _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Export request fields are the same first four as the playback request, followed only by
        /// the HTTPS flag. No file-access flag or trailing flag is written. The reply is an int
        /// status followed by either the URI string (status 0) or an error string.
        /// </summary>
        private RecordingUriData GetExportUriImpl(string recordingId, RecordingMediaType mediaType,
            string screenRecordingParticipantId, int attachmentId, bool requestHTTPS)
        {
            try
            {
                _Session.CheckSession();

                Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetRecordingExportUri);
                request.Payload.Writer.Write(recordingId);
                request.Payload.Writer.Write(Convert.ToUInt32(mediaType));
                request.Payload.Writer.Write(screenRecordingParticipantId);
                request.Payload.Writer.Write(attachmentId);
                request.Payload.Writer.Write(requestHTTPS);

                Message response = _Session.SendMessageAndThrowIfError(request);
                int status = response.Payload.Reader.ReadInt32();
                if (status == 0)
                {
                    string uri = response.Payload.Reader.ReadString();
                    // Attribute data and metadata are null here, whereas a playback result uses an
                    // empty string for missing metadata. Code shared between the two results must
                    // handle both cases.
                    return new RecordingUriData(new Uri(uri, UriKind.Absolute), null, null);
                }
                else
                {
                    string sysError = response.Payload.Reader.ReadString();
                    throw new IceLibException(sysError);
                }
            }
            catch (Exception exc)
            {
                // Unlike the playback implementation, this one traces the instance id with the
                // exception; the public callers then log it a second time.
                TraceTopics.QualityManagement.exception(exc, "InstanceId={}",
                    _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// <para>GetExportUriAsync
        /// releases notification, returns URI to access data via HTTP (unsecure).</para>
        /// </summary>
        /// <param name="recordingId">
        /// The recording ID to get (this must come from elsewhere, for
        /// example done via Interaction attributes or Policy).
        /// </param>
        /// <param name="mediaType">The media type the ID refers to.</param>
        /// <param name="screenRecordingParticipantId">
        /// Identifies which participant's screen was recorded. This parameter is required
        /// if mediaType is set to <see cref="RecordingMediaType.ScreenRecording"/>
        /// </param>
        /// <param name="attachmentId">
        /// If mediaType is file attachment, this refers to the file attachment ID. Otherwise, it should be 0.
        /// </param>
        /// <param name="completedCallback">The callback that gets called once finished.</param>
        /// <param name="userState">The state object that's passed to the callback.</param>
        public void GetExportUriAsync(
            string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId,
            EventHandler<GetExportUriCompletedEventArgs> completedCallback,
            object userState)
        {
            // Schedules the HTTP export on the same tracker and with the same task steps as
            // GetSecureExportUriAsync. The only difference is the false flag in the state.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.note("recordingId={}, InstanceId={}, via HTTP",
                    recordingId, _InstanceId);
                try
                {
                    AsyncRecordingsManagerState state = new AsyncRecordingsManagerState(recordingId, mediaType,
                        screenRecordingParticipantId, attachmentId, taskId, completedCallback, false, userState);

                    _AsyncTaskTracker.PerformTask(
                        state,
                        GetExportUriAsyncPerformTask, 
                        GetExportUriAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}",
                        _InstanceId);
                    throw;
                }
            }
        }

        #endregion // export
    }
}
