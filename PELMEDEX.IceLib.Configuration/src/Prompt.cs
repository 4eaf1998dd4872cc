/*
 * Models one audio prompt held by the server and drives its lifecycle through request/reply
 * messages on the configuration manager's session. A prompt gets audio in one of two ways:
 * SetAudioFile uploads a local file, and RecordAudio starts a server-side recording to a station
 * queue or a phone number. A recording leaves a pending server file in _UncommittedFile.
 * OnActionCompleted marks that file as recorded, and Commit then sends either it or the current
 * server file, together with the name and description. Cancel discards the pending state. Every
 * request reads its reply in the same order: a result count, then error information, then
 * request-specific strings.
 */
using System;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Holds both the server identity (Id, FileOnServer) and the client-side edits (DisplayName,
    /// Description, Modified) of one prompt. The name and description go to the server only with
    /// SetAudioFile or Commit.
    /// </summary>
    internal class Prompt
    {
        #region Private Data

        /// <summary>
        /// Created from the session in the two constructors that take a manager. The upload and
        /// download paths use it, so a prompt built with the parameterless constructor has none.
        /// </summary>
        private readonly RemoteFileHelper _RemoteFileHelper;
        /// <summary>
        /// Set only by OnActionCompleted after a Record action. While true, Commit sends
        /// _UncommittedFile in place of _FileOnServer.
        /// </summary>
        private bool _RecordCompleted; // <-- At least partially recorded
        /// <summary>
        /// Supplies the session that every server call goes through. It is assigned via the
        /// ConfigurationManager property, which guards against null.
        /// </summary>
        internal ConfigurationManager _ConfigurationManager;
        /// <summary>
        /// Server file name returned by the last RecordAudio; Commit and Cancel clear it.
        /// OnActionCompleted treats an empty value as no recording, so this value gates
        /// _RecordCompleted.
        /// </summary>
        private string _UncommittedFile = string.Empty;

        /// <summary>
        /// Each new instance starts with a freshly generated id. The message constructor overwrites
        /// it with the server's id, while prompts from PromptList.Create keep the generated one.
        /// </summary>
        private string _Id = GenerateId();
        private string _DisplayName = string.Empty;
        private string _Description = string.Empty;

        /// <summary>
        /// The DisplayName and Description setters set this. Only the message constructor clears
        /// it; Commit does not.
        /// </summary>
        private bool _Modified;

        /// <summary>
        /// Not read from the server message; PromptList assigns it after construction. Every
        /// request sends it mapped through ToInternalPromptType.
        /// </summary>
        private PromptType _Type;
        /// <summary>
        /// Null for a prompt made by PromptList.Create until SetAudioFile fills it, or until a
        /// Commit that follows a completed recording.
        /// </summary>
        private string _FileOnServer;
        private string _FileOnLocalHost = string.Empty; // empty until we download it

        /// <summary>
        /// Mirrors whether this prompt is registered with the manager for action-completed notices.
        /// It changes only after the manager call returns.
        /// </summary>
        private bool _WatchingPromptActionCompleted;
        #endregion

        /// <summary>
        /// Leaves the manager and file helper unset, so the session-based methods need one of the
        /// constructors that take a manager.
        /// </summary>
        internal Prompt()
        {
        }

        internal Prompt(ConfigurationManager configurationManager)
        {
            ConfigurationManager = configurationManager;
            // Created after the manager is assigned because it reads the session through the
            // property.
            _RemoteFileHelper = new RemoteFileHelper(ConfigurationManager.Session);
        }

        /// <summary>
        /// Reads four strings in a fixed order from the shared payload reader. PromptList calls
        /// this once per entry, so each call consumes the next prompt's fields.
        /// </summary>
        internal Prompt(ConfigurationManager configurationManager, Message msg)
            : this(configurationManager)
        {
            Id = msg.Payload.Reader.ReadString();
            DisplayName = msg.Payload.Reader.ReadString();
            Description = msg.Payload.Reader.ReadString();
            _FileOnServer = msg.Payload.Reader.ReadString();

            // The DisplayName and Description setters just marked the prompt as modified.
            // Resetting the flag here makes a freshly loaded prompt read as unchanged.
            Modified = false;
        }

        #region Public Properties

        public ConfigurationManager ConfigurationManager
        {
            get { return _ConfigurationManager; }
            internal set
            {
                PELMEDEX.Guard.ArgumentNotNull(value, "value");
                _ConfigurationManager = value;
            }
        }

        public bool Modified
        {
            get { return _Modified; }
            internal set { _Modified = value; }
        }

        /// <summary>
        /// The "N" format yields 32 hex digits with no hyphens. An unexpected length is only
        /// traced, and the id is still returned.
        /// </summary>
        private static string GenerateId()
        {
            string id = Guid.NewGuid().ToString("N");

            if (id.Length != 32)
            {
                TraceTopics.Configuration.warning("Generated bad Prompt ID. Length={}, ID={}", id.Length, id);
            }

            return (id);
        }

        public string Id
        {
            get { return _Id; }
            internal set { _Id = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                // Any assignment counts as a change, even assigning the current value again.
                Modified = true;
                _DisplayName = value;
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                Modified = true;
                _Description = value;
            }
        }

        public PromptType PromptType
        {
            get { return (_Type); }
            internal set { _Type = value; }
        }

        /// <summary>
        /// Read-only outside the class. It changes with SetAudioFile's reply and with a Commit that
        /// follows a completed recording.
        /// </summary>
        public string FileOnServer
        {
            get { return (_FileOnServer); }
        }

        /// <summary>
        /// FetchAudioFile sets this only when the download reports success.
        /// </summary>
        public string FileOnLocalHost
        {
            get { return (_FileOnLocalHost); }
            internal set { _FileOnLocalHost = value; }
        }

        #endregion Public Properties

        #region Download

        public bool FetchAudioFile(string localFileName)
        {
            return FetchAudioFileImpl(localFileName);
        }

        /// <summary>
        /// Asks the server for this prompt's audio file name, then downloads that file to
        /// localFileName and returns the download's result. A false result leaves FileOnLocalHost
        /// unchanged. Server errors and failures raised by calls are traced and then rethrown.
        /// </summary>
        private bool FetchAudioFileImpl(string localFileName)
        {
            bool result;

            try
            {
                _ConfigurationManager.Session.CheckSession();

                Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kGetPromptAudioFilename);
                // Request layout: internal type, service code, prompt id.
                msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
                                  .Write((int)AcdDbService.Change)
                                  .Write(Id);

                Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                // Reply fields must be read in order: count, error information, then the file
                // name. Skipping one would misread the rest.
                int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                // A count other than one is only traced, and processing continues with the reply
                // as it is.
                if (resultsCount != 1)
                {
                    TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                }

                int error;
                string errorMsg;
                StreamErrorInformation.ReadLastError(replyMsg.Payload.Reader, out error, out errorMsg, false);
                if (error != 0)
                {
                    throw (new IceLibException(errorMsg));
                }

                string fileOnServer = replyMsg.Payload.Reader.ReadString();
                // Uses the name from this reply, not the cached _FileOnServer.
                result = _RemoteFileHelper.DownloadFile(fileOnServer, localFileName, null);

                if (result)
                {
                    _FileOnLocalHost = localFileName; // do it after throw - we don't want to permit access to a broken file
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e);
                throw;
            }

            return (result);
        }

        #endregion Download

        public void SetAudioFile(string localFileName)
        {
            SetAudioFileImpl(localFileName);
        }

        /// <summary>
        /// Uploads the local file under a newly generated server name, then registers it with the
        /// current name and description. On success _FileOnServer takes the name the server
        /// returns. A failed upload throws a localized error before any registration message is
        /// sent. The pending recording state is left unchanged.
        /// </summary>
        private void SetAudioFileImpl(string localFileName)
        {
            try
            {
                _ConfigurationManager.Session.CheckSession();

                // Figure out a file name on the server for this new prompt

                string fileOnServer = RemoteFileHelper.NewRemoteFileName(ServerFileType.Prompt);

                // Write the data to the server

                bool success = _RemoteFileHelper.UploadFile(localFileName, fileOnServer, true);
                if (!success)
                {
                    throw (new IceLibException(Localization.LoadString(_ConfigurationManager.Session, "PROMPT_UPLOAD_FAILED_ERROR")));
                }

                // Create a new prompt within file manager, based on a file input rather than
                // recording audio.

                Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kSetPromptAudioFilename);
                // Layout: type, service code, id, display name, description, uploaded server name,
                // original local path.
                msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
                                  .Write((int)AcdDbService.Change)
                                  .Write(Id)
                                  .Write(DisplayName)
                                  .Write(Description)
                                  .Write(fileOnServer)
                                  .Write(localFileName);

                Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                if (resultsCount != 1)
                {
                    TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                }

                int error;
                string errorMsg;
                StreamErrorInformation.ReadLastError(replyMsg.Payload.Reader, out error, out errorMsg, false);
                if (error != 0)
                {
                    throw (new IceLibException(errorMsg));
                }

                // Taken from the reply rather than reusing fileOnServer.
                _FileOnServer = replyMsg.Payload.Reader.ReadString();
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e);
                throw;
            }
        }

        public void Clear()
        {
            throw (new NotImplementedException("Prompt.Clear() Not Implemented. Use PromptList.Delete(prompt.Id)."));
        }

        #region Record

        /// <summary>
        /// Starts a recording on a station queue. The queue must be non-null and of type Station,
        /// or an ArgumentException is thrown. Returns the server's correlation id.
        /// </summary>
        public string RecordAudio(QueueId stationQueueId)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        TraceTopics.Configuration.status("Recording prompt audio. Name={}, ID={}, Queue={}",
                                                         DisplayName, Id, stationQueueId);
                        PELMEDEX.Guard.ArgumentNotNull(stationQueueId, "stationQueueId");
                        if (stationQueueId.QueueType != QueueType.Station)
                        {
                            throw (new ArgumentException("stationQueueId"));
                        }

                        _ConfigurationManager.Session.CheckSession();
                        return (RecordAudioImpl(stationQueueId, string.Empty));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "Prompt ID={}", Id);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a recording through remoteNumber, which must be non-empty. Passes a null queue,
        /// which RecordAudioImpl sends as an empty scoped name.
        /// </summary>
        public string RecordAudio(string remoteNumber)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        TraceTopics.Configuration.status("Recording prompt audio. Name={}, ID={}, Number={}",
                                                         DisplayName, Id, remoteNumber);
                        PELMEDEX.Guard.ArgumentNotNullOrEmptyString(remoteNumber, "remoteNumber");

                        _ConfigurationManager.Session.CheckSession();
                        return (RecordAudioImpl(null, remoteNumber));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "Prompt ID={}", Id);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both RecordAudio overloads; only one of the queue and the number carries a
        /// value, and the other is sent empty. Sends a Create-mode request, stores the pending
        /// server file from the reply and clears _RecordCompleted. Commit therefore ignores any
        /// earlier uncommitted recording until a new Record completion arrives.
        /// </summary>
        private string RecordAudioImpl(QueueId stationQueueId, string remoteNumber)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        // Initiate a message to the server to start recording a prompt

                        Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kRecordPromptAudio);
                        // Record, play, commit, cancel and delete requests all share this message
                        // id and differ by the mode written after the type. For this request the
                        // last two fields carry the number and the queue's scoped name.
                        msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
