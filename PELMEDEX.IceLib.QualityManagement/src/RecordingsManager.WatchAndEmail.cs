/*
 * Lets a caller fetch an export link, turn server change notifications on and off and send
 * recordings by e-mail through the session. Each public or internal operation has a synchronous
 * form that calls a shared Impl method; the async forms run the same Impl through
 * _AsyncTaskTracker as a perform step followed by a completion step that raises the caller's
 * callback. One message handler receives three kinds of server notification and sends each to a
 * decoder that reads the payload in wire order. One decoder caches the recorder e-mail settings
 * under _RecorderEmailSettingsLock, and SendRecordingsEmailImpl needs that cached value to pick
 * the sender address, so an e-mail-settings notification has to arrive before any e-mail can be
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// The RecordingsManager object provides information and control of Recordings created
    /// by the Recording Services in IC.
    /// </summary>
    public partial class RecordingsManager
    {
        #region export

        /// <summary>
        /// Perform step of the export-link task: it copies the request fields out of the shared
        /// async state, calls GetExportUriImpl and stores the result in UriData, where
        /// GetExportUriAsyncCompleted reads it back.
        /// </summary>
        private void GetExportUriAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            // The session id and task id are pushed into the trace context so that every trace
            // line written inside this block can be tied to this session and task.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    asyncState.UriData = GetExportUriImpl(asyncState.StringValue, asyncState.MediaType, asyncState.ScreenRecordingParticipantId, asyncState.AttachmentId, asyncState.RequestHTTPS);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    // The exception is logged and then rethrown rather than swallowed, so the task
                    // runner that invoked this step still sees the failure.
                    throw;
                }
            }
        }

        private void GetExportUriAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // UriData is null when the Impl call never stored a result, for example after it
                // threw; the Uri passed to the callback is then null and the failure is carried in
                // Exception.
                var eventArgs = new GetExportUriCompletedEventArgs
                                    (
                                        asyncState.UriData == null ? null : asyncState.UriData.Uri, 
                                        asyncState.Exception, 
                                        asyncState.Cancelled, 
                                        asyncState.UserState
                                   );
                // The callback is raised through EventHelper.SafeRaise with this manager as the
                // sender, together with the trace topic and the instance id.
                EventHelper.SafeRaise(asyncState._GetExportUriCompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        #endregion

        #region watching

        /// <summary>
        /// Registers messages being receieved by this object.
        /// </summary>
        private void RegisterEventHandlers()
        {
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                try 
	            {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    // One delegate is registered for all three event ids; HandleChangeNotification
                    // then switches on the message's EventID to pick the right decoder.
                    var changeNotificationHandler = new EventHandler<MessageReceivedEventArgs>(HandleChangeNotification);

                    // Register recorder qdr notification
                    _Session.RegisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderQDRNotification, changeNotificationHandler);
                    // Register recorder database notification
                    _Session.RegisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderDatabaseNotificationRequest, changeNotificationHandler);
                    // Register recorder email settings notification
                    _Session.RegisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderEmailSettings, changeNotificationHandler);
	            }
	            catch (Exception targetInvocationException)
	            {
                    // The exception is logged but not rethrown, so a failure part-way through
                    // leaves any earlier registrations in place and the caller is not told.
                    TraceTopics.QualityManagement.exception(targetInvocationException, "InstanceId={}", _InstanceId);
	            }
            }
        }

        /// <summary>
        /// De-registers messages being receieved by this object.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                try
                {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    // A new delegate is built here instead of reusing the registered one; it wraps
                    // the same method on the same instance, and .NET delegates with the same
                    // target and method compare equal.
                    var changeNotificationHandler = new EventHandler<MessageReceivedEventArgs>(HandleChangeNotification);

                    // deregister recorder qdr settings notification
                    _Session.DeregisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderQDRNotification, changeNotificationHandler);
                    // deregister recorder database notification
                    _Session.DeregisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderDatabaseNotificationRequest, changeNotificationHandler);
                    // deregister recorder email settings notification
                    _Session.DeregisterMessageHandler(EventIds.RecorderModuleQualityManagement_RecorderEmailSettings, changeNotificationHandler);
                }
                catch (Exception targetInvocationException)
                {
                    // As in RegisterEventHandlers, a failure is only logged, so any registrations
                    // after the failing call stay active.
                    TraceTopics.QualityManagement.exception(targetInvocationException, "InstanceId={}", _InstanceId);
                }
            }
        }

        /// <summary>
        /// Dispatches change notifications received from the server.
        /// </summary>
        private void HandleChangeNotification(object sender, MessageReceivedEventArgs e)
        {
            using (ScopeTrace trace = TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.QualityManagement.note("EventId={}, InstanceId={}", e.Message.EventID, _InstanceId);
                    // The event id picks the decoder; each decoder reads the payload in the exact
                    // field order the server wrote it.
                    switch (e.Message.EventID)
                    {
                        case EventIds.RecorderModuleQualityManagement_RecorderQDRNotification:
                            HandleRecorderQDRChange(e.Message);
                            break;

                        case EventIds.RecorderModuleQualityManagement_RecorderDatabaseNotificationRequest:
                            HandleRecorderDBChange(e.Message);
                            break;
                            
                        case EventIds.RecorderModuleQualityManagement_RecorderEmailSettings:
                            HandleRecorderEmailSettingsChanged(e.Message);
                            break;

                        // An event id this switch does not handle is traced as a warning and then
                        // dropped without error.
                        default:
                            TraceTopics.QualityManagement.warning("Unknown message received EventId={}", e.Message.EventID);
                            break;
                    }
                }
                catch (Exception sessionNotFoundException)
                {
                    TraceTopics.QualityManagement.exception(sessionNotFoundException, "InstanceId={}", _InstanceId);
                    // Unlike the register and deregister methods, decoding errors are rethrown
                    // after logging, so they reach whatever raised the message event.
                    throw;
                }

            }
        }
        
        /// <summary>
        /// Handles response received from the server when our recorder email configuration changes.
        /// </summary>
        /// <param name="message"></param>
        private void HandleRecorderEmailSettingsChanged(Message message)
        {
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                // Wire order is default address, use-system flag, user address, and the reads must
                // follow it. The settings are replaced by a new object under the lock, so
                // SendRecordingsEmailImpl never sees a half-updated mix of the three values.
                string defaultEmailAddress = message.Payload.Reader.ReadString();
                bool useSystem = message.Payload.Reader.ReadBoolean();
                string userEmailAddress = message.Payload.Reader.ReadString();

                // Obtain a lock on the object for email settings
                lock (_RecorderEmailSettingsLock)
                {
                    // update the cached recorder email settings object
                    _RecorderEmailSettings = new RecorderEmailSettings(defaultEmailAddress, useSystem, userEmailAddress);
                }
            }
        }

        /// <summary>
        /// Handles response received from the server when our recorder database changes.
        /// </summary>
        /// <param name="message"></param>
        private void HandleRecorderDBChange(Message message)
        {
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                // Eight fields are read in wire order: type, database id, batch size,
                // questionnaire id, person name, screen-record count, instance id, mpcx id. The
                // event-args constructor below takes batchSize before databaseId, so its parameter
                // order does not match the read order.
                RecorderDatabaseNotificationType notificationType = (RecorderDatabaseNotificationType)message.Payload.Reader.ReadInt32();
                string databaseId = message.Payload.Reader.ReadString();
                int batchSize = message.Payload.Reader.ReadInt32();
                string questionnaireId = message.Payload.Reader.ReadString();
                string personName = message.Payload.Reader.ReadString();
                int numberOfScreenRecords = message.Payload.Reader.ReadInt32();
                string instanceID = message.Payload.Reader.ReadString();
                string mpcxId = message.Payload.Reader.ReadString();

                // The payload is read whether or not anyone is subscribed; when the event is null
                // the decoded values are just discarded.
                if (HandleRecorderDatabaseUpdate != null)
                {
                    // The event is raised on the thread that delivered the server message, with
                    // this manager as the sender.
                    HandleRecorderDatabaseUpdate(this, new RecorderDatabaseUpdateEventArgs(notificationType, batchSize, databaseId, instanceID, questionnaireId, personName, numberOfScreenRecords, mpcxId));
                }
            }
        }

        /// <summary>
        /// Handles response received from the server when our recorder database for Questionnaire DIrectory Rights changes.
        /// </summary>
        /// <param name="message"></param>
        private void HandleRecorderQDRChange(Message message)
        {
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                // This payload carries a single string, the id of the questionnaire directory
                // rights entry that changed.
                string qdrId = message.Payload.Reader.ReadString();

                if (HandleRecorderQuestionnaireDirectoryRightsChanged != null)
                {
                    HandleRecorderQuestionnaireDirectoryRightsChanged(this, new RecorderQuestionnaireDirectoryRightsChangedEventArgs(qdrId));
                }
            }
        }

        /// <summary>
        /// Sends a settings request whose single boolean payload true switches the questionnaire
        /// directory rights watch on; StopQuestionnaireDirectoryRightsWatchImpl sends the same
        /// request with false.
        /// </summary>
        private void StartQuestionnaireDirectoryRightsWatchImpl()
        {
            // The session is checked before the request is built; the stop form instead returns
            // quietly when the connection is down.
            _Session.CheckSession();

            Message request = _Session.CreateMessage(EventIds.SettingsClientRequest_RecorderQdrWatchSetting);
            request.Payload.Writer.Write(true);
            _Session.SendMessageAndThrowIfError(request);
        }

        internal void StartQuestionnaireDirectoryRightsWatch()
        {
            StartQuestionnaireDirectoryRightsWatchImpl();
        }
            
        /// <summary>
        /// Returns without sending when there is no session or the connection is not Up, so a stop
        /// during teardown or after a disconnect sends nothing and does not throw.
        /// </summary>
        private void StopQuestionnaireDirectoryRightsWatchImpl()
        {
            if (_Session == null || _Session.ConnectionState != ConnectionState.Up)
            {
                return;
            }

            Message request = _Session.CreateMessage(EventIds.SettingsClientRequest_RecorderQdrWatchSetting);
            request.Payload.Writer.Write(false);
            _Session.SendMessageAndThrowIfError(request);
        }

        internal void StopQuestionnaireDirectoryRightsWatch()
        {
            StopQuestionnaireDirectoryRightsWatchImpl();
        }

        /// <summary>
        /// Turns on recorder database notifications by sending true on the notification-setting
        /// event; the server's pushes then reach HandleRecorderDBChange through the registered
        /// message handler.
        /// </summary>
        private void StartWatchImpl()
        {
            _Session.CheckSession();

            Message request = _Session.CreateMessage(EventIds.RecorderModuleQualityManagement_RecorderDataBaseNotificationSetting);
            request.Payload.Writer.Write(true);
            _Session.SendMessageAndThrowIfError(request);
        }

        internal void StartWatch()
        {
            StartWatchImpl();
        }

        /// <summary>
        /// Starts the watch in the background through the task tracker; completedCallback receives
        /// the exception or cancel state along with userState.
        /// </summary>
        internal void StartWatchAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scope so the same id tags both the
            // scheduling trace lines here and those written later by the perform and completion
            // steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    AsyncRecordingsManagerState asyncState = new AsyncRecordingsManagerState(taskId, completedCallback, userState);
                    // PerformTask receives the state plus two steps: StartWatchAsyncPerformTask
                    // does the work and StartWatchAsyncCompleted reports the result.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchAsyncPerformTask, StartWatchAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs StartWatchImpl inside the task's trace context; an exception is logged and rethrown
        /// so the task runner sees it.
        /// </summary>
        private void StartWatchAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    StartWatchImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // There is no result value, so the callback gets only the exception, the cancel
                // flag and the caller's user state.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }


        /// <summary>
        /// Mirror of StartWatchImpl with a false payload, guarded so that it returns without
        /// sending when there is no session or the connection is not Up.
        /// </summary>
        private void StopWatchImpl()
        {
            if (_Session == null || _Session.ConnectionState != ConnectionState.Up)
            {
                return;
            }

            Message request = _Session.CreateMessage(EventIds.RecorderModuleQualityManagement_RecorderDataBaseNotificationSetting);
            request.Payload.Writer.Write(false);
            _Session.SendMessageAndThrowIfError(request);

        }

        internal void StopWatch()
        {
            StopWatchImpl();
        }
        
        /// <summary>
        /// Same task pattern as StartWatchAsync but with the stop steps; because StopWatchImpl
        /// returns quietly on a down connection, the callback can report success even though
        /// nothing was sent.
        /// </summary>
        internal void StopWatchAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    AsyncRecordingsManagerState asyncState = new AsyncRecordingsManagerState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchAsyncPerformTask, StopWatchAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step for the async stop; it shares the logging and rethrow pattern of
        /// StartWatchAsyncPerformTask.
        /// </summary>
        private void StopWatchAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        #endregion

        #region Recording email

        /// <summary>
        /// Checks the arguments before scheduling, so a bad argument throws on the caller's thread
        /// instead of reaching the callback; ccRecipients alone may be null.
        /// </summary>
        public void SendRecordingsEmailAsync(IEnumerable<EmailAddress> toRecipients, IEnumerable<EmailAddress> ccRecipients, string subject, string bodyText, IEnumerable<string> recordingIds, EmailPriority importance, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The null checks come first so that the emptiness checks below never enumerate a null
            // argument.
            if (toRecipients == null) { throw new ArgumentNullException("toRecipients"); }
            if (subject == null) { throw new ArgumentNullException("subject"); }
            if (bodyText == null) { throw new ArgumentNullException("bodyText"); }
            if (recordingIds == null) { throw new ArgumentNullException("recordingIds"); }

            // Make sure no one's passing in empty collections.
            if (ConvertToCollection(toRecipients).Count == 0)
            {
                // The synchronous form throws the same exception type for an empty list, but with
                // a localized message and the parameter name.
                throw new ArgumentException();
            }
            if (ConvertToCollection(recordingIds).Count == 0)
            {
                throw new ArgumentException();
            }

            // The task id is taken before the trace scope opens so the verbose e-mail dump below
            // is tagged with it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.QualityManagement.scope())
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);
                
                // The e-mail summary is built only when verbose tracing is on, so the string work
                // is skipped otherwise. Each argument is enumerated again here, on top of the
                // count checks above.
                if (TraceTopics.QualityManagement.should_trace(I3Trace.TraceLevel_VerboseNote))
                {
                    string emailString = "Subject: " + subject + Environment.NewLine;
                    emailString += bodyText + Environment.NewLine;
                    emailString += "To: ";
                    foreach (EmailAddress recipient in toRecipients)
                    {
                        emailString += (recipient.DisplayName + " (" + recipient.Address + ")");
                    }
                    emailString += Environment.NewLine;
                    // Cc is optional, so the Cc line is left out of the trace when no list was
                    // given.
                    if (ccRecipients != null)
                    {
                        emailString += "Cc: ";
                        foreach (EmailAddress recipient in ccRecipients)
                        {
                            emailString += (recipient.DisplayName + " (" + recipient.Address + ")");
                        }
                        emailString += Environment.NewLine;
                    }
                    emailString += "Recording IDs: ";
                    foreach (String id in recordingIds)
                    {
                        emailString += id + " ";
                    }
                    emailString += Environment.NewLine;
                    emailString += bodyText;
                    TraceTopics.QualityManagement.verbose("{}", emailString);
                }

                try
                {
                    // The state object carries every e-mail argument to
                    // SendRecordingsEmailAsyncPerformTask, which passes them on to
                    // SendRecordingsEmailImpl.
                    AsyncRecordingsManagerState asyncState = new AsyncRecordingsManagerState(toRecipients, ccRecipients, subject, bodyText, recordingIds, importance, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendRecordingsEmailAsyncPerformTask, SendRecordingsEmailAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step for the async e-mail; a missing cached e-mail setting or a send error is
        /// thrown by SendRecordingsEmailImpl, logged here and rethrown.
        /// </summary>
        private void SendRecordingsEmailAsyncPerformTask(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                try
                {
                    SendRecordingsEmailImpl(asyncState.ToRecipients, asyncState.CCRecipients, asyncState.EmailSubject, asyncState.EmailBody, asyncState.RecordingIds, asyncState.Importance);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SendRecordingsEmailAsyncCompleted(AsyncRecordingsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.QualityManagement, _InstanceId);
            }
        }

        /// <summary>
        /// Synchronous e-mail send; it applies the same checks and verbose trace as
        /// SendRecordingsEmailAsync and then calls SendRecordingsEmailImpl on the caller's thread.
        /// </summary>
        public void SendRecordingsEmail(IEnumerable<EmailAddress> toRecipients, IEnumerable<EmailAddress> ccRecipients, string subject, string bodyText, IEnumerable<string> recordingIds, EmailPriority importance)
        {
            if (toRecipients == null) { throw new ArgumentNullException("toRecipients"); }
            if (subject == null) { throw new ArgumentNullException("subject"); }
            if (bodyText == null) { throw new ArgumentNullException("bodyText"); }
            if (recordingIds == null) { throw new ArgumentNullException("recordingIds"); }

            // An empty To list or an empty recording id list is refused before any trace scope
            // opens or any message is built.
            if (ConvertToCollection(toRecipients).Count == 0)
            {
                throw new ArgumentException(Localization.LoadString(_Session, "TO_RECIPIENTS_ARGUMENT_ERROR"), "toRecipients");
            }
            if (ConvertToCollection(recordingIds).Count == 0)
            {
                throw new ArgumentException(Localization.LoadString(_Session, "RECORDING_IDS_ARGUMENT_ERROR"), "recordingIds");
            }

            using (TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace trace = TraceTopics.QualityManagement.scope())
            {
                try
                {
                    TraceTopics.QualityManagement.note("InstanceId={}", _InstanceId);

                    // The trace dump is gated on the verbose level, as in the async form, so the
                    // concatenation costs nothing when that level is off.
                    if (TraceTopics.QualityManagement.should_trace(I3Trace.TraceLevel_VerboseNote))
                    {
                        string emailString = "Subject: " + subject + Environment.NewLine;
                        emailString += bodyText + Environment.NewLine;
                        emailString += "To: ";
                        foreach (EmailAddress recipient in toRecipients)
                        {
                            emailString += (recipient.DisplayName + " (" + recipient.Address + ")");
                        }
                        emailString += Environment.NewLine;
                        if (ccRecipients != null)
                        {
                            emailString += "Cc: ";
                            foreach (EmailAddress recipient in ccRecipients)
                            {
                                emailString += (recipient.DisplayName + " (" + recipient.Address + ")");
                            }
                            emailString += Environment.NewLine;
                        }
                        emailString += "Recording IDs: ";
                        foreach (String id in recordingIds)
                        {
                            emailString += id + " ";
                        }
                        emailString += Environment.NewLine;
                        emailString += bodyText;
                        TraceTopics.QualityManagement.verbose("{}", emailString);
                    }

                    // Exceptions from the send, including NotCachedException when no e-mail
                    // settings are cached, are logged below and rethrown to the caller.
                    SendRecordingsEmailImpl(toRecipients, ccRecipients, subject, bodyText, recordingIds, importance);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies any sequence into a new Collection so it can be counted and walked more than
        /// once; a null argument gives an empty collection instead of an exception.
        /// </summary>
        internal static Collection<T> ConvertToCollection<T>(IEnumerable<T> list)
        {
            Collection<T> result = new Collection<T>();

            // Returning an empty collection for null lets the callers use Count == 0 for an empty
            // list and lets the cc path share the helper.
            if (list != null)
            {
                foreach (T item in list)
                {
                    result.Add(item);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Builds one request in a fixed wire order and sends it. Example with two To addresses, no
        /// Cc and one recording id: 2, address1, name1, address2, name2, 0, sender, subject, body,
        /// 1, id, importance.
        /// </summary>
        private void SendRecordingsEmailImpl(IEnumerable<EmailAddress> toRecipients, IEnumerable<EmailAddress> ccRecipients, string subject, string bodyText, IEnumerable<string> recordingIds, EmailPriority importance)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                // The session is checked once here, before any work, and again just before
                // sending.
                _Session.CheckSession();

                Message request = _Session.CreateMessage(EventIds.RecorderModuleQualityManagement_EmailRecorderRecordingRequest);

                // Each recipient is written as a count followed by address-then-display-name
                // pairs, so the reader on the other side knows how many pairs to expect.
                Collection<EmailAddress> toList = ConvertToCollection(toRecipients);
                request.Payload.Writer.Write(toList.Count);
                foreach (EmailAddress address in toList)
                {
                    request.Payload.Writer.Write(address.Address);
                    request.Payload.Writer.Write(address.DisplayName);
                }
                // A null Cc list is written as a count of zero, so the field sequence that follows
                // is the same either way.
                if (ccRecipients != null)
                {
                    Collection<EmailAddress> ccList = ConvertToCollection(ccRecipients);
                    request.Payload.Writer.Write(ccList.Count);
                    foreach (EmailAddress address in ccList)
                    {
                        request.Payload.Writer.Write(address.Address);
                        request.Payload.Writer.Write(address.DisplayName);
                    }
                }
                else 
                { 
                    // Writing 0 keeps the sender-address field at the position the receiver
                    // expects.
                    request.Payload.Writer.Write(0); 
                }

                // The sender address is read under the same lock the notification handler uses
                // when it replaces the cached settings, so the flag and the address come from one
                // settings object.
                lock (_RecorderEmailSettingsLock)
                {
                    if (_RecorderEmailSettings != null)
                    {
                        // send the system's email address if configured to use it, otherwise the user's email address
                        if (_RecorderEmailSettings.UseSystemEmailAddress) 
                        {
                            request.Payload.Writer.Write(_RecorderEmailSettings.SystemEmailAddress);
                        } 
                        else 
                        {
                            request.Payload.Writer.Write(_RecorderEmailSettings.UserEmailAddress);
                        }
                    }
                    else
                    {
                        // No cached settings means no sender address to write, so the send is
                        // refused; the half-built request is abandoned and nothing is sent.
                        throw new NotCachedException("Recorder e-mail settings");
                    }
                }

                // Subject and body follow the sender address; they were checked for null by the
                // public callers.
                request.Payload.Writer.Write(subject);
                request.Payload.Writer.Write(bodyText);

                // Recording ids use the same count-then-items layout as the recipient lists.
                Collection<string> stringRecordingIds = ConvertToCollection(recordingIds);
                request.Payload.Writer.Write(stringRecordingIds.Count);
                foreach (string recordingId in stringRecordingIds)
                {
                    request.Payload.Writer.Write(recordingId);
                }

                // Importance is mapped to the internal enum and written as an unsigned 32-bit
                // value, which is its last field.
                request.Payload.Writer.Write((uint)ToInternalEmailImportance(importance));

                // The session is checked again just before sending, since building the payload and
                // waiting for the settings lock takes time.
                _Session.CheckSession();
                _Session.SendMessageAndThrowIfError(request);
            }
        }

        /// <summary>
        /// Maps the public priority to the internal value; High becomes EmailImportance_Important
        /// and Low and Normal map to their namesakes.
        /// </summary>
        private static InternalEmailImportance ToInternalEmailImportance(EmailPriority priority)
        {
            switch (priority)
            {
                case EmailPriority.Low:
                    return InternalEmailImportance.EmailImportance_Low;
                case EmailPriority.Normal:
                    return InternalEmailImportance.EmailImportance_Normal;
                case EmailPriority.High:
                    return InternalEmailImportance.EmailImportance_Important;
                // Any other value, such as an integer cast to EmailPriority, is traced as a
                // warning and sent as Normal instead of throwing.
                default:
                    TraceTopics.QualityManagement.warning("Unknown internal enum value, defaulted to EmailImportance_Normal.");
                    return InternalEmailImportance.EmailImportance_Normal;
            }
        }
        #endregion
    }
}
