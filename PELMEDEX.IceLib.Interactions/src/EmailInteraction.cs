/*
 * Wraps a single email interaction on a server session. It reads email-specific attributes,
 * watches for content and capability changes, moves file attachments to and from the server,
 * fetches attached messages, and saves, sends or creates replies and forwards. Each public
 * operation opens trace contexts for the session and interaction wire id, and logs any exception
 * with the instance id before rethrowing it. Each Async variant validates its arguments inside the
 * call, packs inputs into an AsyncEmailInteractionState and gives it to the task tracker with a
 * perform step, which runs the same Impl method as the synchronous form, and a completed step,
 * which turns the state into event args for the caller's callback. Content and watch state sit in
 * an EmailInteractionCache, and _UsingContentEvent decides whether updates surface as
 * EmailContentUpdated or as the legacy EmailUpdated.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class represents an Email Interaction.
	/// </summary>
	public class EmailInteraction : Interaction
	{
        /// <summary>
        /// Email-specific cache looked up from the manager by interaction id in both constructors.
        /// It holds the EmailContent, the watch registration and content parsing, and every content
        /// read or save in this class goes through it.
        /// </summary>
        private readonly EmailInteractionCache _EmailInteractionCache;
        /// <summary>
        /// True only after a start-watching call has also registered the custom capabilities watch
        /// on InteractionCache. EmailStopWatchingImpl reads it to decide whether StopWatchingCustom
        /// must run, and clears it first. The catch blocks in both start paths set it to false when
        /// the cache watch throws.
        /// </summary>
        private bool _InteractionCacheCustomWatchStarted;
        /// <summary>
        /// Set by EmailStartWatchingWithEventImpl and never cleared in this class. Once true,
        /// OnEmailContentUpdated raises EmailContentUpdated and refreshes ReadOnly, instead of
        /// taking the legacy EmailUpdated route.
        /// </summary>
        private bool _UsingContentEvent;
        /// <summary>
        /// Issues task ids and runs the perform and completed delegates for every Async method in
        /// this class. It is built on the manager's session in both constructors.
        /// </summary>
        private readonly IceLib.Internal.AsyncTaskTracker<AsyncEmailInteractionState> _AsyncTaskTracker;
        /// <summary>
        /// Identity key for the custom watch on the capabilities attribute. StartWatchingCustom and
        /// StopWatchingCustom both receive this same instance, so the stop call refers to the watch
        /// that the start call registered.
        /// </summary>
        private readonly object _WatcherObject = new object();

        /// <summary>
        /// All tracing in this class goes to the interactions topic, whether it comes from instance
        /// methods or from static helpers.
        /// </summary>
        private static TopicTracer Trace
        {
            get { return IceLib.Internal.TraceTopics.Interactions; }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="EmailInteraction"/> class.
		/// </summary>
		/// <param name="interactionsManager">The manager to use to operate on this <see cref="EmailInteraction"/>.</param> 
        /// <param name="interactionId">The identifier of this interaction.</param> 
        public EmailInteraction(InteractionsManager interactionsManager, InteractionId interactionId)
			: base(interactionsManager, interactionId)
		{
            // The cache is fetched by id rather than passed in, so both constructors end up with
            // the same kind of email cache for a given interaction id.
            _EmailInteractionCache = interactionsManager.GetEmailInteractionCache(interactionId);
			// The tracker is tied to the session reached through the manager. Each Async call asks
			// it for a task id before anything else happens.
			_AsyncTaskTracker = new IceLib.Internal.AsyncTaskTracker<AsyncEmailInteractionState>(this.
				InteractionsManager.Session);
		}

        /// <summary>
        /// Internal overload that also gives an existing InteractionCache to the base class. The
        /// email cache and the task tracker are then set up exactly as in the public constructor.
        /// </summary>
        internal EmailInteraction(InteractionsManager interactionsManager, InteractionId interactionId, InteractionCache cache)
			: base(interactionsManager, interactionId, cache)
		{
            // Same lookup as the public constructor; the InteractionCache passed to the base class
            // does not replace this email cache.
            _EmailInteractionCache = interactionsManager.GetEmailInteractionCache(interactionId);
			_AsyncTaskTracker = new IceLib.Internal.AsyncTaskTracker<AsyncEmailInteractionState>(this.
				InteractionsManager.Session);
		}

        #region AsyncState

        /// <summary>
        /// Carries one asynchronous call's inputs, callback and results from the public Async
        /// method through the perform step to the completed step. Each constructor fills only the
        /// fields its operation reads and leaves the rest null or default. EmailInteraction and
        /// OutContent are writable because perform steps store their results there for the
        /// completed step to read.
        /// </summary>
        private class AsyncEmailInteractionState : IceLib.Internal.AsyncTaskState
        {
            /// <summary>
            /// Three callback slots exist. Message download and create-response report typed
            /// results through their own event args, while every other operation uses the plain
            /// AsyncCompletedEventHandler held in CompletedCallback.
            /// </summary>
            public readonly EventHandler<EmailDownloadMessageAttachmentCompletedEventArgs> MessageDownloadedCallback;
            public readonly EventHandler<EmailCreateResponseCompletedEventArgs> CreateResponseCompletedCallback;
            public readonly AsyncCompletedEventHandler CompletedCallback;
            public readonly EmailContent EmailContent;
            public readonly EmailFileAttachment EmailFileAttachment;
            public readonly EmailMessageAttachment EmailMessageAttachment;
            public readonly string FileName;
            /// <summary>
            /// For downloads, this field decides the branch: DownloadFileAttachmentAsyncPerformTask
            /// uses the stream overload when it is non-null and the file-name overload otherwise.
            /// For uploads, null makes the transfer read from the file at FileName.
            /// </summary>
            public readonly Stream FileStream;
            public readonly string ContentId;
            public readonly EmailResponseType ResponseType;
            /// <summary>
            /// Filled by CreateResponseAsyncPerformTask with the new response interaction, and read
            /// by CreateResponseAsyncCompleted; stays null if creation throws.
            /// </summary>
            public EmailInteraction EmailInteraction;
            /// <summary>
            /// Filled by DownloadMessageAttachmentAsyncPerformTask with the parsed message, and
            /// read by DownloadMessageAttachmentAsyncCompleted; stays null if the download throws.
            /// </summary>
            public EmailContent OutContent;

            /// <summary>
            /// Used by the operations that take no inputs: start and stop watching, send and save.
            /// Only the task id, user state and plain completion callback are recorded.
            /// </summary>
            public AsyncEmailInteractionState(long taskId, AsyncCompletedEventHandler completedCallback, Object userState) : base(taskId, userState)
            {
                this.CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Create-response state. The new content and response type are kept for
            /// CreateResponseImpl, and the typed callback later receives the resulting interaction.
            /// </summary>
            public AsyncEmailInteractionState(EmailContent emailContent, EmailResponseType responseType, long taskId, EventHandler<EmailCreateResponseCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.EmailContent = emailContent;
                this.ResponseType = responseType;
                this.CreateResponseCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Remove-attachment state. It has the same shape as the message-attachment overload
            /// below, and the compiler picks between them by the attachment type and the callback
            /// type.
            /// </summary>
            public AsyncEmailInteractionState(EmailFileAttachment emailAttachment, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.EmailFileAttachment = emailAttachment;
                this.CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Message-download state. Only the message attachment and the typed callback are set;
            /// OutContent is filled in later by the perform step.
            /// </summary>
            public AsyncEmailInteractionState(EmailMessageAttachment emailAttachment, long taskId, EventHandler<EmailDownloadMessageAttachmentCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.EmailMessageAttachment = emailAttachment;
                this.MessageDownloadedCallback = completedCallback;
            }

            /// <summary>
            /// Upload from a local path. FileStream is set to null on purpose so that
            /// UploadFileAttachmentImpl takes its path-based branches.
            /// </summary>
            public AsyncEmailInteractionState(string fileName, string contentId, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.FileStream = null;
                this.FileName = fileName;
                this.ContentId = contentId;
                this.CompletedCallback = completedCallback;
            }
            
            /// <summary>
            /// Upload from a caller's stream. FileName still travels with it because the server
            /// needs a name for the attachment even when the bytes come from a stream.
            /// </summary>
            public AsyncEmailInteractionState(Stream fileStream, string fileName, string contentId, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.FileStream = fileStream;
                this.FileName = fileName;
                this.ContentId = contentId;
                this.CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Download to a file path. FileStream is null, which sends
            /// DownloadFileAttachmentAsyncPerformTask to the file-name overload.
            /// </summary>
            public AsyncEmailInteractionState(EmailFileAttachment emailAttachment, string fileName, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.EmailFileAttachment = emailAttachment;
                this.FileName = fileName;
                this.FileStream = null;
                this.CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Download into a stream. FileName is null and FileStream is set, so the perform step
            /// chooses the stream overload of DownloadFileAttachmentImpl.
            /// </summary>
            public AsyncEmailInteractionState(EmailFileAttachment emailAttachment, Stream fileStream, long taskId, AsyncCompletedEventHandler completedCallback, Object userState)
                : base(taskId, userState)
            {
                this.EmailFileAttachment = emailAttachment;
                this.FileName = null;
                this.FileStream = fileStream;
                this.CompletedCallback = completedCallback;
            }
        }

        #endregion

		#region Content Fields

        /// <summary>
        /// Gets the conversation ID of this interaction.
        /// </summary>        
        public string ConversationId
        {
            get 
            {
                // These disposable scopes tag every trace line written inside them with the
                // session id and the interaction's wire id. They are disposed in reverse order
                // whether the getter returns or throws.
                using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // Reads the conversation id as a string from the watched attributes; the
                        // attribute key is email-specific.
                        return GetWatchedStringAttributeImpl(Interactions.Internal.AttributeKey.EmailConversationId);
                    }
                    catch (Exception e)
                    {
                        // The exception is logged with this object's instance id and rethrown
                        // unchanged, keeping its original stack trace through the bare throw.
                        Trace.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the InteractionId of the parent interaction, if this is a reply.
        /// If no parent interaction exists, returns an instance of InteractionId invalid value of "0".
        /// </summary>        
        public InteractionId ParentInteraction 
        {
            get 
            {
                using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
                using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
                {
                    try
                    {
                        // Reads the parent id as text; the conversion to a number happens below.
                        string id = GetWatchedStringAttributeImpl(Interactions.Internal.AttributeKey.EmailParent);
                        // An empty or missing attribute means there is no parent, which this
                        // property reports as id 0 rather than as null.
                        if (string.IsNullOrEmpty(id))
                        {
                            return new InteractionId(0);
                        }

                        // Parsed as an unsigned 32-bit decimal with the invariant culture, e.g.
                        // "1234" gives InteractionId(1234). A negative value, non-numeric text or
                        // anything above 4294967295 throws FormatException or OverflowException,
                        // which the catch below logs and rethrows.
                        return new InteractionId(Convert.ToUInt32(id, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

		#endregion

		#region Content / Attachments

		#region Watch Event

        /// <summary>
        /// Provides notifications when contents of the email are available, changed, or being updated.  
        /// </summary>        
        [Obsolete("EmailUpdated has been deprecated. Use EmailContentUpdated with EmailStartWatchingWithEvent instead.", false)]
        public event EventHandler EmailUpdated;

        /// <summary>
        /// Provides notifications when contents of the email are available, changed, or being updated.  
        /// To receive content updated events the application must call EmailStartWatchingWithEvent
        /// </summary>        
        public event EventHandler<EmailContentUpdateEventArgs> EmailContentUpdated;

		#endregion

        /// <summary>
        /// Returns the email content of the interaction.  Content is only guaranteed to exist if HasEmailContent returns true.
        /// </summary>
        /// <returns>An <see cref="EmailContent"/> instance</returns>
        public EmailContent GetContent()
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                try
                {
                    // Reads straight from the cache and sends no request. What comes back before
                    // content has arrived depends on what the cache holds, which HasEmailContent
                    // reports.
                    return this._EmailInteractionCache.EmailContent;
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true if the content of the email message is available.  
        /// </summary>
        /// <returns>True if content is available; otherwise false</returns>
        public bool HasEmailContent()
        {
            // Asks the cache directly, without the trace contexts and exception logging that most
            // public members here add.
            return this._EmailInteractionCache.HasEmailContent();
        }

        /// <summary>
        /// Checks whether watching is currently active for email interaction
        /// </summary>
        /// <returns></returns>
        public bool EmailIsWatching()
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                try
                {
                    // IsWatching is called with this object and null. The capability handler below
                    // makes the same call before it touches ReadOnly.
                    return (this._EmailInteractionCache.IsWatching(this, null));
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        
        #region Watching

        /// <summary>
        /// Legacy start path. It hooks the capability handler, starts the cache watch, adds a
        /// custom watch on the capabilities attribute, and then sets the content's ReadOnly from
        /// the Edit bit. The ReadOnly assignment comes last because it reads both the cached
        /// content and the watched capabilities.
        /// </summary>
        private void EmailStartWatchingImpl()
        {
            int managedWatchCount = _EmailInteractionCache.ManagedWatchCount;
            // An empty array, so StartWatching receives no extra attribute keys beyond the cache's
            // own set.
            Interactions.Internal.AttributeKey[] additionalAttribs = new Interactions.Internal.AttributeKey[] { };

            // Attached before the watch starts, so a capabilities change that comes in while
            // watching begins is handled. The catch below does not detach it if StartWatching
            // throws.
            this.AttributesChanged += this.EmailInteractionAttributesChanged;
            try
            {
                _EmailInteractionCache.StartWatching(this, additionalAttribs);
            }
            catch
            {
                // A failed cache watch means the custom watch is never reached, so the flag is
                // cleared and the exception propagates to the public wrapper.
                _InteractionCacheCustomWatchStarted = false;
                throw;
            }

            //start watching for capabilities changes
            InteractionCache.StartWatchingCustom(_WatcherObject, new Interactions.Internal.AttributeKey[] { Interactions.Internal.AttributeKey.Capabilities });
            // Set only after StartWatchingCustom returns, so the flag never records a custom watch
            // that failed to start. The next statement then marks the content read-only when the
            // Edit bit is clear, e.g. capabilities Reply | Forward without Edit give ReadOnly =
            // true.
            _InteractionCacheCustomWatchStarted = true;

            //Set the content read-only property, based on the capabilities:
            _EmailInteractionCache.EmailContent.ReadOnly = ((this.EmailCapabilities & EmailInteractionCapabilities.Edit) == 0);
        }

        /// <summary>
        /// Event-style start. It follows the legacy sequence, but marks _UsingContentEvent before
        /// starting the cache watch. At the end, instead of setting ReadOnly itself, it asks the
        /// cache to report content that is already present, and OnEmailContentUpdated then
        /// refreshes ReadOnly when that update arrives.
        /// </summary>
        private void EmailStartWatchingWithEventImpl()
        {
            int managedWatchCount = _EmailInteractionCache.ManagedWatchCount;
            Interactions.Internal.AttributeKey[] additionalAttribs = new Interactions.Internal.AttributeKey[] { };

            // The capabilities handler is attached here too, so ReadOnly follows Edit changes no
            // matter which start style is used.
            this.AttributesChanged += this.EmailInteractionAttributesChanged;
            try
            {
                // Set before StartWatchingWithEvent, so any content update reaching
                // OnEmailContentUpdated during or after the call goes to EmailContentUpdated
                // rather than to the legacy event.
                _UsingContentEvent = true;
                _EmailInteractionCache.StartWatchingWithEvent(this, additionalAttribs);
            }
            catch
            {
                // As in the legacy path, a failed cache watch skips the custom watch, and the
                // exception continues upward.
                _InteractionCacheCustomWatchStarted = false;
                throw;
            }

            //start watching for capabilities changes
            InteractionCache.StartWatchingCustom(_WatcherObject, new Interactions.Internal.AttributeKey[] { Interactions.Internal.AttributeKey.Capabilities });
            // Recorded once the capabilities watch is in place. Only after this does the cache get
            // asked for an immediate notification, so a subscriber reacting to that event already
            // sees live capabilities.
            _InteractionCacheCustomWatchStarted = true;

            // Notifity that the content is available if so
            _EmailInteractionCache.NotifyEmailContentUpdatedIfHaveContent();
        }

        /// <summary>
        /// Keeps EmailContent.ReadOnly in step with the Edit capability. It acts only when the
        /// capabilities attribute is among the changed names, this interaction is still being
        /// watched and content exists. A capabilities change after stopping, or before content
        /// arrives, therefore leaves ReadOnly as it was.
        /// </summary>
        private void EmailInteractionAttributesChanged(object sender, AttributesEventArgs e)
        {
            if (e.InteractionAttributeNames.Contains(InteractionAttributeName.Capabilities))
            {
                if (_EmailInteractionCache.IsWatching(this, null))
                {
                    // Content must exist before its ReadOnly flag can be set. When it arrives
                    // later, the start paths or OnEmailContentUpdated set the flag.
                    if (_EmailInteractionCache.HasEmailContent())
                    {
                        //Update the content read-only property, based on the capabilities:
                        _EmailInteractionCache.EmailContent.ReadOnly = ((this.EmailCapabilities &
                            EmailInteractionCapabilities.Edit) == 0);
                    }
                }
            }
        }

        /// <summary>
        /// Start watching an email interaction allowing caller to detect content updates.
        /// When content is available, a content updated event is raised.
        /// </summary>
        public void EmailStartWatchingWithEvent()
        {
            // Synchronous wrapper. Besides the session and interaction contexts it opens a
            // Trace.scope, then runs the shared event-style Impl and logs and rethrows any
            // failure.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                // Status-level entry trace, written inside the scope so it carries the session and
                // interaction ids.
                Trace.status("Invoked.");

                try
                {
                    EmailStartWatchingWithEventImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

        /// <summary>
        /// Start watching an email interaction allowing caller to detect content updates.
        /// When content is available, a content updated event is raised.
        /// </summary>
        /// <param name="completedCallback">Called when watching the email interaction is started.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void EmailStartWatchingWithEventAsync(AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // The task id is created before the trace contexts so that it is ready for the state
            // object. Unlike the other Async methods, this one does not push the task id into the
            // trace context and uses a Trace.scope instead.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Track off this async operation
                    AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(taskId, completedCallback, userState);

                    // PerformTask receives the state and two delegates. The perform delegate runs
                    // the same Impl as the synchronous method, and the completed delegate builds
                    // AsyncCompletedEventArgs from the state's Exception, Cancelled and UserState
                    // for the caller. The catch around this call only sees failures from building
                    // the state or from PerformTask itself.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        EmailStartWatchingWithEventAsyncPerformTask, EmailStartWatchingWithEventAsyncCompleted);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        /// <summary>
        /// Perform step for the event-style start. It re-enters the trace contexts with the task
        /// id, so trace lines written by the Impl can be matched to the originating Async call.
        /// </summary>
        private void EmailStartWatchingWithEventAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Same Impl as the synchronous form, so _UsingContentEvent, the handler hookup
                    // and both watches behave identically.
                    EmailStartWatchingWithEventImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    // Rethrown to PerformTask. The completed step learns of the failure only
                    // through asyncState.Exception, which this class never sets itself.
                    throw;
                }
            }
        }

        /// <summary>
        /// Completed step shared by the start-watching-with-event operation. It copies the callback
        /// into a local, builds standard completion args from the state and invokes the callback
        /// with this interaction as sender. A missing callback is only traced.
        /// </summary>
        private void EmailStartWatchingWithEventAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // Carries the error, the cancellation flag and the caller's own user state
                        // unchanged, so the caller can tell concurrent operations apart.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        // An exception thrown by the caller's own handler is logged and then
                        // rethrown out of the completion step, so it is not swallowed.
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

        /// <summary>
        /// Start watching an email interaction if not already watching, which enables calls to EmailUpdated.  
        /// Each instance of EmailInteraction sends a request (at most) on the network.
        /// </summary>
        /// <remarks>Allows client to listen to EmailUpdated events.</remarks>        
        [Obsolete("EmailStartWatching has been deprecated. Use EmailStartWatchingWithEvent instead.", false)]
        public void EmailStartWatching()
        {
            // Legacy synchronous start. _UsingContentEvent is left unchanged, so after a
            // first-time call here content updates reach callers through EmailUpdated.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Runs the legacy Impl, which also sets ReadOnly directly from the current
                    // capabilities.
                    EmailStartWatchingImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

        /// <summary>
        /// Asynchronously start watching an email interaction if not already watching, which enables calls to EmailUpdated.  
        /// Each instance of EmailInteraction sends a request (at most) on the network. 
        /// </summary>
        /// <param name="completedCallback">Called when watching the email interaction is started.</param>
        /// <param name="userState">User state to track this operation.</param>
        [Obsolete("EmailStartWatchingAsync has been deprecated. Use EmailStartWatchingWithEventAsync instead.", false)]
        public void EmailStartWatchingAsync(AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // The task id is taken first and, unlike EmailStartWatchingWithEventAsync, is pushed
            // into the trace context for this call as well.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(taskId, completedCallback, userState);

                    // Legacy start is scheduled with its own perform and completed pair; both call
                    // paths end in EmailStartWatchingImpl.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        EmailStartWatchingAsyncPerformTask, EmailStartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step for the legacy start. It runs the same Impl as EmailStartWatching under the
        /// task's trace contexts.
        /// </summary>
        private void EmailStartWatchingAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Any failure here, including one from StartWatching or StartWatchingCustom,
                    // is logged and rethrown so it can reach the completion args.
                    EmailStartWatchingImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completed step for the legacy start. It reports the state's error, cancellation and user
        /// state through the plain completion callback, or only traces when no callback was
        /// supplied.
        /// </summary>
        private void EmailStartWatchingAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // Standard args: no result value is carried, only the outcome and the
                        // caller's user state.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

		/// <summary>
		/// Stops watching an email interaction if watching and there are no managed watches remaining.  
		/// Each instance of EmailInteraction at most sends a request on the network.
		/// </summary>
		/// <remarks>Removes all registered event listeners.</remarks>		
        public void EmailStopWatching()
        {
            // Synchronous stop. It wraps EmailStopWatchingImpl in the usual trace contexts, a
            // scope and exception logging.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {
                    // The cache watch is stopped first, then the custom capabilities watch if one
                    // was recorded.
                    EmailStopWatchingImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

		/// <summary>
		/// Stops watching an email interaction if watching and there are no managed watches remaining.  
		/// Each instance of EmailInteraction sends a request on the network. 
		/// </summary>
        /// <param name="completedCallback">Called when stop watching the email interaction is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        /// <Remarks>Removes all registered event listeners.</Remarks>		
        public void EmailStopWatchingAsync(AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // Task id for the asynchronous stop, also placed in the trace context for this call.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(taskId, completedCallback, userState);

                    // Stop is scheduled like the other state-free operations, using the
                    // constructor that stores only the id, the callback and the user state.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        EmailStopWatchingAsyncPerformTask, EmailStopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Perform step for the stop. It runs the same Impl as EmailStopWatching, so the
        /// custom-watch flag is cleared exactly as in the synchronous form.
        /// </summary>
        private void EmailStopWatchingAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Failures from the cache or from StopWatchingCustom are logged and rethrown
                    // to PerformTask.
                    EmailStopWatchingImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completed step for the stop. It turns the tracked outcome into AsyncCompletedEventArgs
        /// and calls the caller's callback with this interaction as sender.
        /// </summary>
        private void EmailStopWatchingAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // The args report only the outcome; a stop has no result value.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

        /// <summary>
        /// Stops this object's cache watch, then the custom capabilities watch only if one was
        /// recorded as started. Because the flag is cleared before StopWatchingCustom runs, a
        /// second stop call skips the custom stop even if the first one threw.
        /// </summary>
        private void EmailStopWatchingImpl()
        {
            // Runs on every call, whether or not a custom watch was recorded.
            _EmailInteractionCache.StopWatching(this);

            if (_InteractionCacheCustomWatchStarted)
            {
                _InteractionCacheCustomWatchStarted = false;
                InteractionCache.StopWatchingCustom(_WatcherObject);
            }
        }

        #endregion

        #region Attachment Download

        /// <summary>
        /// Asks the server for an HTTP URI from which one file attachment can be fetched directly.
        /// It returns null when the session lacks version 1 of the HTTP out-of-band feature, or
        /// when the reply carries the result code checked below; callers treat null as "use the
        /// in-band path". Any other error is thrown.
        /// </summary>
        internal string GetOutOfBandDownloadUri(EmailFileAttachment emailAttachment)
        {
            // Is the server capable of out-of-band downloads?
            if (!InteractionsManager.Session.FeatureVersionSettings.SupportsFeatureVersion(IceLib.Internal.InternalSupportedServerFeature.HttpOutOfBandTransfers, 1))
            {
                Trace.verbose("Cannot download {} over HTTP, Session Manager does not support it", emailAttachment.Name);
                return null;
            }

            // The request carries the interaction wire id, then the attachment cookie. The
            // attachment is identified by its cookie here, not by its name.
            ThinBridge.Message request = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.GetEmailAttachmentUri);
            request.Payload.Writer.Write(InteractionId.WireId)
                                  .Write(emailAttachment.Cookie);
            // Sent with SendMessage rather than SendMessageAndThrowIfError, because one error
            // result must be handled here instead of thrown.
            ThinBridge.Message response = InteractionsManager.Session.SendMessage(request);

            int result;
            string errorMessage;
            string[] parameters;
            // ReadLastError consumes the error block at the front of the reply, leaving the reader
            // at the URI string. The false argument is passed as it stands.
            IceLib.Internal.StreamErrorInformation.ReadLastError(response.Payload.Reader, out result, out errorMessage, false, out parameters);

            // The code treats this particular result as "no available HTTP server". It returns
            // null so that the caller falls back to the in-band copy instead of failing.
            if (result == -2147221488)
            {
                Trace.status("There was no available HTTP server to download {}", emailAttachment.Name);
                return null;
            }

            // Every other failing result becomes an exception, localized with the session culture
            // and built from the returned message and parameters.
            IceLib.Internal.StreamErrorInformation.ThrowIfError(InteractionsManager.Session.CultureInfo, result, errorMessage, parameters);
            
            // Only reached on success; the URI is the next string in the same payload.
            string downloadUri = response.Payload.Reader.ReadString();
            Trace.note("Download attachment {} from {}", emailAttachment.Name, downloadUri);
            return downloadUri;
        }

        /// <summary>
        /// Lets the out-of-band path stay the same while each caller decides whether the download
        /// lands in a file or in a stream.
        /// </summary>
        delegate FileTransfer.DownloadResults FileTransferDownloader(FileTransfer fileTransfer, FileTransferSettings settings);

        /// <summary>
        /// Attempt to download an attachment using out-of-band HTTP download.
        /// </summary>
        /// <param name="emailAttachment">The email attachment to download.</param>
        /// <param name="downloader">Performs the actual download.</param>
        /// <returns>True if the attachment was downloaded, false otherwise.</returns>
        private bool DownloadFileAttachmentOutOfBand(EmailFileAttachment emailAttachment, FileTransferDownloader downloader)
        {
            // A null URI means HTTP is unavailable for this attachment, so false sends the caller
            // to the in-band fallback.
            string downloadUri = GetOutOfBandDownloadUri(emailAttachment);
            if (downloadUri == null)
            {
                return false;
            }

            // The FileTransfer is disposed when this block exits, whichever of the three returns
            // is taken.
            using (FileTransfer ft = new FileTransfer(InteractionsManager.Session))
            {
                // The server-issued URI is used as the transfer's file path.
                FileTransferSettings settings = new FileTransferSettings { FilePath = downloadUri, };

                try
                {
                    // A null DownloadStream counts as failure. Any exception is swallowed after
                    // tracing and also returns false, so an out-of-band error never reaches the
                    // caller directly; the in-band retry runs instead.
                    Stream stream = downloader(ft, settings).DownloadStream;
                    if (stream == null)
                    {
                        Trace.status("Couldn't download attachment {} from {}", emailAttachment.Name, downloadUri);
                        return false;
                    }
                    else
                    {
                        // True tells the caller the data is already at its destination, so no
                        // in-band copy follows.
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Trace.exception(e, "Couldn't download attachment {} from {}", emailAttachment.Name, downloadUri);
                    return false;
                }
            }
                    
        }

        /// <summary>
        /// Download an attachment in-band over the SessionTransport.
        /// </summary>
        /// <param name="emailAttachment">The email attachment to download.</param>
        /// <param name="fileName">The file name of the destination file.</param>
        private void DownloadFileAttachmentInBand(EmailFileAttachment emailAttachment, string fileName)
        {
            // In-band route in two hops. The server first copies the attachment into personal
            // storage and returns that copy's path, then RemoteFileHelper pulls the copy to the
            // local file. Errors from either hop propagate to the caller.
            string source = CopyAttachmentToPersonalStorage(emailAttachment);
            Connection.RemoteFileHelper fileHelper = new Connection.RemoteFileHelper(this.InteractionsManager.Session);
            fileHelper.DownloadFile(source, fileName, null);
        }

        /// <summary>
        /// Download an attachment in-band over the SessionTransport.
        /// </summary>
        /// <param name="emailAttachment">The email attachment to download.</param>
        /// <param name="outputStream">The stream to download the file to.</param>
        private void DownloadFileAttachmentInBand(EmailFileAttachment emailAttachment, Stream outputStream)
        {
            // Same two hops as the file overload, but the copy is written through a BinaryWriter
            // wrapped around the caller's stream; the writer is not disposed here.
            string source = CopyAttachmentToPersonalStorage(emailAttachment);
            Connection.RemoteFileHelper fileHelper = new Connection.RemoteFileHelper(this.InteractionsManager.Session);
            fileHelper.DownloadFile(source, new BinaryWriter(outputStream), null);
        }

        private void DownloadFileAttachmentImpl(EmailFileAttachment emailAttachment, string fileName)
        {
            // This downloader sets the transfer key to the target file name, downloads straight to
            // that location and closes the stream it gets back, so the local file is not left open
            // after a successful out-of-band attempt.
            FileTransferDownloader customDownloader = delegate(FileTransfer fileTransfer, FileTransferSettings settings)
            {
                settings.Key = fileName;
                FileTransfer.DownloadResults results = fileTransfer.DownloadFileToLocation(settings, fileName);
                // A null stream means nothing was opened, and DownloadFileAttachmentOutOfBand will
                // see the same null and return false.
                if (results.DownloadStream != null)
                {
                    results.DownloadStream.Close();
                }

                return results;
            };

            // Try a direct download first
            if (!DownloadFileAttachmentOutOfBand(emailAttachment, customDownloader))
            {
                // Failed, do a double copy as fallback procedure
                DownloadFileAttachmentInBand(emailAttachment, fileName);
            }
        }

        private void DownloadFileAttachmentImpl(EmailFileAttachment emailAttachment, Stream outputStream)
        {
            // The position is recorded before the HTTP attempt, so a partly written seekable
            // stream can be rewound before the in-band retry writes to it again. A value of -1
            // marks a non-seekable stream, whose retry starts wherever the failed attempt stopped.
            // E.g. a stream at position 100 that took 4000 bytes over HTTP before failing is set
            // back to 100.
            long startPosition = outputStream.CanSeek ? outputStream.Position : -1;
            FileTransferDownloader customDownloader = delegate(FileTransfer fileTransfer, FileTransferSettings settings)
            {
                // Unlike the file variant, this downloader closes nothing, because the stream
                // target belongs to the caller.
                return fileTransfer.DownloadFileToStream(settings, outputStream);
            };

            // Try a direct download first
            if (!DownloadFileAttachmentOutOfBand(emailAttachment, customDownloader))
            {
                // Failed, do a double copy as fallback procedure
                if (startPosition >= 0)
                {
                    // Rewinds only when a start position was recorded, so non-seekable streams are
                    // never given a Position value.
                    outputStream.Position = startPosition;
                }
                DownloadFileAttachmentInBand(emailAttachment, outputStream);
            } 
        }
        
        /// <summary>
        /// Download requested email attachment.
        /// </summary>
        /// <param name="emailAttachment">EmailFileAttachment instance that will be downloaded.</param>
        /// <param name="fileName">File name to use for the download.</param>
        public void DownloadFileAttachment(EmailFileAttachment emailAttachment, string fileName)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {                  
                    // Both arguments are checked for null, and an empty file name is rejected with
                    // a localized ArgumentException, before any request is sent.
                    PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");
                    PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");

                    if (fileName.Length == 0)
                    {
						throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");	
                    }

                    // Tries HTTP first, then falls back to the two-hop copy into the same file.
                    DownloadFileAttachmentImpl(emailAttachment, fileName);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

        /// <summary>
        /// Download requested email attachment.
        /// </summary>
        /// <param name="emailAttachment">EmailFileAttachment instance that will be downloaded.</param>
        /// <param name="outputStream">The stream to which the attachment will be downloaded</param>
        public void DownloadFileAttachment(EmailFileAttachment emailAttachment, Stream outputStream)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Null arguments and a stream that cannot be written are rejected before any
                    // network traffic.
                    PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");
                    PELMEDEX.Guard.ArgumentNotNull(outputStream, "outputStream");

					if (!outputStream.CanWrite)
					{
						throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "STREAM_NOT_WRITABLE_ERROR"), "outputStream");
					}

					// Exceptions from the in-band fallback propagate; those from the HTTP attempt
					// were already absorbed.
					DownloadFileAttachmentImpl(emailAttachment, outputStream);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        /// <summary>
        /// Download requested email attachment.
        /// </summary>
        /// <param name="emailAttachment">EmailFileAttachment instance that will be downloaded.</param>
        /// <param name="fileName">File name to use for the download.</param>
        /// <param name="completedCallback">Called when the download is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void DownloadFileAttachmentAsync(EmailFileAttachment emailAttachment, string fileName, 
                                                AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // Task id for the download, taken before validation, so a rejected call still uses up
            // an id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");
                
                try
                {
                    // Validation runs inside this call, so bad arguments throw straight to the
                    // caller instead of arriving later through the completion callback.
                    PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");
                    PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");

                    if (fileName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");	
                    }
                    
                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(emailAttachment, fileName, taskId, completedCallback, userState);

                    // File-path state: FileStream is null, which the shared perform step uses to
                    // pick the file overload.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        DownloadFileAttachmentAsyncPerformTask, DownloadFileAttachmentAsyncCompleted);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
		}

        /// <summary>
        /// Download requested email attachment.
        /// </summary>
        /// <param name="emailAttachment">EmailFileAttachment instance that will be downloaded.</param>
        /// <param name="outputStream">The stream to which the attachment will be downloaded</param>
        /// <param name="completedCallback">Called when the download is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void DownloadFileAttachmentAsync(EmailFileAttachment emailAttachment, Stream outputStream,
                                                AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Stream download task id, created as in the file-path overload.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");
                    PELMEDEX.Guard.ArgumentNotNull(outputStream, "outputStream");

					// The writability check happens now, not in the perform step, so a read-only
					// stream is refused before any work is scheduled.
					if (!outputStream.CanWrite)
					{
						throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "STREAM_NOT_WRITABLE_ERROR"), "outputStream");
					}

					// Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
						new AsyncEmailInteractionState(emailAttachment, outputStream, taskId, completedCallback, userState);

					// Same perform and completed pair as the file-path overload; only the state's
					// FileStream differs.
					_AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
						DownloadFileAttachmentAsyncPerformTask, DownloadFileAttachmentAsyncCompleted);
				}
				catch (Exception e)
				{
					Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Shared perform step for both asynchronous download forms.
        /// </summary>
        private void DownloadFileAttachmentAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // The stream is used when it is present. The download-state constructors set
                    // exactly one of FileStream and FileName, so this test picks the form the
                    // caller asked for.
                    if (asyncState.FileStream != null)
                    {
                        DownloadFileAttachmentImpl(asyncState.EmailFileAttachment, asyncState.FileStream);
                    }
                    else
                    {
                        DownloadFileAttachmentImpl(asyncState.EmailFileAttachment, asyncState.FileName);
                    }
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completed step for file downloads. No result value exists, so the standard completion
        /// args carry only the outcome and the user state.
        /// </summary>
        private void DownloadFileAttachmentAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // Reports failure through the args rather than by throwing, so the caller
                        // has to check Error.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

		#endregion

		#region Message Attachment Download

        /// <summary>
        /// Fetches an email that is attached as a message. The request carries the wire id, the
        /// attachment's subject and its cookie in that order. SendMessageAndThrowIfError turns a
        /// server error into an exception, and the reply is parsed by the cache into an
        /// EmailContent that is returned.
        /// </summary>
        private EmailContent DownloadMessageAttachmentImpl(EmailMessageAttachment emailAttachment)
        {
            ThinBridge.Message request = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.GetEmailMessageAttachment);
            request.Payload.Writer.Write(InteractionId.WireId)
                                  .Write(emailAttachment.Subject)
                                  .Write(emailAttachment.Cookie);

            // The reply payload holds the message content in the same format the cache parses for
            // the interaction itself.
            ThinBridge.Message response = InteractionsManager.Session.SendMessageAndThrowIfError(request);
            return _EmailInteractionCache.ParseEmailContent(response.Payload.Reader);
        }

		/// <summary>
		/// Download requested email message attachment.
		/// </summary>
		/// <param name="emailAttachment">EmailMessageAttachment instance that will be downloaded.</param>
		/// <returns>EmailContent instance of the message attachment.</returns>		
        public EmailContent DownloadMessageAttachment(EmailMessageAttachment emailAttachment)
        {
            // Synchronous message download; the parsed content is the return value.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {				
					// A null attachment is rejected before the request is built.
					PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");

					return DownloadMessageAttachmentImpl(emailAttachment);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Download requested email attachment.
		/// </summary>
		/// <param name="emailAttachment">EmailAttachment instance that will be downloaded.</param>
        /// <param name="completedCallback">Called when the download is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void DownloadMessageAttachmentAsync(EmailMessageAttachment emailAttachment,
                                                   EventHandler<EmailDownloadMessageAttachmentCompletedEventArgs> completedCallback, Object userState)
		{
            // Message download task id, also pushed into the trace context.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");
                
                try
                {				
					// Validated now so that a null attachment throws to the caller rather than
					// through the callback.
					PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");

					// Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(emailAttachment, taskId, completedCallback, userState);

                    // Uses the message-attachment state, whose typed callback later receives the
                    // parsed content.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        DownloadMessageAttachmentAsyncPerformTask, DownloadMessageAttachmentAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Perform step for the message download, run under the task's trace contexts.
        /// </summary>
        private void DownloadMessageAttachmentAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {			
                    // Parsed content is kept on the state so the completed step can give it to the
                    // caller; on failure OutContent stays null.
                    asyncState.OutContent = DownloadMessageAttachmentImpl(asyncState.EmailMessageAttachment);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
        }

        /// <summary>
        /// Completed step for the message download. It uses the typed callback, not
        /// CompletedCallback, which stays null for this operation.
        /// </summary>
        private void DownloadMessageAttachmentAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                EventHandler<EmailDownloadMessageAttachmentCompletedEventArgs> messageDownloadedCallback =
                    asyncState.MessageDownloadedCallback;

                if (messageDownloadedCallback != null)
                {
                    try
                    {
                        // The typed args carry the downloaded content alongside the usual error,
                        // cancellation flag and user state.
                        EmailDownloadMessageAttachmentCompletedEventArgs eventArgs = 
                            new EmailDownloadMessageAttachmentCompletedEventArgs(asyncState.OutContent, 
                            asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        messageDownloadedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

		#endregion

        #region Attachment upload

        private string CopyAttachmentToPersonalStorage(EmailFileAttachment emailAttachment)
        {
			// Asks the server to copy the attachment, identified by the interaction wire id, the
			// attachment name and its cookie, into personal storage. Only the in-band download
			// paths use this.
			ThinBridge.Message request = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.CopyEmailAttachment);
			request.Payload.Writer.Write(InteractionId.WireId)
						          .Write(emailAttachment.Name)
								  .Write(emailAttachment.Cookie);
			ThinBridge.Message response =	InteractionsManager.Session.SendMessageAndThrowIfError(request);

			// The reply's string is the server-side path of the copy, which
			// RemoteFileHelper.DownloadFile then reads.
			return response.Payload.Reader.ReadString();
		}

        private bool IsUniqueContentId(string contentId)
        {
            // Null or empty ids always pass, because an attachment without an id cannot clash with
            // another.
            if (string.IsNullOrEmpty(contentId))
            {
                return true;
            }

            // The id must differ, ignoring case, from every current file attachment's id in the
            // cached content; e.g. "ABC@1" clashes with an existing "abc@1".
            foreach (EmailFileAttachment attachment in _EmailInteractionCache.EmailContent.FileAttachments)
            {
                if (attachment.ContentId != null && string.Equals(attachment.ContentId, contentId, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        // Generates a content id in the form of: <fileNameSHA1HashUpperCase>@<emailDataHashCode8ByteUpperCase>
        /// <summary>
        /// Generate a content id for utilization in email interaction.
        /// </summary>
        /// <param name="fileName">The full name of the file to generate the hash on.</param>
        /// <returns>string content Id of the form: <fileNameSHA1HashUpperCase>@<emailDataHashCode8ByteUpperCase></returns>        
        public string GenerateContentId(string fileName)
        {
            // Null and empty names are rejected before the cache is read.
            PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");

            if (fileName.Length == 0)
            {
                throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
            }

            // Calculation of Content-ID as fileName + emailData, but omitting nonunique information
            string rawFileName = System.IO.Path.GetFileName(fileName);
            // The hash input is the bare file name with its directory stripped, the current number
            // of file attachments and the local clock's tick count, joined as text. E.g.
            // "C:\docs\logo.png" with 2 attachments becomes "logo.png2" followed by the tick
            // digits. The ticks make repeated calls for the same file produce different ids.
            int emailData = _EmailInteractionCache.EmailContent.FileAttachments.Count;
            long timeStamp = DateTime.Now.Ticks; //the random parameter
            // The joined string is encoded as UTF-16 little-endian bytes before hashing.
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] inputData = encoding.GetBytes(rawFileName + emailData + timeStamp);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            // SHA-1 gives a 20-byte digest.
            byte[] hash = sha1.ComputeHash(inputData);
            // BitConverter writes each byte as an uppercase hex pair joined by dashes; removing
            // the dashes leaves 40 characters for the left part of the id.
            string genFileNameHash8Bytes32str = BitConverter.ToString(hash).Replace("-", "");
            // The right part is the content object's hash code as exactly eight uppercase hex
            // digits, e.g. 255 gives "000000FF" and -1 gives "FFFFFFFF".
            string genEmailDataHash8Bytes32str = _EmailInteractionCache.EmailContent.GetHashCode().ToString("X8");
            // Produces <40 hex>@<8 hex>. This method does not check the result against existing
            // attachments; the upload methods do that with IsUniqueContentId.
            string contentId = string.Format("{0}@{1}", genFileNameHash8Bytes32str, genEmailDataHash8Bytes32str);

            Trace.note("Generated inline attachment Content-ID: <{}> for file: {}", contentId, fileName);

            return contentId;
        }

        /// <summary>
        /// Path-only upload is the stream overload with a null stream.
        /// </summary>
        private void UploadFileAttachmentImpl(string localFileName, string contentId)
        {
            UploadFileAttachmentImpl(null, localFileName, contentId);
        }
        
        /// <summary>
        /// Two-stage upload. First the bytes reach a server-side file: by HTTPS FileTransfer when
        /// the session supports version 1 of HTTP file transfers, otherwise, or after an HTTPS
        /// failure, by RemoteFileHelper. Then an UploadEmailAttachment request attaches that server
        /// file to this interaction under the local bare name and the content id.
        /// </summary>
        private void UploadFileAttachmentImpl(Stream inputStream, string localFileName, string contentId)
        {
            // Stays empty until a transfer route succeeds; both routes assign it before the attach
            // request is sent.
            string serverFileName = string.Empty;
                        
            // Without the HTTP feature, the older RemoteFileHelper copy is the only route.
            if (!InteractionsManager.Session.FeatureVersionSettings.SupportsFeatureVersion(IceLib.Internal.InternalSupportedServerFeature.HttpFileTransfers, 1))
            {
                Trace.note("Uploading file with RemoteFileHelper.");

                serverFileName = UploadWithRemoteFileHelper(localFileName, inputStream);
            }
            else
            {
                Trace.note("Uploading file with Https.");

                // Success is true only when the transfer reports Successful. An unsuccessful
                // result that throws nothing still triggers the fallback.
                bool success = false;
                // The start position is recorded for rewinding; -1 means there is no stream or it
                // cannot seek.
                long startPosition = (inputStream != null && inputStream.CanSeek) ? inputStream.Position : -1;
                using (FileTransfer fileTransfer = new FileTransfer(InteractionsManager.Session))
                {
                    try
                    {
                        // With a stream, the bytes come from it and the path only names the
                        // upload; without one, FileTransfer reads the local file at that path.
                        // Both forms target personal storage.
                        FileTransfer.UploadResults results = inputStream != null
                            ? fileTransfer.UploadFile(new FileTransferSettings
                                                      {
                                                          FileType = Connection.ServerFileType.PersonalStorage, 
                                                          FilePath = localFileName
                                                      }, inputStream)
                            : fileTransfer.UploadFile(new FileTransferSettings
                                                      {
                                                          FileType = Connection.ServerFileType.PersonalStorage,
                                                          FilePath = localFileName
                                                      });

                        if (results.Successful)
                        {
                            success = true;
                            // The stored file's ServerUrl is what the attach request below
                            // receives.
                            serverFileName = results.ServerFilePath.ServerUrl;
                        }
                    }
                    catch (Exception e)
                    {
                        // The HTTPS error is logged and swallowed; the fallback below decides the
                        // outcome.
                        Trace.exception(e, "HTTPS upload failed, using fallback method. Interaction InstanceId={}", _InstanceId);
                        success = false;
                    }

                    // The fallback runs inside the using block, so the FileTransfer is disposed
                    // only after both attempts. If a seekable stream was partly read by the failed
                    // HTTPS attempt, it is returned to its starting position for the fallback.
                    if (!success)
                    {
                        // Rewinds only when a start position was recorded; a null or non-seekable
                        // stream goes to the fallback as it is.
                        if (startPosition >= 0)
                        {
                            inputStream.Position = startPosition;
                        }
                        // Failed, fallback on old double copy over RemoteFileHelper
                        serverFileName = UploadWithRemoteFileHelper(localFileName, inputStream);
                    }
                }
            }
            // Prepare for the call to the interaction service API.
            string rawFileName = Path.GetFileName(localFileName);

            // A null content id is sent as an empty string, the same case IsUniqueContentId treats
            // as having no id.
            if (contentId == null)
            {
                contentId = String.Empty;
            }

            // Create the request that tells the service to make the interaction service API call.
            ThinBridge.Message message = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.UploadEmailAttachment);
            // Field order on the wire: wire id, bare local file name, server file name, content
            // id.
            message.Payload.Writer.Write(InteractionId.WireId)
                                  .Write(rawFileName)
                                  .Write(serverFileName)
                                  .Write(contentId);

            // Send the request, get the response.
            InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="fileName">file name to upload.</param>
        public void UploadFileAttachment(string fileName)
        {
            // Path upload without a content id, so no uniqueness check can fail.
            UploadFileAttachment(fileName, null);
        }

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="inputStream">stream from which file shall be uploaded.</param>
        /// <param name="fileName">file name to upload.</param>
        public void UploadFileAttachment(Stream inputStream, string fileName)
        {
            // Stream upload without a content id.
            UploadFileAttachment(inputStream, fileName, null);
        }

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="contentId">the content id of the attachment.</param>
        public void UploadFileAttachment(string fileName, string contentId)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
					// Checks run in this order: null name, empty name, then content-id uniqueness
					// against the cached attachments. Any failure throws before the file is read.
					PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");
                    if (fileName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                    }

                    if (!IsUniqueContentId(contentId))
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "CONTENT_ID_NOT_UNIQUE_ERROR"), "contentId");
                    }

					// The two-argument Impl passes a null stream, sending the transfer down its
					// path-reading branches.
					UploadFileAttachmentImpl(fileName, contentId);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="inputStream">stream from which file shall be uploaded.</param>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="contentId">the content id of the attachment.</param>
        public void UploadFileAttachment(Stream inputStream, string fileName, string contentId)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // The stream overload adds null and readability checks for the stream before
                    // the name checks.
                    PELMEDEX.Guard.ArgumentNotNull(inputStream, "inputStream");
                    PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");

                    if (!inputStream.CanRead)
                    {
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "STREAM_NOT_READABLE_ERROR"), "inputStream");
                    }

                    if (fileName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                    }

                    // The same uniqueness rule as the path overload; the stream's contents play no
                    // part in it.
                    if (!IsUniqueContentId(contentId))
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "CONTENT_ID_NOT_UNIQUE_ERROR"), "contentId");
                    }

					// The caller's stream is handed on as it is; its current position is where the
					// upload starts.
					UploadFileAttachmentImpl(inputStream, fileName, contentId);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
        }
        
        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="completedCallback">Called when the upload is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void UploadFileAttachmentAsync(string fileName, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Delegates with a null content id, which skips the uniqueness comparison.
            UploadFileAttachmentAsync(fileName, null, completedCallback, userState);
        }

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="inputStream">stream from which file shall be uploaded.</param>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="completedCallback">Called when the upload is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void UploadFileAttachmentAsync(Stream inputStream, string fileName, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Stream form without a content id.
            UploadFileAttachmentAsync(inputStream, fileName, null, completedCallback, userState);
        }

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="contentId">the content id of the attachment.</param>
        /// <param name="completedCallback">Called when the upload is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void UploadFileAttachmentAsync(string fileName, string contentId, AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // Upload task id, also placed in the trace context.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
					// All argument checks happen before scheduling, so an invalid name or a
					// duplicate id throws here.
					PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");
                    if (fileName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                    }

                    if (!IsUniqueContentId(contentId))
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "CONTENT_ID_NOT_UNIQUE_ERROR"), "contentId");
                    }

                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
						new AsyncEmailInteractionState(fileName, contentId, taskId, completedCallback, userState);

                    // Path-based state leaves FileStream null for the shared perform step.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        UploadFileAttachmentAsyncPerformTask, UploadFileAttachmentAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Upload local file to Personal Storage
        /// </summary>
        /// <param name="inputStream">stream from which file shall be uploaded.</param>
        /// <param name="fileName">file name to upload.</param>
        /// <param name="contentId">the content id of the attachment.</param>
        /// <param name="completedCallback">Called when the upload is complete.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void UploadFileAttachmentAsync(Stream inputStream, string fileName, string contentId, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Task id for the stream upload.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(inputStream, "inputStream");
                    PELMEDEX.Guard.ArgumentNotNull(fileName, "fileName");

                    // A stream that cannot be read is rejected before scheduling.
                    if (!inputStream.CanRead)
                    {
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "STREAM_NOT_READABLE_ERROR"), "inputStream");
                    }

                    if (fileName.Length == 0)
                    {
                        throw new ArgumentException(Localization.LoadString(InteractionsManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
                    }

                    if (!IsUniqueContentId(contentId))
                    {
                        throw new ArgumentException(Localization.LoadString(this.InteractionsManager.Session, "CONTENT_ID_NOT_UNIQUE_ERROR"), "contentId");
                    }

                    // Stream-based state: FileStream, FileName and ContentId all reach the perform
                    // step.
                    AsyncEmailInteractionState emailInteractionAsyncState =
						new AsyncEmailInteractionState(inputStream, fileName, contentId, taskId, completedCallback, userState);

                    // Shares the perform and completed pair with the path overload.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        UploadFileAttachmentAsyncPerformTask, UploadFileAttachmentAsyncCompleted);

                }
                catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        private void UploadFileAttachmentAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // FileStream is null for the path-based state, so this one call serves both
                    // upload forms.
                    UploadFileAttachmentImpl(asyncState.FileStream, asyncState.FileName, asyncState.ContentId);
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completed step for uploads. It reports the outcome through the plain completion callback
        /// with this interaction as sender.
        /// </summary>
        private void UploadFileAttachmentAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // Built from the tracked state only; an upload produces no result value.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

        private string UploadWithRemoteFileHelper(string fileName, System.IO.Stream fileStream)
        {
            // Fallback upload target: a freshly generated personal-storage file name.
            string source = Connection.RemoteFileHelper.NewRemoteFileName(Connection.ServerFileType.PersonalStorage);
            Connection.RemoteFileHelper remoteFileHelper = new Connection.RemoteFileHelper(this.InteractionsManager.Session);
            
            if (fileStream != null)
            {
                // Disposing the BinaryReader also closes the stream it wraps, so the caller's
                // stream cannot be used after this route.
                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    remoteFileHelper.UploadFile(source, reader, fileName);
                }
            }
            else
            {
                // Argument order differs from the stream call: local file first, remote name
                // second.
                remoteFileHelper.UploadFile(fileName, source);
            }

            // Only the final path segment is returned; that bare name is sent in the attach
            // request.
            return System.IO.Path.GetFileName(source);
        }
        

        #endregion

        #region Attachment Remove

        private void RemoveFileAttachmentImpl(EmailFileAttachment emailAttachment)
        {
			// The request identifies the attachment by the interaction wire id and the attachment
			// name only, not by cookie; server errors are thrown.
			ThinBridge.Message request = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.RemoveEmailAttachment);
			request.Payload.Writer.Write(InteractionId.WireId)
						          .Write(emailAttachment.Name);
			InteractionsManager.Session.SendMessageAndThrowIfError(request);
		}

        /// <summary>
        /// Removes the specified email attachment.
        /// </summary>
        /// <param name="emailAttachment">EmailFileAttachment instance that will be removed.</param>
        public void RemoveFileAttachment(EmailFileAttachment emailAttachment)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {
					// A null attachment is rejected before the request is built.
					PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");

					RemoveFileAttachmentImpl(emailAttachment);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Removes the specified email attachment.
		/// </summary>
		/// <param name="emailAttachment">EmailAttachment instance that will be removed.</param>
        /// <param name="completedCallback">Called when the email file attachment is removed.</param>
        /// <param name="userState">User state to track this operation.</param>
        public void RemoveFileAttachmentAsync(EmailFileAttachment emailAttachment, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Task id for the removal, also placed in the trace context.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {				
					// Validated now so that a null attachment throws to the caller directly.
					PELMEDEX.Guard.ArgumentNotNull(emailAttachment, "emailAttachment");

					// Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(emailAttachment, taskId, completedCallback, userState);

                    // The remove-attachment state keeps the attachment for the perform step.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        RemoveFileAttachmentAsyncPerformTask, RemoveFileAttachmentAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Perform step for removal, under the task's trace contexts.
        /// </summary>
        private void RemoveFileAttachmentAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // synchronously perform...
                    RemoveFileAttachmentImpl(asyncState.EmailFileAttachment);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
        }

        /// <summary>
        /// Completed step for removal. It calls the caller's callback with standard args, or only
        /// traces when none was given.
        /// </summary>
        private void RemoveFileAttachmentAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // Error, cancellation flag and user state come straight from the tracked
                        // state.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

		#endregion

		#endregion

		#region Email interaction functionality.

        public bool SupportsResponseType(EmailResponseType type)
        {
            // No cached content means no response type is allowed, whatever the capabilities say.
            if (this._EmailInteractionCache.EmailContent == null)
            {
                return false;
            }

            // o is true only when every bit of the given flag is present in EmailCapabilities.
            Predicate<EmailInteractionCapabilities> o = delegate(EmailInteractionCapabilities cape)
            {
                return (this.EmailCapabilities & cape) == cape;                      
            };

            // E.g. capabilities Reply | Edit allow Reply but neither ReplyAll nor Forward.
            switch (type)
            {
                case EmailResponseType.Forward:
                    return o(EmailInteractionCapabilities.Forward);

                case EmailResponseType.Reply:
                    return o(EmailInteractionCapabilities.Reply);

                case EmailResponseType.ReplyAll:
                    return o(EmailInteractionCapabilities.ReplyAll);
            }

            // New, None and any other value fall through to false.
            return false;
        }

        private void SendEmailImpl()
        {
            // Saving comes first, so the server sends the content as edited locally.
            SaveEmailImpl();

            // CheckSession runs between the save and the send request.
            InteractionsManager.Session.CheckSession();
            ThinBridge.Message request = InteractionsManager.Session.CreateMessage(Interactions.Internal.RequestId.SendEmail);
            // The send request carries only the interaction wire id.
            request.Payload.Writer.Write(InteractionId.WireId);
            InteractionsManager.Session.SendMessageAndThrowIfError(request);
        }
        
		/// <summary>
		/// Sends the email to the recipient list provided.
		/// </summary>		
        public void SendEmail()
		{
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // Read-only means the Edit capability is missing. Sending is then refused with
                    // InvalidOperationException before anything is saved.
                    if (IsReadOnly)
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EDIT_ONLY_ACTION"));
                    }

                    // Save and send run in sequence; a save failure stops the send.
                    SendEmailImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

		/// <summary>
		/// Sends the email to the recipient list provided.
		/// </summary>
        /// <param name="completedCallback">Called when send email is complete.</param>
        /// <param name="userState">User state to track this operation.</param>		
        public void SendEmailAsync(AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // Task id for the asynchronous send.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");
                
                try
                {
                    // The read-only refusal is thrown here, synchronously, not delivered through
                    // the callback.
                    if (IsReadOnly)
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EDIT_ONLY_ACTION"));
                    }

                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(taskId, completedCallback, userState);

                    // Send is scheduled with the state that holds only the id, the callback and
                    // the user state.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        SendEmailAsyncPerformTask, SendEmailAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Perform step for sending. It repeats the save-then-send sequence of the synchronous
        /// form.
        /// </summary>
        private void SendEmailAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {
                    // synchronously perform...
                    SendEmailImpl();
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
        }

        /// <summary>
        /// Completed step for sending. It reports the outcome through standard completion args.
        /// </summary>
        private void SendEmailAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        // No result value; the caller reads Error and Cancelled.
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}
        private void SaveEmailImpl()
        {
            // Passes the cache's current content back to the cache to save. Every send calls this
            // first.
            _EmailInteractionCache.SaveContent(this._EmailInteractionCache.EmailContent);
        }
        
		/// <summary>
		/// Saves the email if readonly property if false, to a draft conversation.
		/// </summary>		
        public void SaveEmail()
		{
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // The same Edit-capability rule as sending: read-only content is refused
                    // before the save request.
                    if (IsReadOnly)
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EDIT_ONLY_ACTION"));
                    }

                    SaveEmailImpl();
                }
                catch (Exception e)
                {
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
		}

		/// <summary>
		/// Asynchronously saves the email if readonly property if false, to a draft conversation.
		/// </summary>
        /// <param name="completedCallback">Called when save email is complete.</param>
        /// <param name="userState">User state to track this operation.</param>		
        public void SaveEmailAsync(AsyncCompletedEventHandler completedCallback, Object userState)
		{
            // Task id for the asynchronous save.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");

                try
                {
                    // The read-only check runs before scheduling, so a refused save never reaches
                    // the tracker.
                    if (IsReadOnly)
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EDIT_ONLY_ACTION"));
                    }

                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(taskId, completedCallback, userState);

                    // Scheduled like the other state-free operations.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        SaveEmailAsyncPerformTask, SaveEmailAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Perform step for saving. It runs the same single save call as SaveEmail.
        /// </summary>
        private void SaveEmailAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // synchronously perform...
                    SaveEmailImpl();
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
        }

        /// <summary>
        /// Completed step for saving. The callback receives only the outcome and the user state.
        /// </summary>
        private void SaveEmailAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");
                
                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;

                if (completedCallback != null)
                {
                    try
                    {
                        AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        completedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

        private EmailInteraction CreateResponseImpl(EmailContent newContent, EmailResponseType responseType)
        {
            // Parameters tie the new content, this interaction as the source, and the response
            // type together.
            EmailInteractionParameters parameters = new EmailInteractionParameters(newContent, this, responseType);
            // The manager creates the interaction, and that interaction is returned as the
            // response.
            return InteractionsManager.MakeEmail(parameters);
        }
        
        /// <summary>
        /// Creates an email interaction for the type of response.
        /// </summary>
		/// <param name="newContent">EmailContent instance to describe the email to be send.</param>
		/// <param name="responseType">The type of email interaction to make.</param>
        /// <returns>EmailInteraction instance as a response to email requested.</returns>		
        public EmailInteraction CreateResponse(EmailContent newContent, EmailResponseType responseType)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");
                
                try
                {
                    // Capability check first: an unsupported type, or the lack of cached content,
                    // throws before anything is created.
                    if (!SupportsResponseType(responseType))
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EMAIL_INVALID_RESPONSE_CAPABILITIES"));
                    }

                    // The new content is passed through as it is; this method does not check it.
                    return CreateResponseImpl(newContent, responseType);
				}
                catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
		}

		/// <summary>
		/// Creates an email interaction for the type of response.
		/// </summary>
		/// <param name="newContent">EmailContent instance to describe the email to be send.</param>
		/// <param name="responseType">The type of email interaction to make.</param>
        /// <param name="completedCallback">Called when create response is complete.</param>
        /// <param name="userState">User state to track this operation.</param>		
        public void CreateResponseAsync(EmailContent newContent, EmailResponseType responseType, 
                                        EventHandler<EmailCreateResponseCompletedEventArgs> completedCallback, Object userState)
		{
            // Task id for creating a response.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.status("Invoked.");
                
                try
                {
                    // Checked before scheduling, so an unsupported response type throws here
                    // rather than through the callback.
                    if (!SupportsResponseType(responseType))
                    {
                        throw new InvalidOperationException(Localization.LoadString(this._EmailInteractionCache.InteractionsManager.Session, "EMAIL_INVALID_RESPONSE_CAPABILITIES"));
                    }

                    // Track off this async operation
					AsyncEmailInteractionState emailInteractionAsyncState =
                        new AsyncEmailInteractionState(newContent, responseType, taskId, completedCallback, userState);

                    // Uses the create-response state, which keeps the content and type for the
                    // perform step.
                    _AsyncTaskTracker.PerformTask(emailInteractionAsyncState,
                        CreateResponseAsyncPerformTask, CreateResponseAsyncCompleted);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

        /// <summary>
        /// Perform step for creating a response, under the task's trace contexts.
        /// </summary>
        private void CreateResponseAsyncPerformTask(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            using (Trace.scope())
            {
                Trace.status("Invoked.");

                try
                {
                    // The new interaction is stored on the state for the completed step; it stays
                    // null if creation throws.
                    asyncState.EmailInteraction = CreateResponseImpl(asyncState.EmailContent, asyncState.ResponseType);
				}
				catch (Exception e)
				{
                    Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
					throw;
				}
            }
        }

        /// <summary>
        /// Completed step for creating a response. It uses the typed callback, so the caller
        /// receives the new interaction.
        /// </summary>
        private void CreateResponseAsyncCompleted(AsyncEmailInteractionState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(InteractionsManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (IceLib.Internal.TraceContext.InteractionId.create(InteractionId.WireId))
            {
                Trace.note("Invoked.");

                EventHandler<EmailCreateResponseCompletedEventArgs> createResponseCompletedCallback = asyncState.CreateResponseCompletedCallback;

                if (createResponseCompletedCallback != null)
                {
                    try
                    {
                        // The args carry the created interaction, which is null on failure,
                        // together with the usual outcome and user state.
                        EmailCreateResponseCompletedEventArgs eventArgs = new EmailCreateResponseCompletedEventArgs(asyncState.EmailInteraction, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        Trace.verbose("Calling event handler");
                        createResponseCompletedCallback(this, eventArgs);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, " Interaction InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    Trace.verbose("Event handler not set by the client");
                }
            }
		}

		#endregion

		#region EmailInteraction cache event handling

        internal void OnEmailUpdated(EventArgs e)
        {
            // Copied to a local so that the null check and the call see the same handler list.
            EventHandler h = EmailUpdated;
            if (h != null)
            {
                try
                {
                    Trace.note("Calling event handler");
                    // A handler's exception is logged and rethrown to whoever called
                    // OnEmailUpdated.
                    h(this, e);
                }
                catch (Exception exception)
                {
                    Trace.exception(exception, " Interaction InstanceId={}", _InstanceId);
                    throw;
                }
			}
            else
            {
				Trace.note("Event handler not set by the client");
            }
        }

        internal void OnEmailContentUpdated(EmailContentUpdateEventArgs e)
        {
            // Legacy route. The update's exception is thrown directly, because EmailUpdated has no
            // way to carry it; otherwise EmailUpdated is raised with empty args.
            if (!_UsingContentEvent)
            {
                if (e.Exception != null)
                {
                    // Cannot raise the real EmailStartWatching event, need to 
                    // convert the error condition to and exception
                    throw e.Exception;
                }
                // OnEmailUpdate is not flexible enough to raise any exceptions caught,
                // as a result EmailUpdated will not include exception information
                this.OnEmailUpdated(EventArgs.Empty);
                // The return keeps the legacy route from also raising EmailContentUpdated.
                return;
            }

			try
			{
                // ReadOnly is refreshed only on a successful update; an update that carries an
                // exception leaves it unchanged.
                if (e.Exception == null)
                {
					// Refreshed from the current Edit capability before handlers run, so they see
					// up-to-date read-only state.
					this._EmailInteractionCache.EmailContent.ReadOnly = IsReadOnly;
                }

				Trace.note("Calling event handler");
				// EventHelper receives the event, this interaction as sender, the args, the tracer
				// and the instance id.
				IceLib.Internal.EventHelper.SafeRaise(EmailContentUpdated, this, e, Trace, _InstanceId);
			}
			catch (Exception exception)
			{
				Trace.exception(exception, " Interaction InstanceId={}", _InstanceId);
				throw;
			}
		}

		#endregion

		#region Capabilities and EmailType

		/// <summary>
		/// Capabilities of the Email.
		/// </summary>
		public EmailInteractionCapabilities EmailCapabilities
		{
			get
			{
                using (IceLib.Internal.TraceContext.SessionIdFromSession(_EmailInteractionCache.InteractionsManager.Session))
                using (IceLib.Internal.TraceContext.InteractionId.create(_EmailInteractionCache.InteractionId.WireId))
				{
                    try
                    {
                        // The capabilities attribute is a decimal string; empty or missing gives
                        // None.
                        string valString = GetWatchedStringAttributeImpl(Interactions.Internal.AttributeKey.Capabilities);
                        if (string.IsNullOrEmpty(valString))
                        {
                            return EmailInteractionCapabilities.None;
                        }

                        // Parsed as a signed 64-bit decimal with the invariant culture;
                        // non-numeric text throws FormatException, which is logged and rethrown.
                        long internalCapabilities = Convert.ToInt64(valString, System.Globalization.CultureInfo.InvariantCulture);
                        // Only the four bits known to ToEmailInteractionCapability carry over;
                        // OR-ing with None leaves the value unchanged.
                        return EmailInteractionCapabilities.None | ToEmailInteractionCapability(internalCapabilities);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
				}
			}
		}

		/// <summary>
        /// Gets value describing the type of Email Interaction: Reply, ReplyAll, New or Forward.
		/// </summary>
		public EmailResponseType EmailType
		{
			get
			{
                using (IceLib.Internal.TraceContext.SessionIdFromSession(_EmailInteractionCache.InteractionsManager.Session))
                using (IceLib.Internal.TraceContext.InteractionId.create(_EmailInteractionCache.InteractionId.WireId))
				{
                    try
                    {
                        // The integer attribute is mapped through ToEmailResponseType; unknown
                        // values become None.
                        int internalEmailType = GetWatchedIntegerAttributeImpl(Interactions.Internal.AttributeKey.EmailType);
                        return ToEmailResponseType(internalEmailType);
                    }
                    catch (Exception e)
                    {
                        Trace.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
				}
			}
		}

        /// <summary>
        /// Determines whether the content of the email is read-only.
        /// </summary>
        /// <value><c>true</c> if the specified email interaction is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly
        {
            get
            {
                // Each access re-reads and re-parses the capabilities attribute, so the answer
                // follows capability changes.
                return ((EmailCapabilities & EmailInteractionCapabilities.Edit) == 0);
            }
        }

        private static EmailInteractionCapabilities ToEmailInteractionCapability(long capabilities)
        {
            // Starts from None; each of the four bits tested below adds its flag on its own, and
            // other bits are ignored.
            EmailInteractionCapabilities result = EmailInteractionCapabilities.None;
            // E.g. 2097152 + 1048576 = 3145728 yields Reply | Edit, while 8388608 alone yields
            // Forward.
            if ((capabilities & 2097152L) != 0)
            {
                result |=  EmailInteractionCapabilities.Reply;
            }
            if ((capabilities & 4194304L) != 0)
            {
                result |= EmailInteractionCapabilities.ReplyAll;
            }
            if ((capabilities & 8388608L) != 0)
            {
                result |= EmailInteractionCapabilities.Forward;
            }
            if ((capabilities & 1048576L) != 0)
            {
                result |= EmailInteractionCapabilities.Edit;
            }
            
            return result;
        }

        private static EmailResponseType ToEmailResponseType(int emailType)
        {
            // Maps each internal email type to the public value of the same name.
            switch(emailType)
            {
                case ((int)Interactions.Internal.EmailType.New):
                    return EmailResponseType.New;

                case ((int)Interactions.Internal.EmailType.Reply):
                    return EmailResponseType.Reply;

                case ((int)Interactions.Internal.EmailType.ReplyAll):
                    return EmailResponseType.ReplyAll;

                case ((int)Interactions.Internal.EmailType.Forward):
                    return EmailResponseType.Forward;

                default:
                    // Any value outside the four listed cases returns None instead of throwing.
                    return EmailResponseType.None;
            }
        }

		#endregion
	}
}
