/*
 * Caches the content of one email interaction for the watchers that share it, loading it from the
 * server and serving it from memory while watched. Starting a watch either fetches and parses the
 * content right away or, on newer session managers, asks the server to push it later through
 * HandleEmailContentUpdated. Both paths store the parsed result in _EmailContent under _SyncRoot
 * and then tell every watching EmailInteraction through OnEmailContentUpdated. Stopping the watch
 * tells the server and always clears the cached content. SaveContent sends edited content back to
 * the server and leaves the cache as it is.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.Interactions
{
	internal class EmailInteractionCache : WatchedAttributeCache
	{
		/// <summary>
		/// Wire id of this interaction; every request built here starts with it.
		/// </summary>
		private readonly InteractionId _InteractionId;
        /// <summary>
        /// Cached parsed content; null until a fetch or push succeeds, and reset to null when
        /// watching stops. Read and written only under _SyncRoot.
        /// </summary>
        private EmailContent _EmailContent;
        private readonly object _SyncRoot = new object();
	    /// <summary>
	    /// Session managers at or above this version can deliver email content as a pushed event; a
	    /// 15.0 server is served with the synchronous fetch instead.
	    /// </summary>
	    private static readonly Version _RequiredMinimumSmVersionForContentEvent = new Version(15, 1, 0, 0);

        public EmailInteractionCache(InteractionsManager interactionsManager, InteractionId interactionId)
            :base(interactionsManager, typeof(EmailInteraction)) // type is used only for tracing purposes
		{
            using (TraceContext.SessionIdFromSession(interactionsManager.Session))
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                _InteractionId = interactionId;
            }
		}

		public InteractionId InteractionId
		{
			get { return _InteractionId; }
		}

        /// <summary>
        /// Throws NotCachedException rather than returning null when nothing is watching or no
        /// content has been parsed yet.
        /// </summary>
        public EmailContent EmailContent
        {
            get 
            {
                var emailContent = GetEmailContentOrDefault();
                if (emailContent == null)
                {
                    throw new NotCachedException("Email Content");
                }

                return emailContent;
            }
        }

        private bool SupportsContentEvent
        {
            get
            {
                Session session = InteractionsManager.Session;
                return (session.SessionManagerVersion >= _RequiredMinimumSmVersionForContentEvent);
            }
        }

        /// <summary>
        /// Returns null while there are no managed watchers, even if a stale value is still in the
        /// field.
        /// </summary>
        private EmailContent GetEmailContentOrDefault()
        {
            if (ManagedWatchCount == 0)
            {
                return null;
            }

            EmailContent emailContent;
            lock (_SyncRoot)
            {
                emailContent = _EmailContent;
            }

            return emailContent;
        }

        /// <summary>
        /// Lets watchers re-read content they already have; without cached content (or any
        /// watchers) nothing is raised.
        /// </summary>
        internal void NotifyEmailContentUpdatedIfHaveContent()
        {
            EmailContent emailContent = GetEmailContentOrDefault();
            if (emailContent == null)
            {
                return;
            }

            NotifyContentUpdated(new EmailContentUpdateEventArgs(null));
        }

	    /// <summary>
	    /// Payload is wire id, a flag asking for content, and whether the content should arrive as
	    /// a later event; an error reply throws through SendMessageAndThrowIfError.
	    /// </summary>
	    private Message SendGetContentMessage(bool contentByEvent)
	    {
            InteractionsManager.Session.CheckSession();
	        Message request = InteractionsManager.Session.CreateMessage(InteractionsRequestType.GetEmailContent);
            request.Payload.Writer
                .Write(_InteractionId.WireId)
                .Write(true) // always return content
                .Write(contentByEvent);
	        return InteractionsManager.Session.SendMessageAndThrowIfError(request);
	    }

	    /// <summary>
	    /// The reply carries no content to parse here; the content arrives later in
	    /// HandleEmailContentUpdated, which fills the cache and notifies watchers.
	    /// </summary>
	    private Action StartWatchingWithContentEvent()
	    {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    TraceTopics.Interactions.status("Invoked.");

                    SendGetContentMessage(true);
                    return null;
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        protected override Action StartWatchingImpl(AttributeKey[] attributeKeys)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    TraceTopics.Interactions.status("Invoked.");

                    // Always returns content
                    var message = SendGetContentMessage(false);

                    // Always parse the content the same way regardless of what the server sent
                    lock (_SyncRoot)
                    {
                        // ParseEmailContent returns null when parsing fails, so the cache can be
                        // left empty after a successful request.
                        _EmailContent = ParseEmailContent(message.Payload.Reader);
                    }

                    return null;
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
		}

        protected override Action StartWatchingWithEventImpl(AttributeKey[] attributeKeys)
        {
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    TraceTopics.Interactions.status("Invoked.");

                    // Newer servers push the content, so no notification is raised here; the push
                    // handler raises it.
                    if (SupportsContentEvent)
                    {
                        return StartWatchingWithContentEvent();
                    }

                    // start watching and update email content
                    var ret = StartWatchingImpl(attributeKeys);
                    // The synchronous path has already filled the cache, so watchers are told now.
                    NotifyContentUpdated(new EmailContentUpdateEventArgs(null));
                    return ret;
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    // Watchers receive the failure in the event arguments before it is rethrown to
                    // the caller.
                    NotifyContentUpdated(new EmailContentUpdateEventArgs(ex));
                    throw;
                }
            }
        }

		/// <summary>
		/// Expected payload: an XML string, an Int32 count, then that many pairs of content type
		/// and body. A text/plain item (any case) becomes the plain body, a later one replacing an
		/// earlier one; each other type is appended to the rich list in arrival order. With a count
		/// of 0 the plain body is an empty XmlEmailBody and the list is empty. Any exception is
		/// traced and swallowed, and the result is null.
		/// </summary>
		public EmailContent ParseEmailContent(NotifierReader reader)
		{
			EmailContent emailContent = null;
			try
			{
			    string xmlString = reader.ReadString();
			    var numContentItems = reader.ReadInt32();
			    XmlEmailBody plainText = new XmlEmailBody();
                List<XmlEmailBody> richText = new List<XmlEmailBody>();
				for (int i = 0; i < numContentItems; i++)
				{
					string contentType = reader.ReadString();
					string content = reader.ReadString();
					XmlEmailBody body = new XmlEmailBody { ContentType = contentType, Body = content };

					if (contentType.Equals("text/plain", StringComparison.OrdinalIgnoreCase))
					{
					    plainText = body;
					}
					else
					{
						richText.Add(body);						
					}
				}

				emailContent = new EmailContent(_InteractionId);
				emailContent.LoadFromXmlString(xmlString, plainText, richText, InteractionsManager.Session);
			}
			catch (Exception e)
			{
				TraceTopics.Interactions.exception(e);
			}

            return emailContent;
		}

        /// <summary>
        /// Content does not depend on which attributes are watched, so there is nothing to send.
        /// </summary>
        protected override Action ChangeWatchedAttributesImpl(AttributeKey[] attributeKeys, bool removeOnly)
		{
            return null;
		}

		protected override void StopWatchingImpl()
		{
            try
            {
                // A disconnected session gets no request; the finally block still clears the
                // cache.
                if (InteractionsManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return;
                }

                TraceTopics.Interactions.status("Invoked.");

                // Same request type as the fetch, with the content flag set to false to end
                // content delivery for this interaction.
                Message request = InteractionsManager.Session.CreateMessage(InteractionsRequestType.GetEmailContent);
                request.Payload.Writer
                    .Write(_InteractionId.WireId)
                    .Write(false); // not always return content

                InteractionsManager.Session.SendMessageAndThrowIfError(request);
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
            finally
            {
                // Runs on every exit, including the early return and a failed request, so no stale
                // content outlives the watch.
                lock (_SyncRoot)
                {
                    _EmailContent = null;
                }
            }
		}

        /// <summary>
        /// Pushes edited content to the server. Null content is rejected, and the session is
        /// checked before the message is built.
        /// </summary>
        public void SaveContent(EmailContent emailContent)
        {
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(emailContent, "emailContent");
                    InteractionsManager.Session.CheckSession();
                    Message request = InteractionsManager.Session.CreateMessage(InteractionsRequestType.SetEmailContent);
                    // The passed content is written to the request.
                    WriteEmailToStream(request.Payload.Writer, emailContent);
                    InteractionsManager.Session.SendMessageAndThrowIfError(request);
                }
                catch (Exception exc)
                {
                    TraceTopics.Interactions.exception(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// The wire id must come before the serialized content to match the SetEmailContent layout.
        /// </summary>
        private void WriteEmailToStream(NotifierWriter writer, EmailContent emailContent)
        {
            writer.Write(InteractionId.WireId);
            emailContent.WriteToStream(writer, InteractionsManager.Session);
        }

        private void NotifyContentUpdated(EmailContentUpdateEventArgs e)
        {
            // All watchers receive the same event arguments instance.
            var watchers = GetManagedWatchersCopy<EmailInteraction>();
            Array.ForEach(watchers, emailInteraction => emailInteraction.OnEmailContentUpdated(e));
        }

        internal void HandleEmailContentUpdated(Message message)
        {
            TraceTopics.Interactions.status("Invoked.");
            try
            {
                NotifierReader reader = message.Payload.Reader;

                int errNum;
                string errString;
                // The error block comes before the content; a negative number means the server
                // could not supply it, and the cached content is then left unchanged.
                StreamErrorInformation.ReadLastError(reader, out errNum, out errString, true);
                if (errNum < 0)
                {
                    var exception = new IceLibException(errString);
                    TraceTopics.Interactions.exception(exception);
                    NotifyContentUpdated(new EmailContentUpdateEventArgs(exception));
                    return;
                }

				var content = ParseEmailContent(reader);

                lock (_SyncRoot)
                {
                    // A new parse would lose the ReadOnly setting held on the cached instance, so
                    // it is copied over when both exist.
                    if (_EmailContent != null && content != null)
                    {
                        // if there is exist value, use it
                        content.ReadOnly = _EmailContent.ReadOnly;
                    }

                    // A failed parse (null) also replaces, and so clears, the cached content.
                    _EmailContent = content;
                }

                NotifyContentUpdated(new EmailContentUpdateEventArgs(null));
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike GetEmailContentOrDefault, this ignores the watch count and only checks the field.
        /// </summary>
        internal bool HasEmailContent()
        {
            bool hasEmailContent;
            lock (_SyncRoot)
            {
                hasEmailContent = (_EmailContent != null);
            }

            return hasEmailContent;
        }
	}
}
