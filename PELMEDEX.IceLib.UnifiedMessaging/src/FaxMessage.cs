using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

using PELMEDEX.IceLib;
using PELMEDEX.ThinBridge;


namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>
	/// Contains all data related to an interaction fax
	/// </summary>
	public class FaxMessage : IDisposable
	{
		#region Private Members
        /// <summary>
        /// Format of i3 server for utc date time
        /// </summary>
        private static readonly string _UtcDateTimeFormat = "yyyyMMddHHmmss\\Z";

        /// <summary>
        /// Maps attachment to the remote file name that contains the message data
        /// </summary>
        private readonly Dictionary<FaxAttachment, string> _AttachmentRemoteFileName =
             new Dictionary<FaxAttachment, string>();

        /// <summary>
        /// List of attachments related to CancelDownload
        /// </summary>
        private readonly List<FaxAttachment> _CancelDownloadList = new List<FaxAttachment>();

        /// <summary>
        /// Parent unified messaging manager
        /// </summary>
        private readonly UnifiedMessagingManager _UnifiedMessagingManager;

		/// <summary>
		/// Helps facilitate downloading files from the server
		/// </summary>
		private readonly RemoteFileHelper _RemoteFileHelper;

		/// <summary>
		/// Sender of message
		/// </summary>
		private readonly FaxRecipient _From;

		/// <summary>
		/// Primary recipients of message
		/// </summary>
		private readonly FaxRecipient[] _To;

		/// <summary>
		/// Carbon copy recipients of message
		/// </summary>
		private readonly FaxRecipient[] _Cc;

		/// <summary>
		/// A collection of attachments contained within the fax message.
		/// </summary>
		private readonly FaxAttachment[] _Attachments;

		/// <summary>
		/// The message subject.
		/// </summary>
		private readonly string _Subject;

		/// <summary>
		/// The data and time the message was received.
		/// </summary>
		private readonly DateTime _DateReceived;

		/// <summary>
		/// How important the e-mail is to its receiver.
		/// </summary>
		private readonly int _Importance;

		/// <summary>
		/// Internal Sensitivity of an e-mail message
		/// </summary>
		private readonly int _Sensitivity;

		/// <summary>
		/// Whether or not the message has been read.
		/// </summary>
		private readonly bool _HasBeenRead;

		/// <summary>
		/// The unique ID of the message on the server.
		/// </summary>
		private readonly string _Id;

		/// <summary>
		/// The moniker of the message on the server.
		/// </summary>
		private readonly string _Moniker;

		/// <summary>
		/// Body
		/// </summary>
		private readonly string _Body;

		/// <summary>
		/// Used for playback operations.
		/// </summary>
		private CallInteraction _PlaybackInteraction;

		/// <summary>
		/// Event to fire on download progress change.
		/// </summary>
		private EventHandler<TransferProgressChangedEventArgs> _DownloadProgressChanged;

		/// <summary>
		/// Event to fire once playback is complete.
		/// </summary>
		private EventHandler _PlaybackComplete;

		/// <summary>
		/// Used for state control and checking for asynchronous operations.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncFaxMessageState> _AsyncTaskTracker;

		/// <summary>
		/// Set to true when the Dispose function has been executed.
		/// </summary>
		private bool _Disposed;
		#endregion
		
		/// <summary>
		/// Event for receiving download progress updates
		/// </summary>
		public event EventHandler<TransferProgressChangedEventArgs> DownloadProgressChanged
		{
			// Synchronized accessors lock on this instance, so adding and removing handlers is
			// serialized with other code that locks on this instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_DownloadProgressChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_DownloadProgressChanged -= value;
			}
		}

		/// <summary>
		/// Event for receiving playback complete events
		/// </summary>
		public event EventHandler PlaybackComplete
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_PlaybackComplete += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_PlaybackComplete -= value;
			}
		}
		#region Public Properties

		/// <summary>
		/// A FaxRecipient object representing the Fax sender.
		/// </summary>
		public FaxRecipient From
		{
			get 
			{
				return _From;
			}
		}

		/// <summary>
		/// A collection of FaxRecipients representing the primary recipients of this fax.
		/// </summary>
		public ReadOnlyCollection<FaxRecipient> To
		{
			get
			{
				return Array.AsReadOnly(_To);
			}
		}

		/// <summary>
		/// A collection of FaxRecipients representing the carbon copy recipients of this email.
		/// </summary>
		public ReadOnlyCollection<FaxRecipient> Cc
		{
			get 
			{
				return Array.AsReadOnly(_Cc);
			}
		}

		/// <summary>
		/// A collection of attachments contained within this fax message.
		/// </summary>
		public ReadOnlyCollection<FaxAttachment> Attachments
		{
			get 
			{
				return Array.AsReadOnly(_Attachments);
			}
		}

		/// <summary>
		/// The message subject.
		/// </summary>
		public string Subject
		{
			get 
			{
				return _Subject;
			}
		}

		/// <summary>
		/// The date and time the message was received.
		/// </summary>
		public DateTime DateReceived
		{
			get 
			{
				return _DateReceived;
			}
		}

		/// <summary>
		/// How important the e-mail is to its receiver.
		/// </summary>
		public Int32 Importance
		{
			get 
			{
				return _Importance;
			}
		}

		/// <summary>
		/// Internal Sensitivity of an e-mail message
		/// </summary>
		public Int32 Sensitivity
		{
			get 
			{
				return _Sensitivity;
			}
		}

		/// <summary>
		/// Whether or not the message has been read.
		/// </summary>
		public bool HasBeenRead
		{
			get
			{
				return _HasBeenRead;
			}
		}

		/// <summary>
		/// The unique ID of the message on the server.
		/// </summary>
		public string Id
		{
			get 
			{
				return _Id;
			}
		}

		/// <summary>
		/// The moniker of the message on the server.
		/// </summary>
		public string Moniker
		{
			get 
			{
				return _Moniker;
			}
		}

		/// <summary>
		/// The body
		/// </summary>
		public string Body
		{
			get 
			{
				return _Body;
			}
		}

		#endregion
				
		#region Constructors

		/// <summary>
		/// Creates a new fax message based on the XmlMessage instance passed in.
		/// </summary>
		/// <param name="xmlMessage">The XmlMessage instance.</param>
		/// <param name="manager">The unified messaging manager instance.</param>
		internal FaxMessage(XmlMessage xmlMessage, UnifiedMessagingManager manager)
		{
			using (TraceTopics.UnifiedMessaging.scope())
			{
				Guard.ArgumentNotNull(xmlMessage, "xmlMessage");
				Guard.ArgumentNotNull(manager, "manager");

				if (manager.Session == null)
				{
					TraceTopics.UnifiedMessaging.error("Session not available, consequently DateReceived may not be correct");
				}

				// The session may be null here, as the check above allows; the tracker and helper
				// are still created with it.
				_AsyncTaskTracker = new AsyncTaskTracker<AsyncFaxMessageState>(manager.Session);
				_UnifiedMessagingManager = manager;
				_RemoteFileHelper = new RemoteFileHelper(manager.Session);
				// This subscription is removed in Dispose; until then the helper keeps this
				// instance reachable.
				_RemoteFileHelper.DownloadProgressChanged += OnRemoteFileHelperDownloadProgressChanged;

				// The raw ID retrieved from the server is not the guid; the guid is taken from the moniker
				_Id = UnifiedMessagingManager.GetUidFromUri(xmlMessage.Id);
				_Importance = xmlMessage.Importance;
				// Any nonzero flag counts as read. The value is captured once and is not updated
				// when a later download uses markAsRead.
				_HasBeenRead = (xmlMessage.ReadFlag != 0);
				_Moniker = xmlMessage.Id;
				_Sensitivity = xmlMessage.Sensitivity;
				_Subject = xmlMessage.Subject;
				_Body = xmlMessage.Body;
				
				try
				{
					// Use session to convert to local date time, if available
					if (_UnifiedMessagingManager.Session != null)
					{
						_DateReceived = _UnifiedMessagingManager.Session.UtcStringToLocalTime(xmlMessage.DateReceived);
					}
					else
					{
						// Without a session the string is parsed as UTC in the fixed format, for
						// example "20240102030405Z", and then converted with this machine's time
						// zone, which may differ from the server's.
						_DateReceived = DateTime.ParseExact(xmlMessage.DateReceived, _UtcDateTimeFormat, null).ToLocalTime();
					}
				}
				catch (Exception e)
				{
					// This is an unexpected error, but not one that should bother the end user as much as keeping the operation up
					TraceTopics.UnifiedMessaging.exception(e, "Error converting Fax date [{}] to DateTime, defaulting to DateTime.Now",
						xmlMessage.DateReceived);
					// A date that fails to parse becomes the construction time, so DateReceived
					// never throws, though its value can then be wrong.
					_DateReceived = DateTime.Now;
				}

				// Fill in Attachments
				if (xmlMessage.AllAttachments != null)
				{
					_Attachments = new FaxAttachment[xmlMessage.AllAttachments.Length];

					for (var attachmentCtr = 0; attachmentCtr < xmlMessage.AllAttachments.Length; attachmentCtr++)
					{
						if (xmlMessage.AllAttachments[attachmentCtr] != null)
						{
							// A null entry in the XML leaves a null slot in the array, so the slot
							// count always equals the XML attachment count and indices line up
							// with the source.
							_Attachments[attachmentCtr] = new FaxAttachment(xmlMessage.AllAttachments[attachmentCtr]);
						}
						else
						{
							TraceTopics.UnifiedMessaging.warning("XML Fax message contains attachments, but attachment at " +
								"index {} is null. This attachment was not added to the Attachments list", attachmentCtr);
						}
					}
				}
				else
				{
					_Attachments = new FaxAttachment[0];
				}

                // Fill in Recipients
				if (xmlMessage.AllRecipients != null)
				{
                    List<FaxRecipient> toFaxRecipientList = new List<FaxRecipient>();
                    List<FaxRecipient> ccFaxRecipientList = new List<FaxRecipient>();

					// Organize recipients into From, To, and CC
					for (var recipientCtr = 0; recipientCtr < xmlMessage.AllRecipients.Length; recipientCtr++)
					{
						// Recipients of any other type are dropped. With several "sender" entries
						// the last one wins, and with none From stays null.
						if (xmlMessage.AllRecipients[recipientCtr].Type == "sender")
						{
							_From = new FaxRecipient(xmlMessage.AllRecipients[recipientCtr]);
						}
						else if (xmlMessage.AllRecipients[recipientCtr].Type == "to")
						{
							toFaxRecipientList.Add(new FaxRecipient(xmlMessage.AllRecipients[recipientCtr]));
						}
						else if (xmlMessage.AllRecipients[recipientCtr].Type == "cc")
						{
							ccFaxRecipientList.Add(new FaxRecipient(xmlMessage.AllRecipients[recipientCtr]));
						}
					}

                    // The arrays are built once here; the To and Cc properties hand out read-only
                    // wrappers over them.
                    _To = toFaxRecipientList.ToArray();
                    _Cc = ccFaxRecipientList.ToArray();
				}
                else
                {
                    _From = null;
                    _To = new FaxRecipient[0];
                    _Cc = new FaxRecipient[0];
                }
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Validate that the FaxAttachment specified exists
		/// for this fax message
		/// Throws an ArgumentException if not
		/// </summary>
		/// <param name="attachment"></param>
		private void ValidateAttachment(FaxAttachment attachment)
		{
			var found = false;

			if ((_Attachments != null))
			{
				if (attachment != null)
				{
					// A slot left null by the constructor is skipped.
					for (var i = 0; i < _Attachments.Length; i++)
					{
						// Attachments are matched by Id, not by reference, so an equal-Id
						// attachment from another FaxMessage instance passes this check. A null
						// attachment, or a null array, leaves found false and throws.
						if (_Attachments[i] != null && String.Compare(attachment.Id, (_Attachments[i]).Id) == 0)
						{
							found = true;
							break;
						}
					}
				}
			}

			if (!found)
			{
				throw new ArgumentException("Invalid attachment specified", "attachment");
			}
		}

		/// <summary>
		/// Delete the Fax
		/// </summary>
		private void DeleteImpl()
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
				try
				{
					// Request 218 carries only the message moniker. The cache is updated only
					// after the server reports success, so a failed delete leaves the message
					// cached.
					Message message = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_UMMessageDelete);

					message.Payload.Writer.Write(Moniker);
					_UnifiedMessagingManager.Session.SendMessageAndThrowIfError(message);
					// email deleted...update cache
					_UnifiedMessagingManager.RemoveFromCache(this);
				}
				catch (Exception e)
				{
					// log here so we know it failed.
					// any exception handling should be handled
					// by class that actually invokes this method
					// so the user can process gracefully
					TraceTopics.UnifiedMessaging.exception(e);
					// The caller decides how to report the failure, so the exception is logged and
					// rethrown, not swallowed.
					throw; // preserves stacktrace (we don't actually handle here)
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Deletes the fax message.
		/// </summary>
		public void Delete()
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceTopics.UnifiedMessaging.scope())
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
		/// This method can be used to delete the fax message in an 
		/// asynchronous manner.
		/// </summary>
		/// <param name="completedCallback">Function to be called when delete operation is completed.</param>
		/// <param name="userState">User defined state to pass along for callback purpose.</param>
		public void DeleteAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is made before tracing starts so every log line of this request carries
			// it.
			var taskId = _AsyncTaskTracker.CreateTaskId();

			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
					try
					{
						var asyncState = new AsyncFaxMessageState(taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState,
							DeleteAsyncPerformTask,
							DeleteAsyncCompleted);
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
		/// This method will be called by the iherency PerformTask method when the
		/// delete request has been queued to be performed.
		/// </summary>
		/// <param name="asyncState">State structure for handling async request.</param>
		private void DeleteAsyncPerformTask(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.UnifiedMessaging.scope())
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
		/// This method will be called by the iherency PerformTask method when the
		/// delete request has completed.  This may be called with an exception if one
		/// occurred during the download.
		/// </summary>
		/// <param name="asyncState">State structure for handling async request.</param>
		private void DeleteAsyncCompleted(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var asyncCompletedEventArgs = new AsyncCompletedEventArgs(
						asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					// SafeRaise shields the tracker from exceptions thrown by the caller's
					// callback.
					EventHelper.SafeRaise(asyncState.CompletedCallback, this, asyncCompletedEventArgs,
						TraceTopics.UnifiedMessaging, _Id);
				}
			}
		}

		/// <summary>
		/// Cancels save as file downloads
		/// If no download is active for attachment, will cancel any
		/// in progress save for attachment
		/// </summary>
		/// <param name="attachment">attachment to cancel</param>
		public void CancelSaveAsFile(FaxAttachment attachment)
		{
			if (_RemoteFileHelper != null)
			{
				// Check to make sure we have the right id
				if (_AttachmentRemoteFileName.ContainsKey(attachment) == false)
				{
					lock (_CancelDownloadList)
					{
						_CancelDownloadList.Add(attachment);
					}
				}
				else
				{
					// The name stays in the map after a download ends, so a cancel issued later
					// goes to RemoteFileHelper under the last remote name instead of being queued.
					var fileName = _AttachmentRemoteFileName[attachment];
					if (fileName != null)
					{
						_RemoteFileHelper.CancelDownload(fileName);
					}
				}
			}
		}

		/// <summary>
		/// Downloads the attachment to a file unless it was canceled beforehand.
		/// </summary>
		/// <param name="attachment">The attachment to download.</param>
		/// <param name="fileName">The local file to write.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <returns>True if the file was written, false if canceled</returns>
		private bool SaveAsFileImpl(FaxAttachment attachment, string fileName, bool markAsRead)
		{
			using (TraceTopics.UnifiedMessaging.scope())
			{
				TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
				try
				{
					var remoteName = DownloadFax(attachment, markAsRead);

					// Each save replaces the stored remote name, so a cancel always targets the
					// most recent download of this attachment.
					if (_AttachmentRemoteFileName.ContainsKey(attachment) == false)
					{
						_AttachmentRemoteFileName.Add(attachment, remoteName);
					}
					else
					{
						_AttachmentRemoteFileName[attachment] = remoteName;
					}

					// The cancel check runs after the remote name is stored, so a CancelSaveAsFile
					// call made before this point is queued and then consumed here, and one made
					// after it reaches RemoteFileHelper by name.
					lock (_CancelDownloadList)
					{
						if (_CancelDownloadList.Contains(attachment))
						{
							// The queued cancel is removed once honoured, so a later save of the
							// same attachment is not cancelled by it.
							_CancelDownloadList.Remove(attachment);
							return false;
						}
					}

					return _RemoteFileHelper.DownloadFile(remoteName, fileName, attachment);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// This method allows the contents of a fax attachment to be written to a file.
		/// </summary>
		/// <param name="attachment">The FaxAttachment to be saved to disk.</param>
		/// <param name="fileName">The name of the file to write the contents to.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <returns>True if the file was written, false if written canceled with CancelSaveAsFile</returns>
		public bool SaveAsFile(FaxAttachment attachment, string fileName, bool markAsRead)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceTopics.UnifiedMessaging.scope())
				{
					TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
					try
					{
						Guard.ArgumentNotNull(attachment, "attachment");
						Guard.ArgumentNotNull(fileName, "fileName");
						// An empty name is rejected here with a localized message, while a null
						// name is rejected by the guard above.
						if (fileName.Length == 0)
						{
							throw new ArgumentException(
								Localization.LoadString(_UnifiedMessagingManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
						}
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
		/// This method allows the contents of a fax attachment to be written 
		/// to a file in an asynchronous manner.
		/// </summary>
		/// <param name="attachment">The FaxAttachment to be saved to disk.</param>
		/// <param name="fileName">The name of the file to write the contents to.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <param name="completedCallback">Function to be called when asynchronous operation is complete.</param>
		/// <param name="userState">The user state object to be passed to the asynchronous callback.</param>
		public void SaveAsFileAsync(FaxAttachment attachment, string fileName, bool markAsRead,
			EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
					try
					{
						Guard.ArgumentNotNull(attachment, "attachment");
						Guard.ArgumentNotNull(fileName, "fileName");

						// The arguments are checked on the calling thread, so bad input throws
						// from SaveAsFileAsync itself and never reaches the completion callback.
						if (fileName.Length == 0)
						{
							throw new ArgumentException(
								Localization.LoadString(_UnifiedMessagingManager.Session, "FILENAME_NOT_SPECIFIED_ERROR"), "fileName");
						}

						var asyncState = new AsyncFaxMessageState(attachment, fileName, markAsRead, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, SaveAsFileAsyncPerformTask,
							SaveAsFileAsyncCompleted);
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
		/// This method will be called by the iherency PerformTask method when the
		/// save as file has been queued to be performed.
		/// </summary>
		/// <param name="asyncState">State structure for handling async request.</param>
		private void SaveAsFileAsyncPerformTask(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.UnifiedMessaging.scope())
					{
						TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
						try
						{
							// The result is stored on the state so that SaveAsFileAsyncCompleted
							// can report false when the save was cancelled.
							asyncState.RetVal = SaveAsFileImpl(asyncState.FaxAttachment,
								asyncState.Target, asyncState.MarkAsRead);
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
		/// This method will be called by the iherency PerformTask method when the
		/// save as file operation has finished.  This may be called with
		/// an exception if one occurred during the download.
		/// </summary>
		/// <param name="asyncState">State structure for handling the async state.</param>
		private void SaveAsFileAsyncCompleted(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					// RetVal stays false when the task threw, so callers must check Exception
					// before trusting the result.
					var asyncCompletedEventArgs = new AsyncSaveAsFileCompletedEventArgs(
						asyncState.RetVal, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.SaveAsFileCompletedCallback, this, asyncCompletedEventArgs,
						TraceTopics.UnifiedMessaging, _Id);
				}
			}
		}

		/// <summary>
		/// Downloads the attachment to a stream unless it was canceled beforehand.
		/// </summary>
		/// <param name="attachment">The attachment to download.</param>
		/// <param name="stream">The stream to write.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <returns>True if the stream was written, false if canceled</returns>
		private bool SaveToStreamImpl(FaxAttachment attachment, Stream stream, bool markAsRead)
		{
			using (TraceTopics.UnifiedMessaging.scope())
			{
				TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
				try
				{
					var remoteName = DownloadFax(attachment, markAsRead);

					if (_AttachmentRemoteFileName.ContainsKey(attachment) == false)
					{
						_AttachmentRemoteFileName.Add(attachment, remoteName);
					}
					else
					{
						_AttachmentRemoteFileName[attachment] = remoteName;
					}

					// Same cancel handshake as in SaveAsFileImpl; the stream is not touched when
					// the save was cancelled beforehand.
					lock (_CancelDownloadList)
					{
						if (_CancelDownloadList.Contains(attachment))
						{
							_CancelDownloadList.Remove(attachment);
							return false;
						}
					}

					// The BinaryWriter is flushed but not disposed, so the caller's stream stays
					// open and usable after this method returns.
					var writer = new BinaryWriter(stream);
					var result = _RemoteFileHelper.DownloadFile(remoteName, writer, attachment);
					writer.Flush();
					return result;
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// This method allows the contents of a fax attachment to be written
		/// to a stream.
		/// </summary>
		/// <param name="attachment">The FaxAttachment to be saved to disk.</param>
		/// <param name="stream">The stream write the contents to.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <returns>True if the file was written, false if written canceled with CancelSaveAsFile</returns>
		public bool SaveToStream(FaxAttachment attachment, Stream stream, bool markAsRead)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceTopics.UnifiedMessaging.scope())
				{
					TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
					try
					{
						Guard.ArgumentNotNull(attachment, "attachment");
						Guard.ArgumentNotNull(stream, "stream");

						return SaveToStreamImpl(attachment, stream, markAsRead);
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
		/// This method allows the contents of a fax attachment to be written 
		/// to a stream in an asynchronous manner.
		/// </summary>
		/// <param name="attachment">The FaxAttachment to be saved to disk.</param>
		/// <param name="stream">The stream to write the contents to.</param>
		/// <param name="markAsRead">If true, marks the message as read.</param>
		/// <param name="completedCallback">Function to be called when asynchronous operation is complete.</param>
		/// <param name="userState">The user state object to be passed to the asynchronous callback.</param>
		public void SaveToStreamAsync(FaxAttachment attachment, Stream stream, bool markAsRead,
			EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback, object userState)
		{
			var taskId = _AsyncTaskTracker.CreateTaskId();

			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(taskId))
				{
					TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
					try
					{
						Guard.ArgumentNotNull(attachment, "attachment");
						Guard.ArgumentNotNull(stream, "stream");

						// This overload leaves Target null; the stream path reads only Stream, and
						// the file path only Target.
						var asyncState = new AsyncFaxMessageState(attachment, stream, markAsRead, taskId, completedCallback, userState);

						_AsyncTaskTracker.PerformTask(asyncState, SaveToStreamAsyncPerformTask,
							SaveToStreamAsyncCompleted);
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
		/// This method will be called by the iherency PerformTask method when the
		/// save to stream operation has been queued to be performed.  This may 
		/// be called with an exception if one occurred during the download.
		/// </summary>
		/// <param name="asyncState">State structure for handling async request.</param>
		private void SaveToStreamAsyncPerformTask(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					using (TraceTopics.UnifiedMessaging.scope())
					{
						TraceTopics.UnifiedMessaging.status("Invoked. messageId={}", _Id);
						try
						{
							asyncState.RetVal = SaveToStreamImpl(asyncState.FaxAttachment,
								asyncState.Stream, asyncState.MarkAsRead);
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
		/// This method will be called by the iherency PerformTask method when the
		/// save to stream operation has finished.  This may be called with
		/// an exception if one occurred during the download.
		/// </summary>
		/// <param name="asyncState">State structure for handling async request.</param>
		private void SaveToStreamAsyncCompleted(AsyncFaxMessageState asyncState)
		{
			// Get the fax session
			using (TraceContext.SessionIdFromSession(_UnifiedMessagingManager.Session))
			{
				using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
				{
					var asyncCompletedEventArgs = new AsyncSaveAsFileCompletedEventArgs(
						asyncState.RetVal, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

					EventHelper.SafeRaise(asyncState.SaveAsFileCompletedCallback, this, asyncCompletedEventArgs,
						TraceTopics.UnifiedMessaging, _Id);
				}
			}
		}

		#endregion

		#region Private Event Handlers

		/// <summary>
		/// This method is called by the RemoteFileHelper object when
		/// download progress changes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnRemoteFileHelperDownloadProgressChanged(object sender, TransferProgressChangedEventArgs e)
		{
			OnDownloadProgressChanged(e);
		}

		#endregion

		#region Protected Event Invokers

		/// <summary>
		/// Provides the implementation for firing the DownloadProgressChanged event.
		/// </summary>
		/// <param name="e">The event data.</param>
		private void OnDownloadProgressChanged(TransferProgressChangedEventArgs e)
		{
			EventHelper.SafeRaise(_DownloadProgressChanged, this, e, TraceTopics.UnifiedMessaging);
		}



		/// <summary>
		/// Provides the implementation for firing the PlaybackComplete event.
		/// </summary>
		/// <param name="e">The event data.</param>
		private void OnPlaybackComplete(EventArgs e)
		{
			using (TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					// An exception from a handler is logged as a note and not rethrown, so it
					// cannot break the playback teardown that follows.
					if (_PlaybackComplete != null)
					{
						_PlaybackComplete(this, e);
					}
				}
				catch (Exception ex)
				{
					TraceTopics.UnifiedMessaging.note("Exception={} [{}]", ex.Message, ex.GetType().FullName);
				}
			}
		}

		#endregion

		#region IceLib Requests/Messages

		/// <summary>
		/// Despite its name, this function does NOT perform the download,
		/// RemoteFileHelper does that
		/// - This function executes the download request to the server,
		///   which returns the remote file name to RemoteFileHelper to download
		/// </summary>
		/// <param name="attachment"></param>
		/// <param name="markAsRead"></param>
		/// <returns>remote file name</returns>
		private string DownloadFax(FaxAttachment attachment, bool markAsRead)
		{
			// Validation comes before any server request, so an unknown attachment throws
			// ArgumentException without contacting the server.
			ValidateAttachment(attachment);

			// Get info on the fax
			var message = _UnifiedMessagingManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_UMMessageDownload);

			// The argument order is message moniker, attachment moniker, mark-as-read flag and a
			// fixed false; this must match what the server expects for request 217.
			message.Payload.Writer
				.Write(Moniker)
				.Write(attachment.Moniker)
				.Write(markAsRead)
				.Write(false);

			var returnMessage = _UnifiedMessagingManager.Session.SendMessageAndThrowIfError(message);

			// The reply carries only the server-side file name; RemoteFileHelper fetches the bytes
			// by that name, so this call is only the first half of a download.
			return returnMessage.Payload.Reader.ReadString(); // filename
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Clears the interaction state for playback operations.
		/// </summary>
		private void ClearInteraction()
		{
			using (TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					if (_PlaybackInteraction != null)
					{
						// Handlers come off before Disconnect so the disconnect cannot re-enter
						// this method through AttributesChanged.
						_PlaybackInteraction.PlayWaveAudioComplete -= OnPlayWaveAudioComplete;
						_PlaybackInteraction.AttributesChanged -= OnInteractionAttributesChanged;

						_PlaybackInteraction.StopWatchingAsync(null, null);
						_PlaybackInteraction.Disconnect();
						_PlaybackInteraction = null;
					}
				}
				catch (Exception e)
				{
					// Teardown errors are only logged, so callers never see a failure from
					// clearing playback state.
					TraceTopics.UnifiedMessaging.exception(e);
				}
			}
		}
		#endregion

		#region Private Event Handlers
		/// <summary>
		/// Catches when our playback interaction has died.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnInteractionAttributesChanged(object sender, AttributesEventArgs e)
		{
			// This reacts only to a disconnect; all other attribute changes are ignored.
			if ((_PlaybackInteraction != null) && (_PlaybackInteraction.IsDisconnected))
			{
				ClearInteraction();
			}
		}

		/// <summary>
		/// This method is called by the playback interaction when playing the audio 
		/// is complete.
		/// </summary>
		/// <param name="sender">The playback interaction calling this event.</param>
		/// <param name="e">The event data.</param>
		private void OnPlayWaveAudioComplete(object sender, EventArgs e)
		{
			// The event is raised before teardown, so handlers still see _PlaybackInteraction set.
			OnPlaybackComplete(e);

			// A connection that is already gone is cleared through OnInteractionAttributesChanged
			// instead, so it is never disconnected twice here.
			if ((_PlaybackInteraction != null) && (_PlaybackInteraction.IsDisconnected == false))
			{
				ClearInteraction();
			}
		}

		#endregion

		#region IDisposable Pattern

		/// <summary>
		/// This method disposes of this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// There is no finalizer here, so this call only matters to subclasses that add one.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// This protected method disposes of this object.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated Dispose calls do nothing after the first. Only the helper subscription is
			// released; pending async tasks are not stopped.
			if (!_Disposed)
			{
				if (_RemoteFileHelper != null)
				{
					_RemoteFileHelper.DownloadProgressChanged -=
						OnRemoteFileHelperDownloadProgressChanged; // timer event
				}

				// Indicate that the instance has been disposed.
				_Disposed = true;
			}
		}

		#endregion
		#region Private Class

		/// <summary>
		/// This class is used to keep the state around for asynchronous requests.
		/// </summary>
		private class AsyncFaxMessageState : AsyncTaskState
		{
			/// <summary>
			/// Only the delete constructor sets this callback; the save constructors set
			/// SaveAsFileCompletedCallback instead, so each state has exactly one callback set.
			/// </summary>
			private readonly AsyncCompletedEventHandler _CompletedCallback;
			
			private readonly EventHandler<AsyncSaveAsFileCompletedEventArgs> _SaveAsFileCompletedCallback;
			private readonly FaxAttachment _FaxAttachment;
			private readonly string _Target;
			private readonly bool _MarkAsRead;
			private readonly Stream _Stream;

			/// <summary>
			/// Written by the perform-task step and read by the completion step, on the same state
			/// object.
			/// </summary>
			private bool _RetVal;

			/// <summary>
			/// Constructor AsyncFaxMessageState
			/// </summary>
			/// <param name="taskId"></param>
			/// <param name="completedCallback"></param>
			/// <param name="userState"></param>
			public AsyncFaxMessageState(long taskId, AsyncCompletedEventHandler completedCallback,
				object userState) : base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}



			/// <summary>
			/// Constructor AsyncFaxMessageState
			/// </summary>
			/// <param name="attachment"></param>
			/// <param name="target"></param>
			/// <param name="markAsRead"></param>
			/// <param name="taskId"></param>
			/// <param name="completedCallback"></param>
			/// <param name="userState"></param>
			public AsyncFaxMessageState(FaxAttachment attachment, string target, bool markAsRead, long taskId,
				EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_FaxAttachment = attachment;
				_Target = target;
				_MarkAsRead = markAsRead;
				_SaveAsFileCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Constructor AsyncFaxMessageState
			/// </summary>
			/// <param name="attachment"></param>
			/// <param name="stream"></param>
			/// <param name="markAsRead"></param>
			/// <param name="taskId"></param>
			/// <param name="completedCallback"></param>
			/// <param name="userState"></param>
			public AsyncFaxMessageState(FaxAttachment attachment, Stream stream, bool markAsRead, long taskId,
				EventHandler<AsyncSaveAsFileCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_FaxAttachment = attachment;
				_Stream = stream;
				_MarkAsRead = markAsRead;
				_SaveAsFileCompletedCallback = completedCallback;
			}

			/// <summary>
			/// Property CompletedCallback
			/// </summary>
			public AsyncCompletedEventHandler CompletedCallback
			{
				get
				{
					return _CompletedCallback;
				}
			}



			/// <summary>
			/// Property SaveAsFileCompletedCallback
			/// </summary>
			public EventHandler<AsyncSaveAsFileCompletedEventArgs> SaveAsFileCompletedCallback
			{
				get
				{
					return _SaveAsFileCompletedCallback;
				}
			}

			/// <summary>
			/// Property FaxAttachment
			/// </summary>
			public FaxAttachment FaxAttachment
			{
				get
				{
					return _FaxAttachment;
				}
			}

			/// <summary>
			/// Property Target
			/// </summary>
			public string Target
			{
				get
				{
					return _Target;
				}
			}

			/// <summary>
			/// Property MarkAsRead
			/// </summary>
			public bool MarkAsRead
			{
				get
				{
					return _MarkAsRead;
				}
			}

			/// <summary>
			/// Property Stream
			/// </summary>
			public System.IO.Stream Stream
			{
				get
				{
					return _Stream;
				}
			}

			/// <summary>
			/// Property RetVal
			/// </summary>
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
		}
		#endregion
	}
}
