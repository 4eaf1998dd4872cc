using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// <para>
    /// <logo_library/> <name/> queries, deletes <see cref="T:PELMEDEX.IceLib.QualityManagement.Recording"/> objects.
    /// </para>
    /// </summary>
    /// <hidetype></hidetype>
    public partial class RecordingsManager
    {
        #region PInvoke

        private const string I3SASFInteropDll = "i3sasfinterop.dll";

        [DllImport(I3SASFInteropDll, CharSet = CharSet.Unicode)]
        private static extern Int32 encrypt_password(Byte[] key, Int32 keyLength, String password, Byte[] encryptedPasswordBuffer, ref Int32 encryptedPasswordBufferLength);

        #endregion

        private readonly PELMEDEX.IceLib.Connection.Session _Session;

        internal event EventHandler<RecorderDatabaseUpdateEventArgs> HandleRecorderDatabaseUpdate;
        internal event EventHandler<RecorderQuestionnaireDirectoryRightsChangedEventArgs> HandleRecorderQuestionnaireDirectoryRightsChanged;

        private readonly InstanceId _InstanceId = new InstanceId();
        
        private readonly AsyncTaskTracker<AsyncRecordingsManagerState> _AsyncTaskTracker;
        private readonly AsyncTaskTracker<AsyncTaskState> _SimpleAsyncTaskTracker;

        /// <summary>
        /// The parameterless constructor is private, so an instance cannot be built without a
        /// session.
        /// </summary>
        private RecordingsManager() { }
        
        /// <summary>
        /// The session cannot be null, and every message this class sends goes through it.
        /// </summary>
        internal RecordingsManager(Connection.Session session)
        {
            // Check the session
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Save off arguments
            _Session = session;

            // Create the AsyncTaskTracker
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncRecordingsManagerState>(_Session);
            _SimpleAsyncTaskTracker = new AsyncTaskTracker<AsyncTaskState>(_Session);

            // Check if we are connected
            if (_Session.ConnectionState == ConnectionState.Up)
            {
                // Attempt to register the event handlers
                RegisterEventHandlers();

                // Always request the Email Settings
                GetRecorderEmailSettingsAsync(GetRecorderEmailSettingsCompleted, null);
            }

            // Register for connection notifications (always the last block of code in the constructor)
            _Session.RegisterInternalConnectionStateChangedHandler(Session_InternalConnectionStateChanged);
        }

        /// <summary>
        /// Up runs the same two steps as the constructor, so they repeat on every reconnect. Down
        /// drops the handlers. Any other state is ignored.
        /// </summary>
        private void Session_InternalConnectionStateChanged(object sender, PELMEDEX.IceLib.Connection.ConnectionStateChangedEventArgs e)
        {
            // Check if we are connected
            if (e.State == ConnectionState.Up)
            {
                // Attempt to register the event handlers
                RegisterEventHandlers();

                // Always fetch the email settings on reconnect
                GetRecorderEmailSettingsAsync(GetRecorderEmailSettingsCompleted, null);
            }
            else if (e.State == ConnectionState.Down)
            {
                // Deregister past event handlers
                DeregisterEventHandlers();
            }
        }

        /// <summary>
        /// Writes the dictionary as a sequence that starts with its count. Any failure is logged
        /// and rethrown to the caller.
        /// </summary>
        private void WriteDictionary<TKey, TValue>(BinaryWriter writer, IDictionary<TKey, TValue> dictionary)
        {
            try
            {
                writer.WriteSequenceStart(dictionary.Count);
                bool first = false;
                foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
                {
                    if (first)
                        writer.WriteSequenceSeparator();
                    first = true;
                    writer.Write(kvp);
                }
                writer.WriteSequenceEnd();
            }
            catch (Exception processErr)
            {
                TraceTopics.QualityManagement.exception(processErr);
                throw;
            }            
        }

        #region RegisterUser / DeregisterUser

        /// <summary>
        /// Sends message 629 with the user id and a register flag, then turns the reply into
        /// RegisterUserData. Any nonzero status throws with the server's message.
        /// </summary>
        private RegisterUserData RegisterUserImpl()
        {
            // Check the session
            _Session.CheckSession();

            // Describe the message
            Message message = _Session.CreateMessage(
                eventId: InternalThinManagerEventIds.eThinManagerReq_RecorderRegisterUser);  // Message Type: 629 - MSG_REGISTER_USER

            // Create payload
            message.Payload.Writer.Write(_Session.UserId);
            // Register and deregister use the same message type 629. This flag is the only
            // difference: true registers and false deregisters.
            message.Payload.Writer.Write(true);

            Message response = _Session.SendMessageAndThrowIfError(message);

            // Parse the custom data
            int processErr = response.Payload.Reader.ReadInt32();

            // On success the server sends five fields after the status, in this order. On failure
            // only an error string follows.
            if (processErr == 0)
            {
                // Set the data
                int email_privileges = response.Payload.Reader.ReadInt32();
                string encryptedEmailPasssword = response.Payload.Reader.ReadString();

                bool emailAddressEditable = response.Payload.Reader.ReadBoolean();
                bool canTransferFiles = response.Payload.Reader.ReadBoolean();
                bool canExecuteApplications = response.Payload.Reader.ReadBoolean();

                // Deserialize
                return new RegisterUserData(email_privileges, encryptedEmailPasssword, emailAddressEditable, canTransferFiles, canExecuteApplications);
            }
            else
            {
                // Read the error
                string strError = response.Payload.Reader.ReadString();

                // Throw the error contained within
                throw new IceLibException(strError);
            }
        }

        /// <summary>
        /// Registers the user with the server when parameter usage is enabled.
        /// </summary>
        /// <param name="completedCallback">The delegate to invoke when the task is complete.</param>
        /// <param name="userState">The object containing state information for this asynchronous operation.</param>
        [Obsolete("Registering recorder users is no longer required.")]
        public void RegisterUserAsync(EventHandler<RegisterUserCompletedEventArgs> completedCallback, object userState)
        {
            // Create a taskId
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                AsyncRecordingsManagerState asyncState;

                try
                {
                    // Create the state object
                    asyncState = new AsyncRecordingsManagerState(taskId, completedCallback, userState);

                    // Perform the task and use AsyncOperationManager for completions
                    _AsyncTaskTracker.PerformTask(asyncState, RegisterUserAsyncPerformTask,
                        RegisterUserAsyncCompleted);
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Registers the user with the server.
        /// </summary>
        /// <returns>A <see cref="RegisterUserData" /> object.</returns>
        [Obsolete("Registering recorder users is no longer required.")]
        public RegisterUserData RegisterUser()
        {
            // The result is returned outside the trace scope, after that context has been
            // disposed.
            RegisterUserData registerUserData;

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    registerUserData = RegisterUserImpl();
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }

            return registerUserData;
        }

        /// <summary>
        /// Stores the result in the state for RegisterUserAsyncCompleted. Exceptions are rethrown
        /// after logging so they reach the tracker.
        /// </summary>
        private void RegisterUserAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    // Perform the task
                    asyncState.RegisterUserData = RegisterUserImpl();
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion args from whatever the perform step left in the state: the data,
        /// or else the exception or cancel flag.
        /// </summary>
        private void RegisterUserAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Complete using the ProcessCompletedEventArgs
                var asyncCompletedEventArgs = new RegisterUserCompletedEventArgs(
                    userData: asyncState.RegisterUserData,
                    error: asyncState.Exception,
                    cancelled: asyncState.Cancelled,
                    userState: asyncState.UserState);

                EventHelper.SafeRaise(asyncState._RegisterUserCompletedCallback, this, asyncCompletedEventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        private void DeregisterUserImpl()
        {
            // Check the session   
            _Session.CheckSession();

            // Describe the message
            Message message = _Session.CreateMessage(
                eventId: InternalThinManagerEventIds.eThinManagerReq_RecorderRegisterUser);  // Message Type: 629 - MSG_REGISTER_USER

            // Create payload
            message.Payload.Writer.Write(_Session.UserId);
            // False asks message 629 to deregister, the opposite of RegisterUserImpl.
            message.Payload.Writer.Write(false);

            Message response = _Session.SendMessageAndThrowIfError(message);
            
            // Parse the custom data
            int processErr = response.Payload.Reader.ReadInt32();

            // A successful deregistration carries no data beyond the status, so only the failure
            // branch reads further.
            if (processErr != 0)
            {
                // Error
                string strError = response.Payload.Reader.ReadString();

                // Throw the error contained within
                throw new IceLibException(strError);
            }
        }

        /// <summary>
        /// Deregisters the user with the server when parameter usage is enabled.
        /// </summary>
        [Obsolete("Registering recorder users is no longer required.")]
        public void DeregisterUser()
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            {
                try
                {
                    DeregisterUserImpl();
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deregisters the user with the server when parameter usage is enabled.
        /// </summary>
        /// <param name="completedCallback">The delegate to call when an asynchronous operation completes.</param>
        /// <param name="userState">The object containing state information for this asynchronous operation.</param>
        [Obsolete("Registering recorder users is no longer required.")]
        public void DeregisterUserAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // Create a taskId
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                AsyncRecordingsManagerState asyncState;

                try
                {
                    // Create the state object
                    asyncState = new AsyncRecordingsManagerState(taskId, completedCallback, userState);

                    // Perform the task and use AsyncOperationManager for completions
                    _AsyncTaskTracker.PerformTask(asyncState, DeregisterUserAsyncPerformTask, DeregisterUserAsyncCompleted);
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void DeregisterUserAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    // Perform the task
                    DeregisterUserImpl();
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// No data is returned, so plain AsyncCompletedEventArgs are enough for deregistration.
        /// </summary>
        private void DeregisterUserAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Complete using the ProcessCompletedEventArgs
                var processCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, processCompletedEventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        #endregion

        #region GetRecorderEmailSettings()

        private RecorderEmailSettings _RecorderEmailSettings;

        private readonly object _RecorderEmailSettingsLock = new object();

        /// <summary>
        /// This request is started by the class itself, so no caller is waiting for the result. A
        /// failure is only logged.
        /// </summary>
        private void GetRecorderEmailSettingsCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Use try-finally to clear the context
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.verbose("event handler");

                // If there was an error, just log it
                if (e.Error != null)
                {
                    TraceTopics.QualityManagement.exception(e.Error);
                }
            }
        }

        private void GetRecorderEmailSettingsImpl()
        {
            // Check the session
            _Session.CheckSession();

            // Describe the message
            Message message = _Session.CreateMessage(
                eventId: InternalThinManagerEventIds.eThinManagerReq_GetRecorderEmailSettings);  // Message Type: 628 - MSG_GET_RECORDER_EMAIL_SETTINGS

            // The reply is not parsed. Only an error from the send surfaces, as an exception.
            _Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Unlike the public async methods, this one has no catch. An exception from PerformTask
        /// goes straight to the constructor or the connection handler that called it.
        /// </summary>
        private void GetRecorderEmailSettingsAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // Create a taskId
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                AsyncRecordingsManagerState asyncState;

                // Create the state object
                asyncState = new AsyncRecordingsManagerState(
                    taskid: taskId,
                    completedCallback: completedCallback,
                    userState: userState);

                // Perform the task and use AsyncOperationManager for completions
                _AsyncTaskTracker.PerformTask(asyncState,
                    GetRecorderEmailSettingsAsyncPerformTask, GetRecorderEmailSettingsAsyncCompleted);
            }
        }

        /// <summary>
        /// The exception is rethrown after logging so it reaches the task tracker instead of ending
        /// here.
        /// </summary>
        private void GetRecorderEmailSettingsAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    // Perform the task
                    GetRecorderEmailSettingsImpl();
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion goes to the callback passed to GetRecorderEmailSettingsAsync, which
        /// internally is GetRecorderEmailSettingsCompleted.
        /// </summary>
        private void GetRecorderEmailSettingsAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Complete using the ProcessCompletedEventArgs
                var asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, asyncCompletedEventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        #endregion

        #region GetPlaybackUri2Secure()

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="allowFileAccessForAttributes">Allows to fetch data directly from server file, without DB load.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal void GetPlaybackUri2SecureAsync(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, string publicKeyData, 
            EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback, object userState)
        {
            // Create a taskId
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                AsyncRecordingsManagerState asyncState;

                TraceTopics.QualityManagement.note("recordingId={}, InstanceId={}", recordingId, _InstanceId);

                try
                {
                    // Create the state object
                    asyncState = new AsyncRecordingsManagerState(
                        stringValue: recordingId,
                        mediaType: mediaType,
                        screenRecordingParticipantId: screenRecordingParticipantId,
                        attachmentId: attachmentId,
                        taskId: taskId,
                        allowFileAccessForAttributes: allowFileAccessForAttributes,
                        publicKeyData: publicKeyData,
                        completedCallback: completedCallback,
                        requestHTTPS: true,
                        userState: userState);

                    // Perform the task and use AsyncOperationManager for completions
                    _AsyncTaskTracker.PerformTask(asyncState,
                        GetPlaybackUri2AsyncPerformTask, GetPlaybackUriAsyncCompleted);
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal RecordingUriData GetPlaybackUri2Secure(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, string publicKeyData)
        {
            // This overload defaults allowFileAccessForAttributes to false.
            return GetPlaybackUri2Secure(recordingId, mediaType, screenRecordingParticipantId, attachmentId, false, publicKeyData);
        }

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="allowFileAccessForAttributes">Allows to fetch data directly from server file, without DB load.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal RecordingUriData GetPlaybackUri2Secure(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, string publicKeyData)
        {
            try
            {
                TraceTopics.QualityManagement.note("Fetching playback URI.  recordingId={}, InstanceId={}", recordingId, _InstanceId);

                // Validate the parameters
                if (String.IsNullOrEmpty(recordingId))
                    throw new ArgumentNullException("recordingId");

                // True selects the secure variant, matching the Secure async path.
                RecordingUriData uriData = GetPlaybackUri2Impl(recordingId, mediaType, screenRecordingParticipantId, attachmentId, allowFileAccessForAttributes, publicKeyData, true);

                return uriData;
            }
            catch (Exception processErr)
            {
                TraceTopics.QualityManagement.exception(processErr, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="allowFileAccessForAttributes">Allows to fetch data directly from server file, without DB load.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal void GetPlaybackUri2Async(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, string publicKeyData,
            EventHandler<GetPlaybackUriCompletedEventArgs> completedCallback, object userState)
        {
            // Create a taskId
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                AsyncRecordingsManagerState asyncState;

                TraceTopics.QualityManagement.note("recordingId={}, InstanceId={}", recordingId, _InstanceId);

                try
                {
                    // Create the state object
                    asyncState = new AsyncRecordingsManagerState(
                        recordingId,
                        mediaType,
                        screenRecordingParticipantId,
                        attachmentId,
                        taskId,
                        allowFileAccessForAttributes,
                        publicKeyData,
                        completedCallback,
                        false,
                        userState);

                    // Perform the task and use AsyncOperationManager for completions
                    _AsyncTaskTracker.PerformTask(asyncState,
                        GetPlaybackUri2AsyncPerformTask, GetPlaybackUriAsyncCompleted);
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal RecordingUriData GetPlaybackUri2(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, string publicKeyData)
        {
            // This overload defaults allowFileAccessForAttributes to false.
            return GetPlaybackUri2(recordingId, mediaType, screenRecordingParticipantId, attachmentId, false, publicKeyData);
        }

        /// <summary>
        /// Gets the playback URI for the specified recording.
        /// </summary>
        /// <param name="recordingId">Identifier of the recording file for which to fetch the URI.</param>
        /// <param name="mediaType">The type of media to play.</param>
        /// <param name="screenRecordingParticipantId">Identifies which endpoint/participant from for which to play a screen recording in a multi-screen environment.</param>
        /// <param name="attachmentId">Identifies which attachment from which to play a screen recording in a multi-attachment environment.</param>
        /// <param name="allowFileAccessForAttributes">Allows to fetch data directly from server file, without DB load.</param>
        /// <param name="publicKeyData">The RSA public key in PEM format.</param>
        internal RecordingUriData GetPlaybackUri2(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, string publicKeyData)
        {
            try
            {
                TraceTopics.QualityManagement.note("Fetching playback URI.  recordingId={}, InstanceId={}", recordingId, _InstanceId);

                // Validate the parameters
                if (String.IsNullOrEmpty(recordingId))
                    throw new ArgumentNullException("recordingId");

                // False here is the only difference from GetPlaybackUri2Secure.
                RecordingUriData uriData = GetPlaybackUri2Impl(recordingId, mediaType, screenRecordingParticipantId, attachmentId, allowFileAccessForAttributes, publicKeyData, false);

                return uriData;
            }
            catch (Exception processErr)
            {
                TraceTopics.QualityManagement.exception(processErr, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        private void GetPlaybackUri2AsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            // Use try-finally to clear the context
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    // Perform the task
                    asyncState.UriData = GetPlaybackUri2Impl(asyncState.StringValue, asyncState.MediaType, asyncState.ScreenRecordingParticipantId, asyncState.AttachmentId, asyncState.AllowFileAccessForAttributes, asyncState.PublicKeyData, asyncState.RequestHTTPS);
                }
                catch (Exception processError)
                {
                    TraceTopics.QualityManagement.exception(processError, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends message 845 and returns the URI, the RSA data and any warning. A nonzero status
        /// becomes an IceLibException carrying the server's text. Every failure is logged and
        /// rethrown.
        /// </summary>
        private RecordingUriData GetPlaybackUri2Impl(string recordingId, RecordingMediaType mediaType, string screenRecordingParticipantId, int attachmentId, bool allowFileAccessForAttributes, string publicKeyData, bool requestHTTPS)
        {
            try
            {
                // Check the session
                _Session.CheckSession();

                // Describe the message
                Message message = _Session.CreateMessage(
                    eventId: InternalThinManagerEventIds.eThinManagerReq_GetRecordingPlaybackUri2);  // Message Type: 845 - MSG_GET_RECORDING_PLAYBACK_URI2_SECURE

                // This writer wraps the payload stream, so the marker framing and fields go into
                // the same message body that the session sends.
                BinaryWriter writer = new BinaryWriter(message.Payload.Writer.BaseStream);

                // Create payload
                writer.WriteMarkerStart();

                writer.Write(recordingId);
                writer.Write(Convert.ToUInt32(mediaType));
                writer.Write(screenRecordingParticipantId);
                writer.Write(attachmentId);
                writer.Write(allowFileAccessForAttributes);
                // A false is still written in the old flag's slot so that publicKeyData and
                // requestHTTPS stay where the server expects them in this fixed field order.
                writer.Write(false);                   // deprecated: originalFlag
                writer.Write(publicKeyData);
                // Only the Secure entry points pass true here. GetPlaybackUri2 and
                // GetPlaybackUri2Async pass false.
                writer.Write(requestHTTPS);

                writer.WriteMarkerEnd();

                Message response = _Session.SendMessageAndThrowIfError(message);

                // Extract the data
                BinaryReader reader = new BinaryReader(response.Payload.Reader.BaseStream);

                // Parse the custom data
                reader.ReadMarkerStart();
        
                // The status code sits alone in its own marker block. The block after it holds
                // either the URI fields or an error string, depending on this value.
                int processErr = reader.ReadInt32();
                
                // This first block must be closed before the second is opened, on both the success
                // and error paths, or the reader falls out of step with the payload.
                reader.ReadMarkerEnd();

                if (processErr == 0)
                {
                    // Success
                    reader.ReadMarkerStart();

                    // Read URI details
                    string uri = reader.ReadString();

                    // Read RSA Data
                    UInt32 rsaDataSize = reader.ReadUInt32();

                    byte[] rsaData = new byte[rsaDataSize];
                    rsaData = reader.ReadBinary();
                    
                    // Read Warning message
                    string warningMessage = reader.ReadString();
                    
                    reader.ReadMarkerEnd();

                    // Return the "OK" result
                    return new RecordingUriData(new Uri(uri, UriKind.Absolute), rsaData, warningMessage);
                }
                else
                {
                    // Error
                    reader.ReadMarkerStart();
                    string errMsg = reader.ReadString();
                    reader.ReadMarkerEnd();

                    // Throw the error contained within
                    throw new IceLibException(errMsg);
                }   
            }
            catch(Exception processErr)
            {
                TraceTopics.QualityManagement.exception(processErr);
                throw;
            }
        }

        #endregion
    }
}