#pragma warning disable 618
                                          .Write((uint)PromptRecordMode.Create)
#pragma warning restore 618
                                          .Write((int)AcdDbService.Change)
                                          .Write(Id)
                                          .Write(remoteNumber)
                                          .Write(stationQueueId == null ? string.Empty : stationQueueId.ScopedName);

                        Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                        int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                        if (resultsCount != 1)
                        {
                            TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                        }

                        // Unlike the commit and cancel paths, this reply's error is checked with
                        // ReadAndThrowIfError using the session culture.
                        StreamErrorInformation.ReadAndThrowIfError(_ConfigurationManager.Session.CultureInfo, replyMsg.Payload.Reader);
                        string correlationId = replyMsg.Payload.Reader.ReadString();
                        // Server name that the recording is written to. Commit sends it only after
                        // OnActionCompleted has reported a Record action.
                        _UncommittedFile = replyMsg.Payload.Reader.ReadString();
                        // Example: calling RecordAudio and then Commit before any completion
                        // notice sends _FileOnServer, not this new file.
                        _RecordCompleted = false;

                        TraceTopics.Configuration.note("Initiated recording session for Prompt. Name={}, ID={}, Correlation Id={}, fileName={}1.",
                                                       DisplayName, Id, correlationId, _UncommittedFile);
                        return (correlationId);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion Record

        #region Play

        /// <summary>
        /// Plays the prompt to a station queue, with the same argument checks and return value as
        /// the matching RecordAudio overload.
        /// </summary>
        public string PlayAudio(QueueId stationQueueId)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        TraceTopics.Configuration.status("Playing prompt audio. Name={}, ID={}, Queue={}",
                                                         DisplayName, Id, stationQueueId);
                        PELMEDEX.Guard.ArgumentNotNull(stationQueueId, "stationQueueId");
                        if (stationQueueId.QueueType != QueueType.Station)
                        {
                            throw (new ArgumentException("stationQueueId"));
                        }

                        _ConfigurationManager.Session.CheckSession();
                        return (PlayAudioImpl(stationQueueId, string.Empty));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "Prompt ID={}", Id);
                        throw;
                    }
                }
            }
        }

        public string PlayAudio(string remoteNumber)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        TraceTopics.Configuration.status("Playing prompt audio. Name={}, ID={}, Number={}",
                                                         DisplayName, Id, remoteNumber);
                        PELMEDEX.Guard.ArgumentNotNullOrEmptyString(remoteNumber, "remoteNumber");

                        _ConfigurationManager.Session.CheckSession();
                        return (PlayAudioImpl(null, remoteNumber));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "Prompt ID={}", Id);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same request as recording but with Play mode. It touches neither
        /// _UncommittedFile nor _RecordCompleted, so playing during a pending recording does not
        /// change what Commit sends.
        /// </summary>
        private string PlayAudioImpl(QueueId stationQueueId, string remoteNumber)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        _ConfigurationManager.Session.CheckSession();

                        // Initiate a message to the server to start playing a prompt

                        Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kRecordPromptAudio);
                        msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
