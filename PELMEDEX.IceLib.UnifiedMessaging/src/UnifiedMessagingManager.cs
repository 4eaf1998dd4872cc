using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Provides access to the Unified Messaging voicemails and faxes of a session: the voicemail
    /// summary, the fax list the server sends, sending faxes and watching their progress, and the
    /// fax server settings.
    /// </summary>
    /// <remarks>
    /// The manager keeps one <see cref="VoicemailMessage"/> and one <see cref="FaxMessage"/> per
    /// message id. A message listed again by a later summary is the same object, so handlers
    /// attached to it keep working.
    /// </remarks>
    public class UnifiedMessagingManager
    {
        #region Private Members

        /// <summary>
        /// Matches a GUID with or without braces, for example
        /// {6F9619FF-8B86-D011-B42D-00C04FC964FF}.
        /// </summary>
        private static readonly Regex _UidPattern = new Regex(
            @"\{?[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12}\}?",
            RegexOptions.CultureInvariant);

        private readonly Session _Session;
        private readonly VoiceMailCache _VoiceMailCache;
        private readonly FaxCache _FaxCache;
        private readonly AsyncTaskTracker<AsyncUnifiedMessagingManagerState> _AsyncTaskTracker;

        /// <summary>
        /// Where the server's play result for a voicemail goes, keyed by voicemail id. Locked on
        /// itself.
        /// </summary>
        private readonly Dictionary<string, VoicemailPlayEventTarget> _VoicemailPlayEventTargets =
            new Dictionary<string, VoicemailPlayEventTarget>();

        /// <summary>
        /// Set once the message light watch has been asked for, so it is asked for only once.
        /// </summary>
        private bool _WatchingMessageLight;
        private readonly object _WatchSyncRoot = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a manager for the session and starts handling the session's voicemail and fax
        /// notifications.
        /// </summary>
        /// <param name="session">The connected session.</param>
        /// <exception cref="ArgumentNullException">session is null.</exception>
        public UnifiedMessagingManager(Session session)
        {
            Guard.ArgumentNotNull(session, "session");

            using (TraceContext.SessionIdFromSession(session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                _Session = session;
                _AsyncTaskTracker = new AsyncTaskTracker<AsyncUnifiedMessagingManagerState>(session);
                _VoiceMailCache = new VoiceMailCache(this);
                _FaxCache = new FaxCache(this);

                _Session.RegisterInternalConnectionStateChangedHandler(SessionInternalConnectionStateChanged);
                RegisterEventHandlers();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the session this manager works on.
        /// </summary>
        public Session Session
        {
            get { return _Session; }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when a voicemail appears in the voicemail summary.
        /// </summary>
        public event EventHandler<VoicemailEventArgs> VoicemailAdded;

        /// <summary>
        /// Occurs when a voicemail is deleted or no longer in the voicemail summary.
        /// </summary>
        public event EventHandler<VoicemailEventArgs> VoicemailRemoved;

        /// <summary>
        /// Occurs when the server reports the result of playing a voicemail to the handset
        /// (<see cref="VoicemailMessage.PlayToHandset"/>).
        /// </summary>
        public event EventHandler<VoicemailServerPlayResultEventArgs> VoicemailServerPlayResult;

        /// <summary>
        /// Occurs when a fax appears in the fax list the server sends.
        /// </summary>
        public event EventHandler<FaxEventArgs> FaxAdded;

        /// <summary>
        /// Occurs when a fax is deleted or no longer in the fax list.
        /// </summary>
        public event EventHandler<FaxEventArgs> FaxRemoved;

        /// <summary>
        /// Occurs when the server reports the progress of a sent fax.
        /// </summary>
        public event EventHandler<FaxMonitorUpdateEventArgs> FaxMonitorUpdate;

        #endregion

        #region Voicemail

        /// <summary>
        /// Retrieves the user's voicemails from the server.
        /// </summary>
        /// <returns>The voicemails, in the server's order.</returns>
        /// <exception cref="IceLibException">The server refused the request.</exception>
        public ReadOnlyCollection<VoicemailMessage> GetVoicemailSummary()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    return GetVoicemailSummaryImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Retrieves the user's voicemails from the server asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when the summary has arrived.</param>
        /// <param name="userState">An optional user-supplied object passed to completedCallback.</param>
        public void GetVoicemailSummaryAsync(EventHandler<GetVoicemailSummaryCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.UnifiedMessaging.status("Invoked.");
                var asyncState = new AsyncUnifiedMessagingManagerState(taskId, userState);
                asyncState.VoicemailSummaryCompletedCallback = completedCallback;
                _AsyncTaskTracker.PerformTask(asyncState, GetVoicemailSummaryPerformTask, GetVoicemailSummaryCompleted);
            }
        }

        private void GetVoicemailSummaryPerformTask(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    asyncState.Voicemails = GetVoicemailSummaryImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        private void GetVoicemailSummaryCompleted(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new GetVoicemailSummaryCompletedEventArgs(asyncState.Voicemails, asyncState.Exception,
                                                                  asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.VoicemailSummaryCompletedCallback, this, e, TraceTopics.UnifiedMessaging);
            }
        }

        /// <summary>
        /// Asks for the voicemail list (request 211), whose response carries a voicemail-report
        /// document, and brings the cache in line with it. The first call also asks the server to
        /// report message light changes (request 210), on which the list is fetched again.
        /// </summary>
        private ReadOnlyCollection<VoicemailMessage> GetVoicemailSummaryImpl()
        {
            WatchMessageLight();

            Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetVoiceMessageList);
            Message response = _Session.SendMessageAndThrowIfError(request);
            return UpdateVoicemails(response.Payload.Reader.ReadString());
        }

        private void WatchMessageLight()
        {
            lock (_WatchSyncRoot)
            {
                if (_WatchingMessageLight)
                {
                    return;
                }

                Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_WatchMessageLightEvents);
                _Session.SendMessageAndThrowIfError(request);
                _WatchingMessageLight = true;
            }
        }

        /// <summary>
        /// Replaces the cached voicemails by those of the report. A voicemail already cached keeps
        /// its object; new ones raise VoicemailAdded and those missing from the report raise
        /// VoicemailRemoved.
        /// </summary>
        private ReadOnlyCollection<VoicemailMessage> UpdateVoicemails(string report)
        {
            var voicemailList = (XmlVoicemailList)new XmlVoicemailListSerializer().Deserialize(new StringReader(report ?? string.Empty));

            var messages = new List<VoicemailMessage>();
            var addedMessages = new List<VoicemailMessage>();
            foreach (XmlMessage xmlMessage in voicemailList.AllMessages)
            {
                if (xmlMessage == null)
                {
                    continue;
                }

                if (_VoiceMailCache.Contains(xmlMessage.Id))
                {
                    messages.Add(_VoiceMailCache.Get(xmlMessage.Id));
                    continue;
                }

                var message = new VoicemailMessage(xmlMessage, this);
                bool changed, added;
                _VoiceMailCache.Update(message, out changed, out added);
                messages.Add(message);
                if (added)
                {
                    addedMessages.Add(message);
                }
            }

            VoicemailMessage[] removedMessages = _VoiceMailCache.RemoveMessagesExcept(messages.ToArray());
            foreach (VoicemailMessage removed in removedMessages)
            {
                ClearVoicemailPlayEventTarget(removed.Id);
                EventHelper.SafeRaise(VoicemailRemoved, this, new VoicemailEventArgs(removed), TraceTopics.UnifiedMessaging);
            }
            foreach (VoicemailMessage added in addedMessages)
            {
                EventHelper.SafeRaise(VoicemailAdded, this, new VoicemailEventArgs(added), TraceTopics.UnifiedMessaging);
            }
            if (removedMessages.Length > 0 && _VoiceMailCache.GetAll().Length == 0)
            {
                _VoiceMailCache.OnEmpty(EventArgs.Empty);
            }

            return messages.AsReadOnly();
        }

        /// <summary>
        /// Drops a deleted voicemail from the cache and raises VoicemailRemoved.
        /// </summary>
        internal void RemoveFromCache(VoicemailMessage message)
        {
            if (!_VoiceMailCache.Contains(message))
            {
                return;
            }

            _VoiceMailCache.Remove(message);
            ClearVoicemailPlayEventTarget(message.Id);
            EventHelper.SafeRaise(VoicemailRemoved, this, new VoicemailEventArgs(message), TraceTopics.UnifiedMessaging);
            if (_VoiceMailCache.GetAll().Length == 0)
            {
                _VoiceMailCache.OnEmpty(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Records where the next play result for the voicemail goes: back to the voicemail as
        /// playback complete, or out through VoicemailServerPlayResult.
        /// </summary>
        internal void SetVoicemailPlayEventTarget(string messageId, VoicemailPlayEventTarget target)
        {
            Guard.ArgumentNotNull(messageId, "messageId");
            lock (_VoicemailPlayEventTargets)
            {
                _VoicemailPlayEventTargets[messageId] = target;
            }
        }

        internal void ClearVoicemailPlayEventTarget(string messageId)
        {
            if (messageId == null)
            {
                return;
            }

            lock (_VoicemailPlayEventTargets)
            {
                _VoicemailPlayEventTargets.Remove(messageId);
            }
        }

        private VoicemailPlayEventTarget TakeVoicemailPlayEventTarget(string messageId)
        {
            lock (_VoicemailPlayEventTargets)
            {
                VoicemailPlayEventTarget target;
                if (messageId == null || !_VoicemailPlayEventTargets.TryGetValue(messageId, out target))
                {
                    return VoicemailPlayEventTarget.None;
                }

                _VoicemailPlayEventTargets.Remove(messageId);
                return target;
            }
        }

        #endregion

        #region Fax

        /// <summary>
        /// Drops a deleted fax from the cache and raises FaxRemoved.
        /// </summary>
        internal void RemoveFromCache(FaxMessage message)
        {
            if (!_FaxCache.Contains(message))
            {
                return;
            }

            _FaxCache.Remove(message);
            EventHelper.SafeRaise(FaxRemoved, this, new FaxEventArgs(message), TraceTopics.UnifiedMessaging);
            if (_FaxCache.GetAll().Length == 0)
            {
                _FaxCache.OnEmpty(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the cached faxes by those of a fax-report document, as VoicemailMessages are
        /// by UpdateVoicemails.
        /// </summary>
        private void UpdateFaxes(string report)
        {
            var faxList = (XmlFaxList)new XmlFaxListSerializer().Deserialize(new StringReader(report ?? string.Empty));

            var messages = new List<FaxMessage>();
            var addedMessages = new List<FaxMessage>();
            foreach (XmlMessage xmlMessage in faxList.AllMessages)
            {
                if (xmlMessage == null)
                {
                    continue;
                }

                string id = GetUidFromUri(xmlMessage.Id);
                if (_FaxCache.Contains(id))
                {
                    messages.Add(_FaxCache.Get(id));
                    continue;
                }

                var message = new FaxMessage(xmlMessage, this);
                bool changed, added;
                _FaxCache.Update(message, out changed, out added);
                messages.Add(message);
                if (added)
                {
                    addedMessages.Add(message);
                }
            }

            FaxMessage[] removedMessages = _FaxCache.RemoveMessagesExcept(messages.ToArray());
            foreach (FaxMessage removed in removedMessages)
            {
                EventHelper.SafeRaise(FaxRemoved, this, new FaxEventArgs(removed), TraceTopics.UnifiedMessaging);
            }
            foreach (FaxMessage added in addedMessages)
            {
                EventHelper.SafeRaise(FaxAdded, this, new FaxEventArgs(added), TraceTopics.UnifiedMessaging);
            }
            if (removedMessages.Length > 0 && _FaxCache.GetAll().Length == 0)
            {
                _FaxCache.OnEmpty(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the unique id that a message URI (moniker) ends with: the GUID in it if there is
        /// one, else the part after the last slash or backslash. For example
        /// "um://server/fax/{6F9619FF-8B86-D011-B42D-00C04FC964FF}" gives
        /// "{6F9619FF-8B86-D011-B42D-00C04FC964FF}".
        /// </summary>
        internal static string GetUidFromUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return uri;
            }

            MatchCollection matches = _UidPattern.Matches(uri);
            if (matches.Count > 0)
            {
                return matches[matches.Count - 1].Value;
            }

            int separator = uri.LastIndexOfAny(new[] { '/', '\\' });
            return separator < 0 ? uri : uri.Substring(separator + 1);
        }

        /// <summary>
        /// Sends a fax file (made with <see cref="FaxFile"/>, holding its envelopes and pages): the
        /// file is uploaded to the server's fax storage and then submitted.
        /// </summary>
        /// <param name="fileName">The local fax file.</param>
        /// <returns>The server's file name and the id of the submitted fax.</returns>
        /// <exception cref="ArgumentException">fileName is empty.</exception>
        /// <exception cref="IceLibException">The upload was cancelled or the server refused the fax.</exception>
        public FaxResult SendFax(string fileName)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    return SendFaxImpl(fileName);
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a fax file asynchronously; see <see cref="SendFax"/>.
        /// </summary>
        /// <param name="fileName">The local fax file.</param>
        /// <param name="completedCallback">The method to invoke when the fax has been submitted.</param>
        /// <param name="userState">An optional user-supplied object passed to completedCallback.</param>
        public void SendFaxAsync(string fileName, EventHandler<AsyncSendFaxCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.UnifiedMessaging.status("Invoked. fileName={}", fileName);
                var asyncState = new AsyncUnifiedMessagingManagerState(taskId, userState);
                asyncState.FileName = fileName;
                asyncState.SendFaxCompletedCallback = completedCallback;
                _AsyncTaskTracker.PerformTask(asyncState, SendFaxPerformTask, SendFaxCompleted);
            }
        }

        private void SendFaxPerformTask(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    asyncState.FaxResult = SendFaxImpl(asyncState.FileName);
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        private void SendFaxCompleted(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new AsyncSendFaxCompletedEventArgs(asyncState.FaxResult, asyncState.Exception,
                                                           asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.SendFaxCompletedCallback, this, e, TraceTopics.UnifiedMessaging);
            }
        }

        /// <summary>
        /// Uploads the file under a new Fax$ name and submits that name (request 330); the
        /// response carries the fax id.
        /// </summary>
        private FaxResult SendFaxImpl(string fileName)
        {
            Guard.ArgumentNotNull(fileName, "fileName");
            if (fileName.Length == 0)
            {
                throw new ArgumentException(Localization.LoadString(_Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
            }

            string remoteFileName = RemoteFileHelper.NewRemoteFileName(ServerFileType.Fax);
            if (!new RemoteFileHelper(_Session).UploadFile(fileName, remoteFileName))
            {
                throw new IceLibException(Localization.LoadString(_Session, "FAX_UPLOAD_CANCELLED_ERROR"));
            }

            Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_FaxSubmit);
            request.Payload.Writer.Write(remoteFileName);
            Message response = _Session.SendMessageAndThrowIfError(request);
            uint faxId = response.Payload.Reader.ReadUInt32();

            TraceTopics.UnifiedMessaging.status("Fax submitted. remoteFileName={}, faxId={}", remoteFileName, faxId);
            return new FaxResult(remoteFileName, faxId);
        }

        /// <summary>
        /// Retrieves the fax server's cover pages, fax groups and defaults (request 334).
        /// </summary>
        /// <returns>The fax server settings.</returns>
        public FaxServerSettings GetFaxServerSettings()
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    return GetFaxServerSettingsImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Retrieves the fax server settings asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when the settings have arrived.</param>
        /// <param name="userState">An optional user-supplied object passed to completedCallback.</param>
        public void GetFaxServerSettingsAsync(EventHandler<AsyncGetFaxServerSettingsCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.UnifiedMessaging.status("Invoked.");
                var asyncState = new AsyncUnifiedMessagingManagerState(taskId, userState);
                asyncState.FaxServerSettingsCompletedCallback = completedCallback;
                _AsyncTaskTracker.PerformTask(asyncState, GetFaxServerSettingsPerformTask, GetFaxServerSettingsCompleted);
            }
        }

        private void GetFaxServerSettingsPerformTask(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    asyncState.FaxServerSettings = GetFaxServerSettingsImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        private void GetFaxServerSettingsCompleted(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new AsyncGetFaxServerSettingsCompletedEventArgs(asyncState.FaxServerSettings, asyncState.Exception,
                                                                        asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.FaxServerSettingsCompletedCallback, this, e, TraceTopics.UnifiedMessaging);
            }
        }

        private FaxServerSettings GetFaxServerSettingsImpl()
        {
            Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_FaxGetServerSettings);
            Message response = _Session.SendMessageAndThrowIfError(request);
            return FaxServerSettings.Read(response.Payload.Reader);
        }

        /// <summary>
        /// Retrieves the envelope properties and transmission results of a sent fax (request 336).
        /// </summary>
        /// <param name="envelopeId">The envelope id, as <see cref="FaxStatus.EnvelopeId"/> reports it.</param>
        /// <returns>The fax envelope properties.</returns>
        public FaxEnvelopeProperties GetFaxEnvelopeProperties(long envelopeId)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    return GetFaxEnvelopePropertiesImpl(envelopeId);
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Retrieves the envelope properties of a sent fax asynchronously.
        /// </summary>
        /// <param name="envelopeId">The envelope id.</param>
        /// <param name="completedCallback">The method to invoke when the properties have arrived.</param>
        /// <param name="userState">An optional user-supplied object passed to completedCallback.</param>
        public void GetFaxEnvelopePropertiesAsync(long envelopeId, EventHandler<AsyncGetFaxPropertiesEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.UnifiedMessaging.status("Invoked. envelopeId={}", envelopeId);
                var asyncState = new AsyncUnifiedMessagingManagerState(taskId, userState);
                asyncState.EnvelopeId = envelopeId;
                asyncState.FaxPropertiesCompletedCallback = completedCallback;
                _AsyncTaskTracker.PerformTask(asyncState, GetFaxEnvelopePropertiesPerformTask, GetFaxEnvelopePropertiesCompleted);
            }
        }

        private void GetFaxEnvelopePropertiesPerformTask(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    asyncState.FaxEnvelopeProperties = GetFaxEnvelopePropertiesImpl(asyncState.EnvelopeId);
                }
                catch (Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        private void GetFaxEnvelopePropertiesCompleted(AsyncUnifiedMessagingManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var e = new AsyncGetFaxPropertiesEventArgs(asyncState.FaxEnvelopeProperties, asyncState.Exception,
                                                           asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.FaxPropertiesCompletedCallback, this, e, TraceTopics.UnifiedMessaging);
            }
        }

        private FaxEnvelopeProperties GetFaxEnvelopePropertiesImpl(long envelopeId)
        {
            if (envelopeId < 0 || envelopeId > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("envelopeId");
            }

            Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_FaxViewProperties);
            request.Payload.Writer.Write((uint)envelopeId);
            Message response = _Session.SendMessageAndThrowIfError(request);
            return FaxEnvelopeProperties.ReadFromMessage(response.Payload.Reader);
        }

        #endregion

        #region Server Notifications

        private void RegisterEventHandlers()
        {
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_MessageLightEvent, HandleMessageLightEvent);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_VoiceMessageList, HandleVoiceMessageList);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_VoiceMessagePlayResult, HandleVoiceMessagePlayResult);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_UMMessageList, HandleUMMessageList);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_FaxSubmitResult, HandleFaxStatus);
            _Session.RegisterMessageHandler(InternalThinSessionEventIds.eThinSessionEvt_FaxMonitorUpdate, HandleFaxStatus);
        }

        /// <summary>
        /// The message light changed (event 210), so the voicemail list has changed: it is fetched
        /// again on a task, since a request cannot wait for its answer on the thread that
        /// delivers notifications.
        /// </summary>
        private void HandleMessageLightEvent(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    var asyncState = new AsyncUnifiedMessagingManagerState(_AsyncTaskTracker.CreateTaskId(), null);
                    _AsyncTaskTracker.PerformTask(asyncState, GetVoicemailSummaryPerformTask, RefreshVoicemailsCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }
            }
        }

        private void RefreshVoicemailsCompleted(AsyncUnifiedMessagingManagerState asyncState)
        {
            if (asyncState.Exception != null)
            {
                TraceTopics.UnifiedMessaging.warning("Refreshing the voicemail list failed: {}", asyncState.Exception.Message);
            }
        }

        /// <summary>
        /// The server sent a new voicemail list (event 211), a voicemail-report document.
        /// </summary>
        private void HandleVoiceMessageList(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    UpdateVoicemails(e.Message.Payload.Reader.ReadString());
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }
            }
        }

        /// <summary>
        /// The result of playing a voicemail (event 212): voicemail id, attachment id, result code
        /// and result text. It goes where SetVoicemailPlayEventTarget said for that voicemail.
        /// </summary>
        private void HandleVoiceMessagePlayResult(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    NotifierReader reader = e.Message.Payload.Reader;
                    string messageId = reader.ReadString();
                    string attachmentId = reader.ReadString();
                    int resultCode = reader.ReadInt32();
                    string resultText = reader.ReadString();
                    TraceTopics.UnifiedMessaging.status("messageId={}, attachmentId={}, resultCode={}", messageId, attachmentId, resultCode);

                    VoicemailMessage message = _VoiceMailCache.Contains(messageId) ? _VoiceMailCache.Get(messageId) : null;
                    VoicemailPlayEventTarget target = TakeVoicemailPlayEventTarget(messageId);
                    switch (target)
                    {
                        case VoicemailPlayEventTarget.VoicemailMessagePlaybackComplete:
                            if (message != null)
                            {
                                message.OnPlayWaveAudioComplete(this, EventArgs.Empty);
                            }
                            break;
                        case VoicemailPlayEventTarget.VoiceMessageServerPlayResult:
                            VoicemailAttachment attachment = null;
                            if (message != null)
                            {
                                foreach (VoicemailAttachment candidate in message.Attachments)
                                {
                                    if (candidate != null && candidate.Id == attachmentId)
                                    {
                                        attachment = candidate;
                                        break;
                                    }
                                }
                            }
                            var result = new VoiceMessageServerPlayResult(message, attachment, resultCode, resultText);
                            EventHelper.SafeRaise(VoicemailServerPlayResult, this, new VoicemailServerPlayResultEventArgs(result),
                                                  TraceTopics.UnifiedMessaging);
                            break;
                        default:
                            TraceTopics.UnifiedMessaging.note("No play in progress for voicemail {}; result ignored.", messageId);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }
            }
        }

        /// <summary>
        /// The server sent a new fax list (event 216), a fax-report document.
        /// </summary>
        private void HandleUMMessageList(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    UpdateFaxes(e.Message.Payload.Reader.ReadString());
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }
            }
        }

        /// <summary>
        /// The status of a sent fax: its submit result (event 330) or a later progress update
        /// (event 331). Both carry a fax status and raise FaxMonitorUpdate.
        /// </summary>
        private void HandleFaxStatus(object sender, MessageReceivedEventArgs e)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    FaxStatus status = FaxStatus.Read(_Session, e.Message.Payload.Reader);
                    TraceTopics.UnifiedMessaging.status("Fax status {}", status);
                    EventHelper.SafeRaise(FaxMonitorUpdate, this, new FaxMonitorUpdateEventArgs(status), TraceTopics.UnifiedMessaging);
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.exception(ex);
                }
            }
        }

        /// <summary>
        /// A session that went down loses its server-side watch and any play in progress; the
        /// watch is asked for again by the next summary.
        /// </summary>
        private void SessionInternalConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e.State != ConnectionState.Down)
            {
                return;
            }

            lock (_WatchSyncRoot)
            {
                _WatchingMessageLight = false;
            }
            lock (_VoicemailPlayEventTargets)
            {
                _VoicemailPlayEventTargets.Clear();
            }
        }

        #endregion

        #region Async State

        /// <summary>
        /// Per-call state of the asynchronous operations; each fills only its own fields.
        /// </summary>
        private class AsyncUnifiedMessagingManagerState : AsyncTaskState
        {
            public AsyncUnifiedMessagingManagerState(long taskId, object userState)
                : base(taskId, userState)
            {
            }

            public EventHandler<GetVoicemailSummaryCompletedEventArgs> VoicemailSummaryCompletedCallback { get; set; }
            public ReadOnlyCollection<VoicemailMessage> Voicemails { get; set; }

            public string FileName { get; set; }
            public EventHandler<AsyncSendFaxCompletedEventArgs> SendFaxCompletedCallback { get; set; }
            public FaxResult FaxResult { get; set; }

            public EventHandler<AsyncGetFaxServerSettingsCompletedEventArgs> FaxServerSettingsCompletedCallback { get; set; }
            public FaxServerSettings FaxServerSettings { get; set; }

            public long EnvelopeId { get; set; }
            public EventHandler<AsyncGetFaxPropertiesEventArgs> FaxPropertiesCompletedCallback { get; set; }
            public FaxEnvelopeProperties FaxEnvelopeProperties { get; set; }
        }

        #endregion
    }
}
