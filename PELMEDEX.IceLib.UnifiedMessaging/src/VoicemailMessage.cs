#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using static PELMEDEX.IceLib.Internal.TraceContext;
using Version = System.Version;
using InteractionId = PELMEDEX.IceLib.Interactions.InteractionId;

#endregion // Using directives

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Provides access to a specific Unified Messaging voicemail message.
    /// </summary>
    /// <example>
    /// <code title="Example synchronous playback" description="This example demonstrates saving an attachment as a file, playing the file on the handset, and deleting the voicemail" lang="cs"><![CDATA[
    /// using System;
    /// using System.Threading;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.UnifiedMessaging;
    ///
    /// class VoicemailMessageTestClass
    /// {
    ///     public static void Main(string[] args)
    ///     {
    ///         try
    ///         {
    ///             // Connect to the session
    ///             const String host = "myhost.example.com";
    ///             const String user = "DOMAIN\\user";
    ///             const String password = "password";
    ///             const String appName = "VoicemailMessageTestClass.cs";
    ///             SessionSettings settings = new SessionSettings(host, user, password, appName);
    ///             Session session = new Session();
    ///             session.Connect(settings);
    ///
    ///             UnifiedMessagingManager manager = new UnifiedMessagingManager(session);
    ///             // Retrieve voicemails in the inbox
    ///             VoicemailCollection vc = manager.GetVoicemailSummary(VoicemailBoxName.Inbox);
    ///             if (vc.Count > 0)
    ///             {
    ///                 // Grab the first message
    ///                 VoicemailMessage vm = vc[0];
    ///
    ///                 // Save the attachment as a file. This will write the contents of the attachment
    ///                 // to the named file
    ///                 string fileName = "Voicemail0.wav";
    ///                 vm.SaveAsFile(vm.Attachments[0], fileName, false);
    ///
    ///                 // Call the user's station and play the voicemail.
    ///                 string extension = session.GetStationSettings().PrimaryExtension;
    ///                 vm.PlayToStation(vm.Attachments[0],
    ///                                  extension,
    ///                                  false,
    ///                                  true);
    ///
    ///                 // Delete the message
    ///                 vm.Delete();
    ///
    ///                 // Tell the remote host that we are done
    ///                 session.Disconnect();
    ///             }
    ///             else
    ///             {
    ///                 Console.WriteLine("There are no voicemails in the inbox");
    ///             }
    ///         }
    ///         catch (Exception e)
    ///         {
    ///             Console.WriteLine(e.ToString());
    ///         }
    ///     }
    /// }
    ///      ]]>
    /// </code>
    /// <code title="Example asycnhronous playback" description="This example demonstrates saving an attachment as a file, playing the file on the handset, and deleting the voicemail asynchronously" lang="cs"><![CDATA[
    /// using System;
    /// using System.Threading;
    /// using PELMEDEX.IceLib.Connection;
    /// using PELMEDEX.IceLib.UnifiedMessaging;
    ///
    /// class VoicemailMessageTestClass
    /// {
    ///     public static void Main(string[] args)
    ///     {
    ///         // Connect to the session
    ///         String host = "myhost.example.com";
    ///         String user = "DOMAIN\\user";
    ///         String password = "password";
    ///         String appName = "VoicemailMessageTestClass.cs";
    ///         SessionSettings settings = new SessionSettings(host, user, password, appName);
    ///         Session session = new Session();
    ///         session.Connect(settings);
    ///
    ///         session.SessionDisconnected += new EventHandler<DisconnectedEventArgs>(this.OnSessionDisconnected);
    ///
    ///         UnifiedMessagingManager manager = new UnifiedMessagingManager(session);
    ///         // Retrieve voicemails in the inbox
    ///         manager.GetVoicemailSummaryAsync(VoicemailBoxName.Inbox, this.OnGetVoicemailSummaryComplete, null);
    ///     }
    ///
    ///     public void OnGetVoicemailSummaryComplete(Object sender, GetVoicemailSummaryCompletedEventArgs e)
    ///     {
    ///         // Voicemail is returned via e.VoicemailCollection
    ///         VoicemailCollection vc = e.VoicemailCollection;
    ///         if (vc.Count > 0)
    ///         {
    ///             VoicemailMessage vm = vc[0];
    ///             // Save the attachment as a file. This will write the contents of the attachment to the named file
    ///             String fileName = "Voicemail0.wav";
    ///             vm.SaveAsFileAsync(vm.Attachments[0], fileName, false, this.OnSaveAsFileComplete, null);
    ///         }
    ///         else
    ///         {
    ///             Console.WriteLine("No voicemails in inbox");
    ///             vc.Manager.Session.DisconnectAsync();
    ///         }
    ///     }
    ///
    ///     public void OnSaveAsFileComplete(Object sender, AsyncSaveAsFileCompletedEventArgs e)
    ///     {
    ///         VoicemailMessage vm = (VoicemailMessage)sender;
    ///         // Call the user's station and play the voicemail. Upon completion, OnPlayCompleted will be called
    ///         String extension = session.GetStationSettings().PrimaryExtension;
    ///         vm.PlayToStationAsync(vm.Attachments[0], extension, false, true, this.OnPlayCompleted, null);
    ///     }
    ///
    ///     public void OnPlayCompleted(Object sender, AsyncCompletedEventArgs e)
    ///     {
    ///         VoicemailMessage vm = (VoicemailMessage)sender;
    ///         vm.PlaybackComplete += new EventHandler(this.OnDeletePlaybackComplete);
    ///     }
    ///
    ///     public void OnDeletePlaybackComplete(Object sender, EventArgs e)
    ///     {
    ///         VoicemailMessage vm = (VoicemailMessage)sender;
    ///         // Delete the message
    ///         vm.DeleteAsync(this.OnDeleteComplete, null);
    ///     }
    ///
    ///     public void OnDeleteComplete(Object sender, AsyncCompletedEventArgs e)
    ///     {
    ///         VoicemailMessage vm = (VoicemailMessage)sender;
    ///         vm.Manager.Session.DisconnectAsync();
    ///     }
    ///
    ///     private void OnSessionDisconnected(object sender, EventArgs e)
    ///     {
    ///         Console.WriteLine("Disconnected");
    ///     }
    /// }
    ///      ]]>
    /// </code>
    /// </example>
    public class VoicemailMessage : IDisposable
    {
        #region Private fields
        // The mananger of this object
        private readonly UnifiedMessagingManager _UnifiedMessagingManager;

        // Helper for remote file transfers
        private readonly RemoteFileHelper _RemoteFileHelper;

        // This messages from value
        private readonly VoicemailRecipient _From;

        // List of recipients that this message is addressed to.
        private readonly VoicemailRecipient[] _To;

        // List of recipients that this message is cc'd to.
        private readonly VoicemailRecipient[] _Cc;

        // Attachments associated with this message. Normally only one
        // attachment: the voicemail audio itself.
        private readonly VoicemailAttachment[] _Attachments;

        // Value of subject header from the message. Could be optional.
        private readonly string _Subject;

        // Value of date received header from the message. Could be
        // optional.
        private readonly DateTime _DateReceived;

        // Value of importance header from the message.
        private readonly Int32 _Importance;

        // Value of sensitivity header from the message.
        private readonly Int32 _Sensitivity;

        // Value of has been read bool from the message. If true, the
        // message has been read.
        private readonly bool _HasBeenRead;

        // Unique identifier for this message.
        private readonly String _Id;

        // Text of message.
        private readonly String _Body;

        // For playing back on the SessionManager
        private CallInteraction _PlaybackInteraction;

        // For listening to progress for Download operations
        private EventHandler<TransferProgressChangedEventArgs> DownloadProgressChangedHandlers;

        // For listening to events for playback from PlayToStation, PlayToNumber, and PlayToHandset
        private EventHandler PlaybackCompleteHandlers;

        // Tracks asynchronous operations initiated by this object
        private readonly AsyncTaskTracker<AsyncVoicemailMessageState> _AsyncTaskTracker;

        // Set to true when this class has been disposed
        private bool _Disposed;
        /// <summary>
        /// Raw received-date format used when no session is available: UTC digits with a literal
        /// trailing Z, for example 20240102030405Z.
        /// </summary>
        static private readonly string _UtcDateTimeFormat = @"yyyyMMddHHmmss\Z";
        /// <summary>
        /// Session managers at this version or newer can play a voicemail directly on an
        /// interaction, and older ones need the audio downloaded first. See PlayToTarget.
        /// </summary>
        static private readonly Version _SessionManager43Version = new Version(4, 3);
        /// <summary>
        /// Maps each attachment to the last remote file name the server staged for it.
        /// CancelSaveAsFile uses it to cancel a running transfer.
        /// </summary>
        private readonly Dictionary<VoicemailAttachment, string> _AttachmentRemoteFileName = new Dictionary<VoicemailAttachment, string>();
        /// <summary>
        /// Attachments whose save was cancelled before a remote file name existed. SaveAsFileImpl
        /// consumes the entry and returns false. Access is locked on the list itself.
        /// </summary>
        private readonly List<VoicemailAttachment> _CancelDownloadList = new List<VoicemailAttachment>();
        #endregion // Private fields

        #region Public Events
        /// <summary>
        /// Occurs when the file transfer progress has changed when
        /// using <see cref="VoicemailMessage.SaveAsFile(PELMEDEX.IceLib.UnifiedMessaging.VoicemailAttachment, String, bool)"/> or 
        /// <see cref="VoicemailMessage.SaveAsFileAsync(PELMEDEX.IceLib.UnifiedMessaging.VoicemailAttachment, String, bool, EventHandler(Of AsyncSaveAsFileCompletedEventArgs), Object)"/>.
        /// </summary>
        public event EventHandler<TransferProgressChangedEventArgs> DownloadProgressChanged
        {
            // The Synchronized accessors lock this instance, so handlers can be added or removed
            // while a download raises progress on another thread.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                DownloadProgressChangedHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                DownloadProgressChangedHandlers -= value;
            }
        }

        /// <summary>
        /// Occurs when the Session Manager playback of this voicemail is
        /// finished.
        /// </summary>
        public event EventHandler PlaybackComplete
        {
            // Same locking as DownloadProgressChanged. OnPlaybackComplete reads the field without
            // that lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PlaybackCompleteHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PlaybackCompleteHandlers -= value;
            }
        }
        #endregion // Public Events

        #region Public Properties
        /// <summary>
        /// Contains information about the person who sent the message.
        /// </summary>
        public VoicemailRecipient From
        {
            get
            {
                return _From;
            }
        }

        /// <summary>
        /// Contains information about the person who the message is addressed to.
        /// </summary>
        public ReadOnlyCollection<VoicemailRecipient> To
        {
            get
            {
                // Each call wraps the same array in a new read-only view. Callers cannot change
                // the recipients.
                return Array.AsReadOnly<VoicemailRecipient>(_To);
            }
        }

        /// <summary>
        /// Contains information about the person who the message is cc'd to.
        /// </summary>
        public ReadOnlyCollection<VoicemailRecipient> Cc
        {
            get
            {
                return Array.AsReadOnly<VoicemailRecipient>(_Cc);
            }
        }

        /// <summary>
        /// Contains information about the attachments that are included with this message.
        /// </summary>
        public ReadOnlyCollection<VoicemailAttachment> Attachments
        {
            get
            {
                // Can contain null entries where the server sent a null attachment. See the
                // constructor.
                return Array.AsReadOnly<VoicemailAttachment>(_Attachments);
            }
        }

        /// <summary>
        /// Contains the subject line of the voicemail.
        /// </summary>
        public string Subject
        {
            get
            {
                return _Subject;
            }
        }

        /// <summary>
        /// Contains an optional property that defines the date and time the voicemail was received.
        /// </summary>
        /// <remarks>
        /// Although this property shows the date and time the voicemail was received, it is
        /// possible for this value to default to DateTime.Now in the event of an error in
        /// the date parsing logic. If the session is unavailable, this property may also
        /// be incorrect.
        /// </remarks>
        public DateTime DateReceived
        {
            get
            {
                return _DateReceived;
            }
        }

        /// <summary>
        /// Contains an optional property that defines the degree of urgency (importance) associated with
        /// the voicemail.
        /// </summary>
        public Int32 Importance
        {
            get
            {
                return _Importance;
            }
        }

        /// <summary>
        /// Contains an optional property that defines the privacy (sensitivity) associated with
        /// the voicemail.
        /// </summary>
        public Int32 Sensitivity
        {
            get
            {
                return _Sensitivity;
            }
        }

        /// <summary>
        /// Indicates if the voicemail has been read.
        /// </summary>
        public bool HasBeenRead
        {
            get
            {
                return _HasBeenRead;
            }
        }

        /// <summary>
        /// Contains a string that uniquely identifies this voicemail message.
        /// </summary>
        public String Id
        {
            get
            {
                return _Id;
            }
        }

        /// <summary>
        /// Contains the voicemail message body.
        /// </summary>
        public String Body
        {
            get
            {
                return _Body;
            }
        }
        #endregion // Public Properties

        #region Public Constructor, Ctor Helpers
        /// <summary>
        /// Builds the message from the server's XML summary. Every collection ends up non-null, so
        /// the To, Cc and Attachments properties never wrap a null array. From stays null when the
        /// summary has no sender.
        /// </summary>
        internal VoicemailMessage(XmlMessage xmlMessage, UnifiedMessagingManager manager)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                Guard.ArgumentNotNull(xmlMessage, "xmlMessage");
                Guard.ArgumentNotNull(manager, "manager");

                // A missing session is not fatal here. DateReceived then falls back to parsing the
                // raw value without the session's conversion.
                if (manager.Session == null)
                {
                    TraceTopics.UnifiedMessaging.error("Session not available, consequently DateReceived may not be correct");
                }

                // Create async task tracker
                _AsyncTaskTracker = new AsyncTaskTracker<AsyncVoicemailMessageState>(manager.Session);

                _UnifiedMessagingManager = manager;

                // Instantiate our remote file helper
                _RemoteFileHelper = new RemoteFileHelper(manager.Session);

                // Hook into remote file helper events
                _RemoteFileHelper.DownloadProgressChanged += new EventHandler<TransferProgressChangedEventArgs>(OnRemoteFileHelperDownloadProgressChanged);

                _Id = xmlMessage.Id;
                _Importance = xmlMessage.Importance;
                // Any non-zero read flag counts as read.
                _HasBeenRead = (xmlMessage.ReadFlag != 0);
                _Sensitivity = xmlMessage.Sensitivity;
                _Subject = xmlMessage.Subject;
                _Body = xmlMessage.Body;

                try
                {
                    // The session's converter is preferred for the received date. The fallback
                    // reads the raw value as UTC in the form yyyyMMddHHmmss followed by a literal
                    // Z, for example 20240102030405Z, and converts it to local time.
                    if (_UnifiedMessagingManager.Session != null)
                    {
                        _DateReceived = _UnifiedMessagingManager.Session.UtcStringToLocalTime(xmlMessage.DateReceived);
                    }
                    else
                    {
                        _DateReceived = DateTime.ParseExact(xmlMessage.DateReceived, _UtcDateTimeFormat,
                                                            null).ToLocalTime();
                    }
                }
                catch (Exception e)
                {
                    // A date that cannot be parsed does not fail construction. DateReceived
                    // becomes the local time at construction, so it cannot be told apart from a
                    // real date.
                    TraceTopics.UnifiedMessaging.exception(e, "Error converting Voicemail date [{}] to DateTime, defaulting " +
                                                           "to DateTime.Now", xmlMessage.DateReceived);
                    _DateReceived = DateTime.Now;
                }

                if (xmlMessage.AllAttachments != null)
                {
                    // The array keeps the full length of the XML list. A null entry leaves a null
                    // slot at the same index, so indexes still line up with the server's list.
                    _Attachments = new VoicemailAttachment[xmlMessage.AllAttachments.Length];
                    for (int i = 0; i < xmlMessage.AllAttachments.Length; i++)
                    {
                        if (xmlMessage.AllAttachments[i] != null)
                        {
                            _Attachments[i] = new VoicemailAttachment(xmlMessage.AllAttachments[i]);
                        }
                        else
                        {
                            TraceTopics.UnifiedMessaging.warning("XML Voicemail message contains attachments, but attachment at index {} is null. " + 
                                "This attachment was not added to the Attachments list", i);
                        }
                    }
                }
                else
                {
                    // With no attachments, every call that names one throws ArgumentException from
                    // ValidateAttachment.
                    _Attachments = new VoicemailAttachment[0];
                }

                if (xmlMessage.AllRecipients != null)
                {
                    List<VoicemailRecipient> toList = new List<VoicemailRecipient>();
                    List<VoicemailRecipient> ccList = new List<VoicemailRecipient>();

                    for (int i = 0; i < xmlMessage.AllRecipients.Length; i++)
                    {
                        // Recipient types are matched exactly and case-sensitively. Types other
                        // than sender, to and cc are dropped. If there are several sender entries,
                        // the last one wins.
                        if (xmlMessage.AllRecipients[i].Type == "sender")
                        {
                            _From = new VoicemailRecipient(xmlMessage.AllRecipients[i]);
                        }
                        else if (xmlMessage.AllRecipients[i].Type == "to")
                        {
                            toList.Add(new VoicemailRecipient(xmlMessage.AllRecipients[i]));
                        }
                        else if (xmlMessage.AllRecipients[i].Type == "cc")
                        {
                            ccList.Add(new VoicemailRecipient(xmlMessage.AllRecipients[i]));
                        }
                    }

                    _To = toList.ToArray();
                    _Cc = ccList.ToArray();
                }
                else
                {
                    // Without a recipient list, From is null and To and Cc are empty.
                    _From = null;
                    _To = new VoicemailRecipient[0];
                    _Cc = new VoicemailRecipient[0];
                }
            }
        }

        /// <summary>
        /// Accepts an attachment only if its Id matches, by ordinal string comparison, the Id of
        /// one of this message's attachments. Matching is by Id, not by reference, so an equal
        /// attachment object from another copy of the same message also passes. A null attachment,
        /// or a message with no attachments, always throws ArgumentException.
        /// </summary>
        private void ValidateAttachment(VoicemailAttachment attachment)
        {
            bool attachmentValid = false;
            if (_Attachments != null && attachment != null)
            {
                for (int i = 0; i < _Attachments.Length; i++)
                {
                    if (_Attachments[i] != null && String.Compare(attachment.Id, _Attachments[i].Id) == 0)
                    {
                        attachmentValid = true;
                        break;
                    }
                }
            }

            if (!attachmentValid)
            {
                throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                    "INVALID_ATTACHMENT_ERROR"), "attachment");
            }
        }
        #endregion // Public Constructor, Ctor Helpers

        #region Delete
        // Deletes this voicemail from the server
        private void DeleteImpl()
        {
            using(ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked.");

                try
                {
                    Message requestMessage = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDelete);
                    requestMessage.Payload.Writer.Write(Id);
                    _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(requestMessage);

                    // Removal from the cache follows the send, so a server error leaves the
                    // message listed.
                    _UnifiedMessagingManager.RemoveFromCache(this);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes this voicemail from the server synchronously.
        /// </summary>
        public void Delete()
        {
            // Runs the delete on the caller's thread, inside the session's trace id scope.
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        DeleteImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes this voicemail from the server asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when <paramref name="DeleteAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        public void DeleteAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before entering the scope so that it can tag every trace from
            // this call and its task.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        AsyncVoicemailMessageState asyncState = new AsyncVoicemailMessageState(taskId, completedCallback, userState);
                        // Argument or tracker errors throw to the caller here. Failures inside the
                        // task reach the callback through asyncState.Exception.
                        _AsyncTaskTracker.PerformTask(asyncState, DeleteAsyncPerformTask, DeleteAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's task. An exception thrown here is rethrown so that the tracker can
        /// record it for the completion callback.
        /// </summary>
        private void DeleteAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            DeleteImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the outcome to the caller's callback. EventHelper.SafeRaise keeps a failing
        /// callback from propagating out of the tracker.
        /// </summary>
        private void DeleteAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }
        #endregion // Delete

        #region PlayToStation, PlayToNumber, PlayToHandset, 
        // If an interaction is available, stop playback
        private void StopAllWaveAudio()
        {
            if (_PlaybackInteraction != null)
            {
                try
                {
                    _PlaybackInteraction.StopAllWaveAudio();
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
                finally
                {
                    ClearInteraction();
                }
            }
            else
            {
                TraceTopics.UnifiedMessaging.note("StopAllWaveAudio called but no current Interaction is available. " + 
                    "No action taken.");
            }
        }

        /// <summary>
        /// Stops playback started by PlayToStation. It shares StopAllWaveAudio with the number
        /// path, so either stop method ends whichever playback is active.
        /// </summary>
        private void StopPlayToStationImpl()
        {
            using(ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                try
                {
                    StopAllWaveAudio();
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops playback on your current station synchronously that was initiated with
        /// either <see cref="VoicemailMessage.PlayToStation(VoicemailAttachment, String, bool, bool)"/> or
        /// <see cref="VoicemailMessage.PlayToStationAsync(VoicemailAttachment, String, bool, bool, AsyncCompletedEventHandler, Object)"/>.
        /// </summary>
        public void StopPlayToStation()
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        StopPlayToStationImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops playback on your current station asynchronously that was initiated with
        /// either <see cref="VoicemailMessage.PlayToStation(VoicemailAttachment, String, bool, bool)"/> or
        /// <see cref="VoicemailMessage.PlayToStationAsync(VoicemailAttachment, String, bool, bool, AsyncCompletedEventHandler, Object)"/>.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when <paramref name="StopPlayToStationAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        public void StopPlayToStationAsync(AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        AsyncVoicemailMessageState asyncState = new AsyncVoicemailMessageState(taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, StopPlayToStationAsyncPerformTask, StopPlayToStationAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void StopPlayToStationAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            StopPlayToStationImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopPlayToStationAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Same behaviour as StopPlayToStationImpl. The interaction is not tied to how playback
        /// started.
        /// </summary>
        private void StopPlayToNumberImpl()
        {
            using(ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                try
                {
                    StopAllWaveAudio();
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops playback synchronously initiated by <see cref="VoicemailMessage.PlayToNumber(VoicemailAttachment, String, bool, bool)"/>
        /// or <see cref="VoicemailMessage.PlayToNumberAsync(VoicemailAttachment, String, bool, bool, AsyncCompletedEventHandler, Object)"/>.
        /// </summary>
        public void StopPlayToNumber()
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        StopPlayToNumberImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stops playback asynchronously initiated by <see cref="VoicemailMessage.PlayToNumber(VoicemailAttachment, String, bool, bool)"/>
        /// or <see cref="VoicemailMessage.PlayToNumberAsync(VoicemailAttachment, String, bool, bool, AsyncCompletedEventHandler, Object)"/>.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when <paramref name="StopPlayToNumberAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        public void StopPlayToNumberAsync(AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        AsyncVoicemailMessageState asyncState = new AsyncVoicemailMessageState(taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, StopPlayToNumberAsyncPerformTask, StopPlayToNumberAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void StopPlayToNumberAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            StopPlayToNumberImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopPlayToNumberAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Asks the server to play the attachment to the user's own handset. This creates no local
        /// interaction, so _PlaybackInteraction stays null and the StopPlayTo methods have nothing
        /// to stop for this kind of playback. Stationless logins are refused before any request is
        /// sent.
        /// </summary>
        private void PlayToHandsetImpl(VoicemailAttachment attachment, bool markAsRead)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    StationSettings settings = _UnifiedMessagingManager.Session.GetStationSettings();
                    // A stationless login has no handset to ring, so the request is refused before
                    // the attachment is even checked.
                    if (settings is StationlessSettings)
                    {
                        throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                          "STATIONLESS_NOT_SUPPORTED_ERROR"));
                    }

                    // An attachment from another message, or one not in this message's list, is
                    // rejected here with ArgumentException, before any server request.
                    ValidateAttachment(attachment);

                    Message requestMessage = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_VoiceMessagePlay);
                    requestMessage.Payload.Writer.Write(Id).Write(attachment.Id).Write(markAsRead);
                    // The event target is registered before the request is sent, so that a server
                    // result arriving quickly still finds where to go for this message id.
                    _UnifiedMessagingManager.SetVoicemailPlayEventTarget(Id, VoicemailPlayEventTarget.VoiceMessageServerPlayResult);
                    _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(requestMessage);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Playback this voicemail on your session manager synchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <exception cref="ArgumentException">Thrown if attachment is not valid.</exception>
        /// <exception cref="IceLibException">Thrown due to an internal failure.</exception>
        public void PlayToHandset(VoicemailAttachment attachment, bool markAsRead)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");

                        // Only one playback per message is allowed. Only station and number
                        // playback set this field, so a second handset playback is not blocked by
                        // this check.
                        if (_PlaybackInteraction != null)
                        {
                            throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                              "PLAYBACK_IN_PROGRESS"));
                        }

                        PlayToHandsetImpl(attachment, markAsRead);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Playback this voicemail on your session manager asynchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <param name="completedCallback">The method to invoke when <paramref name="PlayToHandsetAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        /// <exception cref="ArgumentException">Thrown if attachment is not valid.</exception>
        public void PlayToHandsetAsync(VoicemailAttachment attachment, bool markAsRead, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {

                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");

                        // This check runs on the caller's thread, before the task is queued. Two
                        // concurrent async calls can both pass it before either sets the field.
                        if (_PlaybackInteraction != null)
                        {
                            throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                              "PLAYBACK_IN_PROGRESS"));
                        }

                        AsyncVoicemailMessageState asyncState =
                            new AsyncVoicemailMessageState(attachment, markAsRead, taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState, PlayToHandsetAsyncPerformTask, PlayToHandsetAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void PlayToHandsetAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            PlayToHandsetImpl(asyncState.VoicemailAttachment, asyncState.MarkAsRead);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void PlayToHandsetAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Shared body of PlayToNumber and PlayToStation. It places a call to the target, starts
        /// playback on that call, and keeps the resulting interaction in _PlaybackInteraction.
        /// While that field is set, the public entry points reject a new playback. The field is
        /// cleared when playback ends or is stopped.
        /// </summary>
        private void PlayToTarget(VoicemailAttachment attachment, String target, bool markAsRead,
                                  bool enableDigits, int initialCallRequestId)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={},\nattachment={},\nmarkAsRead={}\ntarget={}",
                                                        _Id, attachment.Id, markAsRead, target);

                    Guard.ArgumentNotNull(target, "target");
                    if (target.Length == 0)
                    {
                        throw new ArgumentException("A target must be specified", "target");
                    }
                    // Only the two call request ids used by the callers are accepted: 101 from
                    // PlayToNumberImpl and 100 from PlayToStationImpl. Any other value throws
                    // before a call is placed.
                    if (initialCallRequestId != 101 && initialCallRequestId != 100)
                    {
                        throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                            "INVALID_REQUEST_ID_ERROR"), "initialCallRequestId");
                    }

                    InteractionsManager iManager = InteractionsManager.GetInstance(_UnifiedMessagingManager.Session);

                    // Create the initial CallRequest. Either 101 or 100 depending on what the caller specified
                    Message initialCallRequestMessage = _UnifiedMessagingManager.Session.CreateMessage(initialCallRequestId);
                    // The false written after the target is part of the request layout and must
                    // stay in this position.
                    initialCallRequestMessage.Payload.Writer.Write(target).Write(false);

                    Message initialCallResponseMessage =
                        _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(initialCallRequestMessage);

                    // The response carries the id of the interaction that was created for the
                    // outgoing call. Every later step addresses playback through this id.
                    UInt32 interactionId = initialCallResponseMessage.Payload.Reader.ReadUInt32();
                    Version smVersion = iManager.Session.SessionManagerVersion;
                    TraceTopics.UnifiedMessaging.verbose("Session Manager version {} found.", smVersion);
                    // Session managers at version 4.3 or above play the voicemail themselves when
                    // given the interaction id. Older ones need the audio staged as a file first
                    // and then played with a separate request. For example, 4.2 takes the download
                    // path and 4.3 takes the direct one.
                    if (smVersion >= _SessionManager43Version)
                    {
                        TraceTopics.UnifiedMessaging.verbose("Sending message VoiceMessagePlay."); 
                        Message statusRequestMessage = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_VoiceMessagePlay);
                        statusRequestMessage.Payload.Writer.Write(Id).Write(attachment.Id).Write(markAsRead).Write(interactionId);

                        // Any earlier interaction is released before the new request is sent. Its
                        // handlers are removed first, so they cannot fire for this playback.
                        // Clearing also removes the play event target, which is why
                        // SetVoicemailPlayEventTarget must come after this call.
                        ClearInteraction();
                        // Completion for this path is reported through the manager by message id.
                        // The target therefore has to be registered before the request goes out,
                        // so that an early completion is not missed.
                        _UnifiedMessagingManager.SetVoicemailPlayEventTarget(Id, VoicemailPlayEventTarget.VoicemailMessagePlaybackComplete);
                        _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(statusRequestMessage);                        
                    }
                    else
                    {
                        TraceTopics.UnifiedMessaging.verbose("Downloading Voicemail then sending message PlayWavAudio.");
                        // On older session managers playback needs the audio as a remote file. The
                        // markAsRead flag is applied by the download request here, not by the play
                        // request.
                        string remoteFileName = DownloadVoicemail(attachment, markAsRead);

                        // Send request to begin playback
                        Message playWavAudioMessage = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio);
                        // Only this path passes enableDigits. The 4.3 request has no field for it,
                        // so enableDigits has no effect on newer session managers.
                        playWavAudioMessage.Payload.Writer.Write(interactionId).Write(remoteFileName).Write(enableDigits);
                        // The old interaction is released before the new play request is sent, for
                        // the same reason as in the 4.3 path.
                        ClearInteraction();
                        _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(playWavAudioMessage);
                    }

                    // The interaction is created only after the play request succeeded. If any
                    // earlier step throws, _PlaybackInteraction stays null and a new playback can
                    // be attempted. If the created interaction is not a CallInteraction, no
                    // completion events are hooked.
                    _PlaybackInteraction = iManager.CreateInteraction(new InteractionId(interactionId)) as CallInteraction;
                    if (_PlaybackInteraction != null)
                    {
                        _PlaybackInteraction.PlayWaveAudioComplete += new EventHandler(OnPlayWaveAudioComplete);
                        _PlaybackInteraction.AttributesChanged += new EventHandler<AttributesEventArgs>(OnInteractionAttributesChanged);
                        // Watching State is what makes AttributesChanged fire. That event lets a
                        // hang-up be reported as playback complete even when no wave-complete
                        // event arrives.
                        _PlaybackInteraction.StartWatching(new[] { InteractionAttributeName.State });
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and rethrown unchanged. The caller's own handler
                    // logs it again.
                    TraceTopics.UnifiedMessaging.note("Exception={} [{}]", e.Message, e.GetType().FullName);
                    throw;
                }
            }
        }

        /// <summary>
        /// Number playback uses call request id 101.
        /// </summary>
        private void PlayToNumberImpl(VoicemailAttachment attachment, String target, bool markAsRead, bool enableDigits)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                try
                {
                    PlayToTarget(attachment, target, markAsRead, enableDigits, 101);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Playback this voicemail to a target synchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="target">Phone number to playback on</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <param name="enableDigits">Enable digit-based actions to be performed during playback, true enable digit-based actions</param>
        /// <exception cref="ArgumentNullException">Thrown if either attachment or target is null.</exception>
        /// <exception cref="ArgumentException">Thrown if attachment is not valid.</exception>
        /// <exception cref="IceLibException">Thrown due to an internal failure.</exception>
        public void PlayToNumber(VoicemailAttachment attachment, String target, bool markAsRead, bool enableDigits)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    Guard.ArgumentNotNull(attachment, "attachment");
                    Guard.ArgumentNotNull(target, "target");

                    // Unlike the other entry points, the null checks and this check run outside
                    // the try block, so these failures are not traced by this method's catch.
                    if (_PlaybackInteraction != null)
                    {
                        throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                          "PLAYBACK_IN_PROGRESS"));
                    }

                    try
                    {
                        PlayToNumberImpl(attachment, target, markAsRead, enableDigits);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Playback this voicemail to a target asynchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="target">Phone number to playback on</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <param name="enableDigits">Enable digit-based actions to be performed during playback, true enable digit-based actions</param>
        /// <param name="completedCallback">The method to invoke when <paramref name="PlayToNumberAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        /// <exception cref="ArgumentNullException">If either the attachment or target arguments are null.</exception>
        /// <exception cref="ArgumentException">If attachment is not valid.</exception>
        public void PlayToNumberAsync(VoicemailAttachment attachment, String target, bool markAsRead,
                                      bool enableDigits, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");
                        Guard.ArgumentNotNull(target, "target");

                        if (_PlaybackInteraction != null)
                        {
                            throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                              "PLAYBACK_IN_PROGRESS"));
                        }

                        // The phone number is carried in the state's Target field, which the
                        // station and save paths also use.
                        AsyncVoicemailMessageState asyncState =
                            new AsyncVoicemailMessageState(attachment, target, markAsRead,
                                                           enableDigits, taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState, PlayToNumberAsyncPerformTask, PlayToNumberAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void PlayToNumberAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            PlayToNumberImpl(asyncState.VoicemailAttachment, asyncState.Target, asyncState.MarkAsRead, asyncState.EnableDigits);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void PlayToNumberAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Station playback uses call request id 100.
        /// </summary>
        private void PlayToStationImpl(VoicemailAttachment attachment, String stationName, bool markAsRead, bool enableDigits)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                try
                {
                    PlayToTarget(attachment, stationName, markAsRead, enableDigits, 100);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Playback this voicemail to the named station synchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="stationName">Name of station to playback voicemail on.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <param name="enableDigits">Enable digit-based actions to be performed during playback, true enable digit-based actions</param>
        /// <exception cref="ArgumentNullException">Thrown if either attachment or stationName is null.</exception>
        /// <exception cref="ArgumentException">Thrown if attachment is not valid.</exception>
        /// <exception cref="IceLibException">Thrown due to an internal failure.</exception>
        public void PlayToStation(VoicemailAttachment attachment, String stationName, bool markAsRead, bool enableDigits)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");
                        Guard.ArgumentNotNull(stationName, "stationName");

                        if (_PlaybackInteraction != null)
                        {
                            throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                              "PLAYBACK_IN_PROGRESS"));
                        }

                        PlayToStationImpl(attachment, stationName, markAsRead, enableDigits);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Playback this voicemail to the named station asynchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to play.  This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="stationName">Name of station to playback voicemail on.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after playback is complete.</param>
        /// <param name="enableDigits">Enable digit-based actions to be performed during playback, true enable digit-based actions</param>
        /// <param name="completedCallback">The method to invoke when <paramref name="PlayToStationAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        /// <exception cref="ArgumentNullException">Thrown if null is specified for either the attachment or stationName parameters.</exception>
        /// <exception cref="ArgumentException">Thrown if attachment is not valid.</exception>
        public void PlayToStationAsync(VoicemailAttachment attachment, String stationName, bool markAsRead,
                                       bool enableDigits, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");
                        Guard.ArgumentNotNull(stationName, "stationName");

                        if (_PlaybackInteraction != null)
                        {
                            throw new IceLibException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                              "PLAYBACK_IN_PROGRESS"));
                        }

                        // The station name travels in Target. PlayToStationAsyncPerformTask reads
                        // it back from there.
                        AsyncVoicemailMessageState asyncState =
                            new AsyncVoicemailMessageState(attachment, stationName, markAsRead,
                                                           enableDigits, taskId, completedCallback, userState);

                        _AsyncTaskTracker.PerformTask(asyncState, PlayToStationAsyncPerformTask, PlayToStationAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void PlayToStationAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            PlayToStationImpl(asyncState.VoicemailAttachment, asyncState.Target, asyncState.MarkAsRead, asyncState.EnableDigits);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        private void PlayToStationAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                            asyncState.Cancelled,
                                                                            asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Cancels the saving of the specified attachment.
        /// </summary>
        /// <param name="attachment">Voicemail attachment that is currently saving.</param>
        public void CancelSaveAsFile(VoicemailAttachment attachment)
        {
            if (_RemoteFileHelper != null)
            {
                // The map is filled only after the server has staged the file. An attachment that
                // was saved once keeps its entry. A later cancel therefore goes to the last remote
                // name recorded for it, even when no transfer is running.
                if (_AttachmentRemoteFileName.ContainsKey(attachment))
                {
                    string remoteFileName = _AttachmentRemoteFileName[attachment];
                    if (remoteFileName != null)
                    {
                        _RemoteFileHelper.CancelDownload(remoteFileName);
                    }
                }
                else
                {
                    // There is no remote file name yet, so the helper has nothing to cancel. The
                    // attachment is queued, and SaveAsFileImpl checks that queue once the server
                    // has staged the file. The list is locked because the save may be running on a
                    // task thread.
                    lock (_CancelDownloadList)
                    {
                        _CancelDownloadList.Add(attachment);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads one attachment to a local file and returns true when the transfer finished, or
        /// false when it was cancelled. The server first has to stage the file, and only then does
        /// the local copy start. The remote name is recorded before the cancel list is checked.
        /// That way a cancel arriving during the staging step either reaches the helper by remote
        /// name or is found in the list here.
        /// </summary>
        private bool SaveAsFileImpl(VoicemailAttachment attachment, String fileName,
                                    bool markAsRead)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                try
                {
                    // This runs before the remote name is recorded. A CancelSaveAsFile call made
                    // while it runs cannot find the attachment in the map, so that call adds the
                    // attachment to the pending-cancel list instead.
                    string remoteFileName = DownloadVoicemail(attachment, markAsRead);

                    // Record the fact that we have a new download for this attachment
                    if (_AttachmentRemoteFileName.ContainsKey(attachment))
                    {
                        // The attachment was saved before, so its remote name is replaced with the
                        // newest one. A cancel then targets the current transfer.
                        _AttachmentRemoteFileName[attachment] = remoteFileName;
                    }
                    else
                    {
                        _AttachmentRemoteFileName.Add(attachment, remoteFileName);
                    }

                    // Check to see if we have already cancelled this download before it began
                    lock (_CancelDownloadList)
                    {
                        // A cancel requested before the remote name existed is honoured here. The
                        // entry is removed, so a later save of the same attachment is not
                        // cancelled as well. The method returns false without copying anything.
                        if (_CancelDownloadList.Contains(attachment))
                        {
                            _CancelDownloadList.Remove(attachment);
                            return false;
                        }
                    }

                    return _RemoteFileHelper.DownloadFile(remoteFileName, fileName, attachment);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Save an attachment as a file on this local computer synchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to save as a file. This attachment is valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="fileName">File to save the file as.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after the download is complete.</param>
        /// <exception cref="ArgumentNullException">Thrown if either the attachment or fileName are null.</exception>
        /// <exception cref="ArgumentException">Thrown if either the attachment or fileName are invalid.</exception>
        /// <exception cref="IceLibException">Thrown due to an internal failure.</exception>
        /// <returns>True if the download completed.  False if the download was cancelled.</returns>
        public bool SaveAsFile(VoicemailAttachment attachment, String fileName, bool markAsRead)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");
                        Guard.ArgumentNotNull(fileName, "fileName");

                        // An empty file name is rejected before anything is sent to the server, so
                        // nothing is staged or marked read.
                        if (fileName.Length == 0)
                        {
                            throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                                "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                        }

                        // Returns false when the save was cancelled, either before the transfer
                        // started or by the helper.
                        return SaveAsFileImpl(attachment, fileName, markAsRead);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Save an attachment as a file on this local computer asynchronously.
        /// </summary>
        /// <param name="attachment">Voicemail attachment to save as a file.  This attachment is
        /// valid if it is contained in <see cref="VoicemailMessage.Attachments"/>.</param>
        /// <param name="fileName">File to save the file as.</param>
        /// <param name="markAsRead">True to mark the voicemail as read after the download is complete.</param>
        /// <param name="completedCallback">The method to invoke when <paramref name="SaveAsFileAsync"/> is complete.</param>
        /// <param name="userState">An optional user-supplied object passed to the <paramref name="completedCallback"/> method.</param>
        /// <exception cref="ArgumentNullException">Thrown if either the attachment or fileName are null.</exception>
        /// <exception cref="ArgumentException">Thrown if fileName is invalid.</exception>
        public void SaveAsFileAsync(VoicemailAttachment attachment, String fileName, bool markAsRead,
                                    EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(taskId))
                {
                    TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                    try
                    {
                        Guard.ArgumentNotNull(attachment, "attachment");
                        Guard.ArgumentNotNull(fileName, "fileName");

                        if (fileName.Length == 0)
                        {
                            throw new ArgumentException(Localization.LoadString(_UnifiedMessagingManager.Session,
                                                                                "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                        }

                        AsyncVoicemailMessageState asyncState =
                            new AsyncVoicemailMessageState(attachment, fileName, markAsRead, false, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, SaveAsFileAsyncPerformTask, SaveAsFileAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.UnifiedMessaging.exception(e);
                        throw;
                    }
                }
            }
        }

        private void SaveAsFileAsyncPerformTask(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
                    {
                        TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);

                        try
                        {
                            // The result is stored on the state so that the completion handler can
                            // report completed or cancelled.
                            asyncState.RetVal = SaveAsFileImpl(asyncState.VoicemailAttachment, asyncState.Target, asyncState.MarkAsRead);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.UnifiedMessaging.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the save-specific callback with the download result. RetVal stays false if the
        /// task threw.
        /// </summary>
        private void SaveAsFileAsyncCompleted(AsyncVoicemailMessageState asyncState)
        {
            using (SessionIdFromSession(_UnifiedMessagingManager.Session))
            {
                using (IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncSaveAsFileCompletedEventArgs e = new AsyncSaveAsFileCompletedEventArgs(asyncState.RetVal,
                                                                                                asyncState.Exception,
                                                                                                asyncState.Cancelled,
                                                                                                asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.SaveAsFileCompletedCallback, this, e,
                                          TraceTopics.UnifiedMessaging, _Id);
                }
            }
        }

        /// <summary>
        /// Per-call state for the async operations. Each constructor fills only the fields its
        /// operation uses, and the rest keep their defaults. Only a save fills
        /// SaveAsFileCompletedCallback, and every other operation fills CompletedCallback.
        /// </summary>
        private class AsyncVoicemailMessageState : AsyncTaskState
        {
            public AsyncCompletedEventHandler CompletedCallback
            {
                get
                {
                    return _CompletedCallback;
                }
            }
            readonly AsyncCompletedEventHandler _CompletedCallback;

            public EventHandler<AsyncSaveAsFileCompletedEventArgs> SaveAsFileCompletedCallback
            {
                get
                {
                    return _SaveAsFileCompletedCallback;
                }
            }
            readonly EventHandler<AsyncSaveAsFileCompletedEventArgs> _SaveAsFileCompletedCallback;

            public VoicemailAttachment VoicemailAttachment
            {
                get
                {
                    return _VoicemailAttachment;
                }
            }
            readonly VoicemailAttachment _VoicemailAttachment;

            public String Target
            {
                get
                {
                    return _Target;
                }
            }
            readonly String _Target;

            public bool MarkAsRead
            {
                get
                {
                    return _MarkAsRead;
                }
            }
            readonly bool _MarkAsRead;

            public bool EnableDigits
            {
                get
                {
                    return _EnableDigits;
                }
            }
            readonly bool _EnableDigits;

            public bool RetVal
            {
                get
                {
                    return _RetVal;
                }
                set
                {
                    _RetVal = value;
                }
            }
            bool _RetVal;

            public AsyncVoicemailMessageState(VoicemailAttachment attachment, 
                                              String target,
                                              bool markAsRead,
                                              bool enableDigits,
                                              long taskId,
                                              AsyncCompletedEventHandler completedCallback,
                                              Object userState)
                : base(taskId, userState)
            {
                _VoicemailAttachment = attachment;
                _Target = target;
                _MarkAsRead = markAsRead;
                _EnableDigits = enableDigits;
                _CompletedCallback = completedCallback;
            }

            public AsyncVoicemailMessageState(VoicemailAttachment attachment, 
                                              String target,
                                              bool markAsRead,
                                              bool enableDigits,
                                              long taskId,
                                              EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback,
                                              Object userState) 
                : base(taskId, userState)
            {
                _VoicemailAttachment = attachment;
                _Target = target;
                _MarkAsRead = markAsRead;
                _EnableDigits = enableDigits;
                _SaveAsFileCompletedCallback = completedCallback;
            }

            public AsyncVoicemailMessageState(long taskId,
                                              AsyncCompletedEventHandler completedCallback,
                                              Object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            // For calling PlayToHandsetAsync
            public AsyncVoicemailMessageState(VoicemailAttachment attachment,
                                              bool markAsRead,
                                              long taskId,
                                              AsyncCompletedEventHandler completedCallback,
                                              Object userState)
                : base(taskId, userState)
            {
                _VoicemailAttachment = attachment;
                _MarkAsRead = markAsRead;
                _CompletedCallback = completedCallback;
            }
        }
        #endregion // PlayToStation, PlayToNumber, PlayToHandset

        #region Events that were necessary from Session Manager interaction
        /// <summary>
        /// Passes the helper's progress on with this message as the sender, so that listeners can
        /// tell which voicemail is downloading.
        /// </summary>
        private void OnRemoteFileHelperDownloadProgressChanged(Object sender, TransferProgressChangedEventArgs e)
        {
            OnDownloadProgressChanged(e);
        }
        #endregion // Events that were necessary from Session Manager interaction

        #region On... Methods
        private void OnDownloadProgressChanged(TransferProgressChangedEventArgs e)
        {
            EventHelper.SafeRaise(DownloadProgressChangedHandlers, this, e, TraceTopics.UnifiedMessaging, _Id);
        }

        /// <summary>
        /// Listener exceptions are logged and dropped. A failing PlaybackComplete handler therefore
        /// cannot stop ClearInteraction from running afterwards.
        /// </summary>
        private void OnPlaybackComplete(EventArgs e)
        {
            using (ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    if (PlaybackCompleteHandlers != null)
                    {
                        PlaybackCompleteHandlers(this, e);
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.UnifiedMessaging.note("Exception={} [{}]", ex.Message, ex.GetType().FullName);
                }
            }
        }
        #endregion // On... Methods

        #region Internal methods
        // Download this file to the remote host. Returns the remote file name.
        private String DownloadVoicemail(VoicemailAttachment attachment, bool markAsRead)
        {
            // An invalid attachment throws here, before anything is sent to the server.
            ValidateAttachment(attachment);

            Message requestMessage = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_VoiceMessageDownload);
            requestMessage.Payload.Writer.Write(Id);
            requestMessage.Payload.Writer.Write(attachment.Id);
            requestMessage.Payload.Writer.Write(markAsRead);
            requestMessage.Payload.Writer.Write(false);

            Message responseMessage = _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(requestMessage);
            return responseMessage.Payload.Reader.ReadString();
        }

        /// <summary>
        /// Releases the playback interaction and always leaves _PlaybackInteraction null with the
        /// manager's play target cleared, even if disconnecting fails. Handlers are detached first,
        /// so the Disconnect below cannot re-enter OnInteractionAttributesChanged and report
        /// completion twice. Errors are logged and swallowed because this runs inside event
        /// handlers and stop paths.
        /// </summary>
        private void ClearInteraction()
        {
            using(ScopeTrace ts = TraceTopics.UnifiedMessaging.scope())
            {
                try
                {
                    if (_PlaybackInteraction == null)
                    {
                        return;
                    }
                    
                    _PlaybackInteraction.PlayWaveAudioComplete -= OnPlayWaveAudioComplete;
                    _PlaybackInteraction.AttributesChanged -= OnInteractionAttributesChanged;

                    // Disconnect and then stop watching
                    if(_PlaybackInteraction.IsConnected)
                    {
                        // Disconnect is called only while the call is still connected. An
                        // interaction that has already hung up is left alone.
                        _PlaybackInteraction.Disconnect();
                    }

                    // Stopping the watch is asynchronous with no callback, so this method does not
                    // wait on the server.
                    _PlaybackInteraction.StopWatchingAsync(null, null);
                }
                catch(Exception e)
                {
                    TraceTopics.UnifiedMessaging.exception(e);
                }
                finally
                {
                    _PlaybackInteraction = null;
                    // This runs even when there was no interaction to release, so a handset
                    // playback's target is cleared too when ClearInteraction is reached.
                    _UnifiedMessagingManager.ClearVoicemailPlayEventTarget(Id);
                }
            }
        }

        /// <summary>
        /// A disconnected call is treated as the end of playback. This covers the caller hanging up
        /// before the audio finishes. The IsDisconnected check ignores other state changes, such as
        /// ringing or connected.
        /// </summary>
        private void OnInteractionAttributesChanged(object sender, AttributesEventArgs e)
        {
            if(_PlaybackInteraction != null && _PlaybackInteraction.IsDisconnected)
            {
                OnPlaybackComplete(e);
                // Clearing detaches this handler, so further attribute changes on the same call do
                // not raise PlaybackComplete again.
                ClearInteraction();
            }
        }

        /// <summary>
        /// Raised when the wave audio finishes. It is internal because the manager can also route
        /// completion here. Completion is raised before the interaction is cleared, so the handlers
        /// run while the call may still be connected.
        /// </summary>
        internal void OnPlayWaveAudioComplete(object sender, EventArgs e)
        {
            OnPlaybackComplete(e);

            // When no interaction exists, for example in the handset or manager-routed cases,
            // there is nothing to release.
            if (_PlaybackInteraction != null)
            {
                ClearInteraction();
            }
        }
        #endregion // Internal methods

        #region IDisposable Members
        /// <summary>
        /// Called when object is being disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Provides a way for derived classes to override the structure
        /// of the dispose.
        /// </summary>
        /// <param name="disposing">For internal use only.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (_RemoteFileHelper != null)
                {
                    _RemoteFileHelper.DownloadProgressChanged -= OnRemoteFileHelperDownloadProgressChanged;
                }
                _Disposed = true;
            }
        }
        #endregion // IDisposable Members
    }
}