#pragma warning disable 618
                                          .Write((uint)PromptRecordMode.Play)
#pragma warning restore 618
                                          .Write((int)AcdDbService.Change)
                                          .Write(Id)
                                          .Write(remoteNumber)
                                          .Write(stationQueueId == null ? string.Empty : stationQueueId.ScopedName);

                        Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                        int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                        if (resultsCount != 1)
                        {
                            TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                        }

                        StreamErrorInformation.ReadAndThrowIfError(_ConfigurationManager.Session.CultureInfo, replyMsg.Payload.Reader);
                        string correlationId = replyMsg.Payload.Reader.ReadString();

                        TraceTopics.Configuration.note("Initiated playback session for Prompt. Name={}, ID={}, Correlation Id={}.",
                                                       DisplayName, Id, correlationId);
                        return (correlationId);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion Play

        #region Commit

        /// <summary>
        /// Sends the current name and description with a file name chosen by _RecordCompleted. Only
        /// after an error-free reply does it promote the pending file and clear the recording
        /// state. On any failure that state stays, so Commit can be retried or Cancel called.
        /// Modified is not reset here.
        /// </summary>
        public void Commit()
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        _ConfigurationManager.Session.CheckSession();

                        TraceTopics.Configuration.status("Committing prompt. Name={}, ID={}, Type={}, Description={}, File on Server={}.",
                                                         DisplayName, Id, PromptType, Description, FileOnServer);

                        Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kRecordPromptAudio);
                        // Layout: type, CommitChanges mode, service code, id, display name,
                        // description, file name.
                        msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
