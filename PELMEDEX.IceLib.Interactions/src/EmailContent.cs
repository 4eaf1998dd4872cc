using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using PELMEDEX.Collections;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Xml;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>Class encapsulating email interaction content.</summary>
	public class EmailContent
	{
		/// <summary>Provides serialization for this class.</summary>
		static readonly XmlSerializer _Serializer;

		/// <summary>
		/// Runs once per process; the serializer is shared by every instance, so handlers added
		/// here log unknown XML nodes and attributes for all deserializations instead of failing
		/// them.
		/// </summary>
		static EmailContent()
		{
			_Serializer = new XmlEmailMessageSerializer();
			_Serializer.UnknownNode += (sender, e) => TraceTopics.Interactions.error("Name={}, Text={}", e.Name, e.Text);
			_Serializer.UnknownAttribute += (sender, e) => TraceTopics.Interactions.error("Name={}, Value={}", e.Attr.Name, e.Attr.Value);
		}
		readonly InteractionId _InteractionId;
		DateTime _DateReceived = DateTime.Now;
		string _Subject;
		string _Body;
		EmailAddress _Sender;
		Collection<EmailAddress> _ToRecipients;
		Collection<EmailAddress> _CcRecipients;
		Collection<EmailAddress> _BccRecipients;
		Collection<EmailAddress> _ReplyToRecipients;
		Collection<EmailFileAttachment> _FileAttachments;
		Collection<EmailMessageAttachment> _MessageAttachments;
		Collection<EmailBody> _Bodies;
		EmailEncryptionCertificate _EncryptionCertificate;
		EmailSignatureCertificate[] _SignatureCertificates;

		/// <summary>Gets or sets a flag indicating if the object is read-only.</summary>
		internal bool ReadOnly { get; set; }

		/// <summary>Constructor that is used for an email interaction that is
		/// going to be received from IC server.</summary>
		/// <param name="interactionId">The ID of the interaction this content is associated with.</param>
		internal EmailContent(InteractionId interactionId)
		{
			// Content received from the server starts read-only, so setters throw and the list
			// properties hand out read-only wrappers. Collections stay null until LoadFromXmlClass
			// runs.
			_InteractionId = interactionId;
			ReadOnly = true;
		}

		/// <summary>Constructor that is used for an email interaction that is
		/// going to be sent to IC server.
		/// This will initialize the Collections for you and also initialize your properties
		/// to empty values.</summary>
		public EmailContent()
		{
			// Every collection is created here so Equals, SaveToXmlClass and CloneForResponse can
			// enumerate them. The encryption certificate and signature array still stay null on
			// this path.
			_Sender = new EmailAddress(string.Empty, string.Empty);
			_ToRecipients = new Collection<EmailAddress>();
			_CcRecipients = new Collection<EmailAddress>();
			_BccRecipients = new Collection<EmailAddress>();
			_ReplyToRecipients = new Collection<EmailAddress>();
			_FileAttachments = new Collection<EmailFileAttachment>();
			_MessageAttachments = new Collection<EmailMessageAttachment>();
			_Bodies = new Collection<EmailBody>();
			_Body = string.Empty;
			ReadOnly = false;
		}

		/// <summary>Gets the interaction id for the interaction this content is
		/// for. null if this is a brand new object that was constructed without the
		/// constructor that takes an interactionId.</summary>
		public InteractionId InteractionId { get { return _InteractionId; } }

		/// <summary>Gets or sets the subject for the email.</summary>
		public string Subject
		{
			get { return _Subject; }
			set
			{
				ReadOnlyCheck();
				_Subject = value;
			}
		}

		/// <summary>Gets or sets the body of the email (the plain text body).</summary>
		public string Body
		{
			get { return _Body; }
			set
			{
				ReadOnlyCheck();
				_Body = value;
			}
		}

		/// <summary>Gets an enumerable list of all bodies in this email.</summary>
		public IList<EmailBody> Bodies { get { return ToPublicCollection(_Bodies); } }

		/// <summary>Gets or sets the sender of this email.</summary>
		public EmailAddress Sender
		{
			get { return _Sender; }
			set
			{
				ReadOnlyCheck();
				_Sender = value;
			}
		}

		/// <summary>Gets an enumerable list of all to recipients.</summary>
		public IList<EmailAddress> ToRecipients { get { return ToPublicCollection(_ToRecipients); } }

		/// <summary>Gets an enumerable list of all cc recipients.</summary>
		public IList<EmailAddress> CcRecipients { get { return ToPublicCollection(_CcRecipients); } }

		/// <summary>Gets an enumerable list of all bcc recipients.</summary>
		public IList<EmailAddress> BccRecipients { get { return ToPublicCollection(_BccRecipients); } }

		/// <summary>Gets an enumerable list of all reply-to recipients.</summary>
		public IList<EmailAddress> ReplyToRecipients { get { return ToPublicCollection(_ReplyToRecipients); } }

		/// <summary>Gets an enumerable list of all normal file attachments.</summary>
		public IList<EmailFileAttachment> FileAttachments
		{
			get { return new ReadOnlyCollection<EmailFileAttachment>(_FileAttachments); }
		}

		/// <summary>Gets an enumerable list of all forwarded message file attachments.</summary>
		public IList<EmailMessageAttachment> MessageAttachments
		{
			get { return new ReadOnlyCollection<EmailMessageAttachment>(_MessageAttachments); }
		}

		/// <summary>Gets email encryption certificate. Can be null.</summary>
		public EmailEncryptionCertificate EncryptionCertificate
		{
			get { return _EncryptionCertificate; }
		}

		/// <summary>Gets email digital signatures. The list will be empty if there are no signatures</summary>
		public IList<EmailSignatureCertificate> DigitalSignatures
		{
			// Null signatures (never loaded) are shown as an empty list rather than null.
			get { return new ReadOnlyCollection<EmailSignatureCertificate>(_SignatureCertificates ?? new EmailSignatureCertificate[0]); }
		}

		/// <summary>When the email was received.</summary>
		public DateTime DateReceived
		{
			get { return _DateReceived; }
		}

		/// <summary>Override of the <see cref="Object.Equals"/> method.</summary>
		/// <param name="obj">The object to compare this one to.</param>
		/// <returns>True if they are the same; false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			var cmpTo = obj as EmailContent;
			if (cmpTo == null)
			{
				return false;
			}

			// Counts are checked first so the element checks below can index the other side's
			// lists by position. The encryption certificate and signature array may be null on
			// either object; a null signature array counts as empty.
			if (cmpTo._InteractionId != _InteractionId ||
				cmpTo._Subject != _Subject ||
				cmpTo._Body != _Body ||
				!cmpTo._Sender.Equals(_Sender) ||
				cmpTo._Bodies.Count != _Bodies.Count ||
				cmpTo._ToRecipients.Count != _ToRecipients.Count ||
				cmpTo._CcRecipients.Count != _CcRecipients.Count ||
				cmpTo._BccRecipients.Count != _BccRecipients.Count ||
				cmpTo._ReplyToRecipients.Count != _ReplyToRecipients.Count ||
				cmpTo._FileAttachments.Count != _FileAttachments.Count ||
				!Equals(cmpTo._EncryptionCertificate, _EncryptionCertificate) ||
				cmpTo.DigitalSignatures.Count != DigitalSignatures.Count ||
				cmpTo._MessageAttachments.Count != _MessageAttachments.Count ||
				cmpTo._DateReceived != _DateReceived)
			{
				return false;
			}

			// Recipients and bodies are matched as sets through Contains, so order does not
			// matter. Attachments and signatures below are matched by position, so order does.
			if (cmpTo._Bodies.Any(emailBody => !_Bodies.Contains(emailBody)))
			{
				return false;
			}
			if (cmpTo._ToRecipients.Any(emailAddress => !_ToRecipients.Contains(emailAddress)))
			{
				return false;
			}
			if (cmpTo._CcRecipients.Any(emailAddress => !_CcRecipients.Contains(emailAddress)))
			{
				return false;
			}
			if (cmpTo._BccRecipients.Any(emailAddress => !_BccRecipients.Contains(emailAddress)))
			{
				return false;
			}
			if (cmpTo._ReplyToRecipients.Any(emailAddress => !_ReplyToRecipients.Contains(emailAddress)))
			{
				return false;
			}
			if (cmpTo._FileAttachments.Where((t, index) => !t.Equals(_FileAttachments[index])).Any())
			{
				return false;
			}
			if (cmpTo._MessageAttachments.Where((t, index) => !t.Equals(_MessageAttachments[index])).Any())
			{
				return false;
			}
			var signatures = DigitalSignatures;
			return !cmpTo.DigitalSignatures.Where((t, index) => !t.Equals(signatures[index])).Any();
		}

		/// <summary>Override of the <see cref="Object.GetHashCode"/> method.</summary>
		/// <returns>The calculated hash code.</returns>
		public override int GetHashCode()
		{
			// Two contents with the same interaction id hash alike. Without an id, null subject
			// and body hash the same as empty strings.
			if (_InteractionId != null)
			{
				return _InteractionId.GetHashCode();
			}

			var subject = _Subject ?? string.Empty;
			var body = _Body ?? string.Empty;
			return subject.GetHashCode() ^ body.GetHashCode();
		}

		/// <summary>
		/// Replaces every field with the server's message, and Bodies, Signatures and the recipient
		/// and attachment arrays must be non-null. The setters are bypassed, so this works on
		/// read-only content.
		/// </summary>
		internal void LoadFromXmlClass(XmlEmailMessage xmlEmailMessage, Session session)
		{
			using (TraceTopics.Interactions.scope())
			{
				_Subject = xmlEmailMessage.Subject.Subject;
				_Body = xmlEmailMessage.Body.Body;
				_DateReceived = session.UtcStringToLocalTime(xmlEmailMessage.DateReceived.ReceiveTime);

				_Sender = new EmailAddress(xmlEmailMessage.Sender.Address, xmlEmailMessage.Sender.Name);

				_Bodies = new Collection<EmailBody>();
				foreach (var body in xmlEmailMessage.Bodies)
				{
					_Bodies.Add(new EmailBody(body.ContentType, body.Body));
				}

				_ToRecipients = new Collection<EmailAddress>();
				foreach (var recipient in xmlEmailMessage.ToRecipients)
				{
					_ToRecipients.Add(new EmailAddress(recipient.Address, recipient.Name));
				}

				_CcRecipients = new Collection<EmailAddress>();
				foreach (var recipient in xmlEmailMessage.CcRecipients)
				{
					_CcRecipients.Add(new EmailAddress(recipient.Address, recipient.Name));
				}

				_BccRecipients = new Collection<EmailAddress>();
				foreach (var recipient in xmlEmailMessage.BccRecipients)
				{
					_BccRecipients.Add(new EmailAddress(recipient.Address, recipient.Name));
				}

				_ReplyToRecipients = new Collection<EmailAddress>();
				foreach (var recipient in xmlEmailMessage.ReplyToRecipients)
				{
					_ReplyToRecipients.Add(new EmailAddress(recipient.Address, recipient.Name));
				}

				_FileAttachments = new Collection<EmailFileAttachment>();
				foreach (var fileAttachment in xmlEmailMessage.FileAttachments)
				{
					// The wire id is text. A non-numeric value throws a FormatException here and
					// leaves the content partly loaded.
					var id = Convert.ToInt32(fileAttachment.Id, CultureInfo.InvariantCulture);
					_FileAttachments.Add(new EmailFileAttachment(id, fileAttachment.Name, fileAttachment.ContentId, fileAttachment.Cookie));
				}

				_MessageAttachments = new Collection<EmailMessageAttachment>();
				foreach (var emailMessageAttachment in xmlEmailMessage.MessageAttachments)
				{
					_MessageAttachments.Add(new EmailMessageAttachment(emailMessageAttachment.Cookie, emailMessageAttachment.Subject));
				}

				_EncryptionCertificate = new EmailEncryptionCertificate(xmlEmailMessage.EncryptionInfo);

				// The array is sized from Signatures, so the loop fills every slot exactly once.
				_SignatureCertificates = new EmailSignatureCertificate[xmlEmailMessage.Signatures.Length];

				var iIdx = 0;
				foreach (var signature in xmlEmailMessage.Signatures)
				{
					_SignatureCertificates[iIdx++] = new EmailSignatureCertificate(signature);
				}
			}
		}

		/// <summary>
		/// The plain body and other bodies travel separately from the XML and are attached after
		/// deserializing. Every failure is logged and swallowed, leaving the content unchanged or
		/// only partly loaded.
		/// </summary>
		internal void LoadFromXmlString(string xmlData, XmlEmailBody plainTextBody, IList<XmlEmailBody> bodies, Session session)
		{
			try
			{
				using (var stringReader = new XmlSanitizingStringReader(xmlData))
				{
					try
					{
						var xmlEmail = (XmlEmailMessage)_Serializer.Deserialize(stringReader);
						xmlEmail.Body = plainTextBody;
						xmlEmail.Bodies = bodies.ToArray();
						LoadFromXmlClass(xmlEmail, session);
					}
					catch (Exception e)
					{
						TraceTopics.Interactions.exception(e, "Deserializing");
					}
				}
			}
			catch (Exception e)
			{
				TraceTopics.Interactions.exception(e);
			}
		}

		internal XmlEmailMessage SaveToXmlClass(Session session)
		{
			using (TraceTopics.Interactions.scope())
			{
				// "0" is sent as the entity id for content that has no interaction yet. Bodies,
				// certificates and signatures are not put into the XML; WriteToStream sends the
				// bodies separately.
				var xmlEmail = new XmlEmailMessage
					{
						EntityId = _InteractionId == null ? "0" : _InteractionId.WireId.ToString(),
						Subject = new XmlEmailSubject { Subject = _Subject },
						Sender = new XmlEmailRecipient { Address = _Sender.Address, Name = _Sender.DisplayName },
						DateReceived = new XmlEmailReceiveTime { ReceiveTime = session.LocalTimeToUtcString(DateReceived) },
						ToRecipientList = new XmlEmailRecipientArrayList()
					};

				foreach (var curEmailAddress in _ToRecipients)
				{
					var xmlNew = new XmlEmailRecipient { Address = curEmailAddress.Address, Name = curEmailAddress.DisplayName };
					xmlEmail.ToRecipientList.Add(xmlNew);
				}

				xmlEmail.CcRecipientList = new XmlEmailRecipientArrayList();
				foreach (var curEmailAddress in _CcRecipients)
				{
					var xmlNew = new XmlEmailRecipient { Address = curEmailAddress.Address, Name = curEmailAddress.DisplayName };
					xmlEmail.CcRecipientList.Add(xmlNew);
				}

				xmlEmail.BccRecipientList = new XmlEmailRecipientArrayList();
				foreach (var curEmailAddress in _BccRecipients)
				{
					var xmlNew = new XmlEmailRecipient { Address = curEmailAddress.Address, Name = curEmailAddress.DisplayName };
					xmlEmail.BccRecipientList.Add(xmlNew);
				}

				xmlEmail.ReplyToRecipientList = new XmlEmailRecipientArrayList();
				foreach (var curEmailAddress in _ReplyToRecipients)
				{
					var xmlNew = new XmlEmailRecipient { Address = curEmailAddress.Address, Name = curEmailAddress.DisplayName };
					xmlEmail.ReplyToRecipientList.Add(xmlNew);
				}

				xmlEmail.FileAttachmentList = new XmlEmailFileAttachmentArrayList();
				foreach (var curFileAttachment in _FileAttachments)
				{
					var xmlNew = new XmlEmailFileAttachment
						{
						    Id = curFileAttachment.Id.ToString(), 
                            Name = curFileAttachment.Name, 
                            ContentId = curFileAttachment.ContentId, 
                            Cookie = curFileAttachment.Cookie
                        };
					xmlEmail.FileAttachmentList.Add(xmlNew);
				}

				xmlEmail.MessageAttachmentList = new XmlEmailMessageAttachmentArrayList();
				xmlEmail.MessageAttachmentList.AddRange(
					_MessageAttachments.Select(emailAttachment => new XmlEmailMessageAttachment 
                        { Cookie = emailAttachment.Cookie, Subject = emailAttachment.Subject }));

				return xmlEmail;
			}
		}

		/// <summary>
		/// Returns an empty string if anything fails. If only serialization fails, whatever the
		/// writer already wrote is still returned.
		/// </summary>
		internal string SaveToXmlString(Session session)
		{
			var serializedData = string.Empty;
			try
			{
				using (var stream = new MemoryStream())
				{
					using (var xmlTextWriter = new XmlTextWriter(stream, Encoding.UTF8))
					{
						try
						{
							var xmlEmail = SaveToXmlClass(session);
							_Serializer.Serialize(xmlTextWriter, xmlEmail);
						}
						catch (Exception e)
						{
							TraceTopics.Interactions.exception(e, "Serializing");
						}

						// Get the stream data
						stream.Seek(0, SeekOrigin.Begin);
						using (var reader = new StreamReader(stream, Encoding.UTF8))
						{
							serializedData = reader.ReadToEnd();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceTopics.Interactions.exception(e);
			}

			return serializedData;
		}

		internal void WriteToStream(NotifierWriter writer, Session session)
		{
			// This is the main xml.
			var mainXml = SaveToXmlString(session);
			// The count is one more than Bodies because the plain-text body is written first as
			// its own "text/plain" entry. Null bodies are sent as empty strings after byte order
			// marks are removed.
			writer.Write(mainXml).Write(Bodies.Count + 1);

			// This is for the plain text body
			writer.Write("text/plain").Write(StringHelper.RemoveByteOrderMarks(Body) ?? string.Empty);

			// Anything else in the bodies.
			foreach (var body in Bodies)
			{
				writer.Write(body.ContentType).Write(StringHelper.RemoveByteOrderMarks(body.Content) ?? string.Empty);
			}
		}

		/// <summary>Clones this object to be used for sending a response to the email.</summary>
		/// <param name="attachmentType">What kind of attachemnts to copy over.</param>
		/// <returns>The <see cref="EmailContent"/> object with these attributes in it.</returns>
		public EmailContent CloneForResponse(EmailCloneAttachmentType attachmentType)
		{
			// InLineOnly keeps just the attachments flagged inline. Any other value, including
			// undefined enum values, copies no file attachments.
			Collection<EmailFileAttachment> fileCollection;
			switch (attachmentType)
			{
				case EmailCloneAttachmentType.AllAttachments:
					fileCollection = new Collection<EmailFileAttachment>(_FileAttachments);
					break;
				case EmailCloneAttachmentType.InLineOnly:
					fileCollection = new Collection<EmailFileAttachment>(_FileAttachments.Where(obj => obj.HasInlineAttachment).ToList());
					break;
				default:
					fileCollection = new Collection<EmailFileAttachment>();
					break;
			}

			// New lists are made so the reply can be edited without changing this content. The
			// items in them are still the same objects.
			var toColl = new Collection<EmailAddress>();
			var ccColl = new Collection<EmailAddress>();
			var bccColl = new Collection<EmailAddress>();
			var replyColl = new Collection<EmailAddress>();
			var bodyColl = new Collection<EmailBody>();

			toColl.AddRange(_ToRecipients);
			ccColl.AddRange(_CcRecipients);
			bccColl.AddRange(_BccRecipients);
			replyColl.AddRange(_ReplyToRecipients);
			bodyColl.AddRange(_Bodies);
			// The reply has no interaction id and is writable. Its DateReceived is reset to the
			// moment it is built.
			return new EmailContent
			{
				_Subject = _Subject,
				_Body = _Body,
				_Sender = _Sender,
				_Bodies = bodyColl,
				_ToRecipients = toColl,
				_CcRecipients = ccColl,
				_BccRecipients = bccColl,
				_ReplyToRecipients = replyColl,
				_FileAttachments = fileCollection,
				_EncryptionCertificate = _EncryptionCertificate,
				_SignatureCertificates = _SignatureCertificates == null ? null : _SignatureCertificates.Clone() as EmailSignatureCertificate[],
				_MessageAttachments = new Collection<EmailMessageAttachment>(_MessageAttachments),
				ReadOnly = false
			};
		}

		void ReadOnlyCheck()
		{
			if (ReadOnly)
			{
				throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("READONLY_PROPERTY"));
			}
		}

		/// <summary>
		/// Writable content returns its own list, so callers can add to it directly. Read-only
		/// content returns a wrapper, and a null list becomes an empty one.
		/// </summary>
		IList<TCollectionType> ToPublicCollection<TCollectionType>(IList<TCollectionType> source)
		{
			if (!ReadOnly)
			{
				return source;
			}
			if (source == null)
			{
				source = new List<TCollectionType>();
			}
			return new ReadOnlyCollection<TCollectionType>(source);
		}
	}
}