#pragma warning disable 618
                                          .Write((uint)PromptRecordMode.CommitChanges)
#pragma warning restore 618
                                          .Write((int)AcdDbService.Change)
                                          .Write(Id)
                                          .Write(DisplayName)
                                          .Write(Description)
                                          .Write(_RecordCompleted ? _UncommittedFile : _FileOnServer);

                        Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                        int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                        if (resultsCount != 1)
                        {
                            TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                        }

                        int error;
                        string errorMsg;
                        StreamErrorInformation.ReadLastError(replyMsg.Payload.Reader, out error, out errorMsg, false);
                        if (error != 0)
                        {
                            throw (new IceLibException(errorMsg));
                        }

                        // Example: after RecordAudio returns file R and a Record completion
                        // arrives, this sets _FileOnServer to R. Without the completion,
                        // _FileOnServer keeps its previous value.
                        if (_RecordCompleted)
                        {
                            _FileOnServer = _UncommittedFile;
                        }
                        _UncommittedFile = string.Empty;
                        _RecordCompleted = false;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion Commit

        #region Cancel

        /// <summary>
        /// Asks the server to cancel pending changes for this prompt id. On an error-free reply it
        /// forgets the pending file and the recording flag. Name and description edits on this
        /// object are not reverted.
        /// </summary>
        public void Cancel()
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        _ConfigurationManager.Session.CheckSession();

                        Message msg = _ConfigurationManager.Session.CreateMessage(Constants.kRecordPromptAudio);
                        msg.Payload.Writer.Write(ToInternalPromptType(PromptType))
#pragma warning disable 618
                                          .Write((uint)PromptRecordMode.Cancel)
#pragma warning restore 618
                                          .Write((int)AcdDbService.Change)
                                          .Write(Id);

                        Message replyMsg = _ConfigurationManager.Session.SendMessageAndThrowIfError(msg);
                        int resultsCount = replyMsg.Payload.Reader.ReadInt32();
                        if (resultsCount != 1)
                        {
                            TraceTopics.Configuration.warning("Session Manager returned an unexpected number of prompts!");
                        }

                        int error;
                        string errorMsg;
                        StreamErrorInformation.ReadLastError(replyMsg.Payload.Reader, out error, out errorMsg, false);
                        if (error != 0)
                        {
                            throw (new IceLibException(errorMsg));
                        }

                        _UncommittedFile = string.Empty;
                        _RecordCompleted = false;

                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                        throw;
                    }
                }
            }
        }
        #endregion Cancel

        #region To/From InternalPromptType

        /// <summary>
        /// Maps the public type to the wire value. FeedbackSurvey gets its own value, and every
        /// other type, including None, is sent as the plain prompt value.
        /// </summary>
        internal static uint ToInternalPromptType(PromptType type)
        {
            switch (type)
            {
                // Prompt is the default, so for Prompt and none we use the default.

                case PromptType.FeedbackSurvey:
                    return ((uint)Access.Platform.GreetingType.POI_FEEDBACK_SURVEY);

                default:
                    return ((uint)Access.Platform.GreetingType.POI_PROMPT);

            }
        }

        /// <summary>
        /// Works in the opposite direction but is not symmetric: the plain prompt value, the
        /// unknown value and any unrecognized value all become None. Example: a non-survey type
        /// maps out to the prompt value and comes back as None.
        /// </summary>
        internal static PromptType FromInternalPromptType(uint type)
        {
            switch (type)
            {
                // Prompt is the default - so return none for something unrecognized to us

                case (uint)Access.Platform.GreetingType.POI_FEEDBACK_SURVEY:
                    return (PromptType.FeedbackSurvey);

                case (uint)Access.Platform.GreetingType.POI_PROMPT:
                case (uint)Access.Platform.GreetingType.POI_UNKNOWN:
                default:
                    return (PromptType.None);
            }
        }

        #endregion To/From InternalPromptType

        #region To/From InternalPromptAction

        /// <summary>
        /// Translates a wire record mode into the public action reported in completion events.
        /// Delete becomes Clear, Create becomes Record, and unlisted modes become None.
        /// </summary>
        internal static PromptAction FromInternalPromptAction(uint action)
        {
            switch (action)
            {
                case (uint)PromptRecordMode.Cancel:
                    return (PromptAction.Cancel);

                case (uint)PromptRecordMode.Delete:
                    return (PromptAction.Clear);

                case (uint)PromptRecordMode.CommitChanges:
                    return (PromptAction.Commit);

                case (uint)PromptRecordMode.Play:
                    return (PromptAction.Play);

                case (uint)PromptRecordMode.Create:
                    return (PromptAction.Record);

                case (uint)PromptRecordMode.PlayAnswer:
                    return (PromptAction.PlayAnswer);

                default:
                    return (PromptAction.None);
            }
        }

        #endregion To/From InternalPromptAction

        /// <summary>
        /// Lists and traces that format a prompt show its display name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #region Event Handiling

        /// <summary>
        /// Raised from OnActionCompleted. Handlers receive the action and the correlation id that
        /// was passed to it.
        /// </summary>
        public event EventHandler<PromptActionCompletedEventArgs> ActionCompleted;

        /// <summary>
        /// A Record action with a non-empty pending file marks that file as recorded, so Commit
        /// sends it. The event is then raised for every action through SafeRaise.
        /// </summary>
        internal void OnActionCompleted(PromptAction action, string correlationId)
        {
            if (action == PromptAction.Record && _UncommittedFile.Length > 0) // <-- Only set RecordCompleted if the file exists
            {
                _RecordCompleted = true; // is partially recorded, even if not complete
            }

            // raise the associated event

            var eventArgs = new PromptActionCompletedEventArgs(action, correlationId);
            EventHelper.SafeRaise(ActionCompleted, this, eventArgs, TraceTopics.Configuration);
        }

        #endregion end Event Handiling

        #region Watching

        public bool WatchingPromptActionCompleted
        {
            get { return (_WatchingPromptActionCompleted); }
        }

        /// <summary>
        /// Registers with the manager first. The flag is set only if that call returns, so a failed
        /// registration leaves it false.
        /// </summary>
        private void StartWatchingPromptActionCompletedImpl()
        {
            _ConfigurationManager.StartWatchingPromptActionCompleted(this);
            _WatchingPromptActionCompleted = true;
        }

        /// <summary>
        /// Failures, including starting twice, are traced in the catch below and not passed to the
        /// caller. Check WatchingPromptActionCompleted for the outcome.
        /// </summary>
        public void StartWatchingPromptActionCompleted()
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        if (WatchingPromptActionCompleted)
                        {
                            throw (new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched()));
                        }

                        StartWatchingPromptActionCompletedImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                    }
                }
            }
        }

        private void StopWatchingPromptActionCompletedImpl()
        {
            _ConfigurationManager.StopWatchingPromptActionCompleted(this);
            _WatchingPromptActionCompleted = false;
        }

        /// <summary>
        /// Mirrors the start path: stopping when not watching is traced rather than thrown to the
        /// caller.
        /// </summary>
        public void StopWatchingPromptActionCompleted()
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    try
                    {
                        if (WatchingPromptActionCompleted == false)
                        {
                            throw (new InvalidOperationException(CommonResourceStrings.ObjectNotWatched()));
                        }

                        StopWatchingPromptActionCompletedImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e);
                    }
                }
            }
        }
        #endregion

    }
}
