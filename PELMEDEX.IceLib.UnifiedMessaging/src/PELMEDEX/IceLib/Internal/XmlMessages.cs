/*
 * These types model fax and voicemail reports as XML. A root list holds messages, and each message
 * holds string and int attributes plus lists of recipients and attachments. Each public array
 * property is a view over an internal `List` subclass. Its getter returns a fresh array, or null
 * when the list is empty so the element is left out, and its setter clears and refills the list.
 * The hand-written writer walks the same shape: `Write7`/`Write8` start the document,
 * `Write5`/`Write6` write the list, `Write4` writes each message, and `Write2`/`Write3` write its
 * recipients and attachments.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Internal
{
	/// <summary>
	/// Represents a Unified Messaging Fax.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("fax-report")]
	[System.SerializableAttribute()]
	public class XmlFaxList
	{
		/// <summary>
		/// Backing store read by both `Messages` and `AllMessages`; it starts empty, so callers can
		/// add to it without a null check.
		/// </summary>
		internal XmlMessageArrayList MessageList = new XmlMessageArrayList();

		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("msg", typeof(XmlMessage))]
		[System.Xml.Serialization.XmlArray("msgs")]
		public XmlMessage[] Messages
		{
			get
			{
				// An empty list yields null rather than an empty array, so no `<msgs>` element is
				// written. For example, a report with zero messages serializes as a bare
				// `<fax-report />`, and `Write5_XmlFaxList` applies the same null check.
				return ((MessageList.Count == 0) ? null : AllMessages);
			}

			set {
				// Clearing first makes assignment replace the contents rather than append to them;
				// assigning null leaves the list empty.
				MessageList.Clear();
				if (value != null) {
					MessageList.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Returns a readonly copy of the messages list.
		/// </summary>
		public XmlMessage[] AllMessages
		{
			get
			{
				// `ToArray` builds a new array on each call, so resizing or overwriting the
				// returned array does not change `MessageList`, though the message objects
				// themselves are shared.
				return MessageList.ToArray();
			}
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Voicemail.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("voicemail-report")]
	[System.SerializableAttribute()]
	public class XmlVoicemailList
	{
		/// <summary>
		/// Same backing-list arrangement as `XmlFaxList`, under a `voicemail-report` root.
		/// </summary>
		internal XmlMessageArrayList MessageList = new XmlMessageArrayList();

		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("msg", typeof(XmlMessage))]
		[System.Xml.Serialization.XmlArray("msgs")]
		public XmlMessage[] Messages
		{
			get
			{
				// Null when empty, so `Write6_XmlVoicemailList` omits `<msgs>`.
				return ((MessageList.Count == 0) ? null : AllMessages);
			}

			set {
				// Replaces the contents instead of appending; null empties the list.
				MessageList.Clear();
				if (value != null) {
					MessageList.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Returns a readonly copy of the messages list.
		/// </summary>
		public XmlMessage[] AllMessages
		{
			get
			{
				return MessageList.ToArray();
			}
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Notification.
	/// </summary>
	[System.SerializableAttribute()]
	public class XmlMessage
	{
		/// <summary>
		/// Backing lists behind `Recipients`/`Attachments`. `Equals` compares these lists directly
		/// rather than the array views, so the order of their elements matters.
		/// </summary>
		internal XmlMessageRecipientArrayList RecipientList = new XmlMessageRecipientArrayList();
		internal XmlMessageAttachmentArrayList AttachmentList = new XmlMessageAttachmentArrayList();

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("subject")]
		public string Subject;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("date-recv")]
		public string DateReceived;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("importance")]
		public int Importance;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("sensitivity")]
		public int Sensitivity;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("read-flag")]
		public int ReadFlag;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("id")]
		public string Id;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("body")]
		public string Body;

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("recipient", typeof(XmlMessageRecipient))]
		[System.Xml.Serialization.XmlArray("recipients")]
		public XmlMessageRecipient[] Recipients
		{
			get
			{
				// As with messages, an empty list serializes as no `<recipients>` element at all.
				return ((RecipientList.Count == 0) ? null : AllRecipients);
			}

			set {
				RecipientList.Clear();
				if (value != null) {
					RecipientList.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Property for serialization
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("attachment", typeof(XmlMessageAttachment))]
		[System.Xml.Serialization.XmlArray("attachments")]
		public XmlMessageAttachment[] Attachments
		{
			get
			{
				// An empty attachment list gives null, so `<attachments>` is omitted.
				return ((AttachmentList.Count == 0) ? null : AllAttachments);
			}

			set {
				AttachmentList.Clear();
				if (value != null) {
					AttachmentList.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Returns a readonly copy of the recipients list.
		/// </summary>
		public XmlMessageRecipient[] AllRecipients
		{
			get
			{
				return RecipientList.ToArray();
			}
		}

		/// <summary>
		/// Returns a readonly copy of the attachments list.
		/// </summary>
		public XmlMessageAttachment[] AllAttachments
		{
			get
			{
				return AttachmentList.ToArray();
			}
		}

		/// <summary>
		/// Equals override
		/// </summary>
		public override bool Equals(object obj)
		{
			try
			{
				// The `as` cast gives null for a null argument or any other type, which falls
				// through to `return false`.
				XmlMessage sv = obj as XmlMessage;

				if (sv != null)
				{
					// String `!=` compares by value, and two null strings count as equal. All
					// seven scalar fields must match before the lists are checked.
					if (sv.Id != Id ||
						sv.Subject != Subject ||
						sv.DateReceived != DateReceived ||
						sv.Importance != Importance ||
						sv.Sensitivity != Sensitivity ||
						sv.ReadFlag != ReadFlag ||
						sv.Body != Body)
					{
						return false;
					}

					// Delegates to the list's own `Equals`, which compares recipients position by
					// position, so the same recipients in a different order are not equal.
					if (!RecipientList.Equals(sv.RecipientList))
					{
						return false;
					}

					if (!AttachmentList.Equals(sv.AttachmentList))
					{
						return false;
					}

					return true;
				}

				return false;
			}
			catch (System.Exception)
			{
				// Any exception thrown while comparing is swallowed and reported as "not equal"
				// instead of reaching the caller.
				return false;
			}
		}

		/// <summary>
		/// GetHashCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Notifications.
	/// </summary>
	[System.Xml.Serialization.XmlInclude(typeof(XmlMessage))]
	internal class XmlMessageArrayList : List<XmlMessage>
	{
		/// <summary>
		/// Hidden constructor for internal use.
		/// </summary>
		internal XmlMessageArrayList() { }
	}

	/// <summary>
	/// Represents a Unified Messaging Recipient
	/// </summary>
	[System.SerializableAttribute()]
	public class XmlMessageRecipient
	{
		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("type")]
		public string Type;
		
		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name;

		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("addr")]
		public string Address;

		/// <summary>
		/// Equals override
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null argument or another type makes `mr` null and the result false.
			XmlMessageRecipient mr = obj as XmlMessageRecipient;

			if (mr != null)
			{
				// All three fields must match; a field that is null on both sides counts as
				// matching.
				return (this.Type == mr.Type &&
					this.Name == mr.Name &&
					this.Address == mr.Address);
			}

			return false;
		}

		/// <summary>
		/// GetHashCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Recipients.
	/// </summary>
	[System.Xml.Serialization.XmlInclude(typeof(XmlMessageRecipient))]
	internal class XmlMessageRecipientArrayList : List<XmlMessageRecipient>
	{
		/// <summary>
		/// Hidden constructor for internal use.
		/// </summary>
		internal XmlMessageRecipientArrayList() { }

		/// <summary>
		/// Equals override
		/// </summary>
		public override bool Equals(object obj)
		{
			XmlMessageRecipientArrayList sv = obj as XmlMessageRecipientArrayList;

			if (sv != null)
			{
				// The count check runs first, so the loop below can index `sv[i]` without going
				// past its end.
				if (this.Count != sv.Count) { return false; }

				for (int i = 0; i < this.Count; i++)
				{
					XmlMessageRecipient mimeVal = this[i];
					XmlMessageRecipient svVal = sv[i];

					// Compares element by element at the same index. For example, [A, B] against
					// [B, A] fails at i = 0.
					if (!svVal.Equals(mimeVal))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// GetHashCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Attachment.
	/// </summary>
	[System.SerializableAttribute()]
	public class XmlMessageAttachment
	{
		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name;

		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("id")]
		public string Id;

		/// <summary>
		/// Property for serialization.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("download-location")]
		public string DownloadLocation;

		/// <summary>
		/// Equals override
		/// </summary>
		public override bool Equals(object obj)
		{
			XmlMessageAttachment ma = obj as XmlMessageAttachment;

			if (ma != null)
			{
				return (
					this.Name == ma.Name &&
					this.Id == ma.Id &&
					this.DownloadLocation == ma.DownloadLocation);
			}

			return false;
		}

		/// <summary>
		/// GetHashCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a Unified Messaging Attachments.
	/// </summary>
	[System.Xml.Serialization.XmlInclude(typeof(XmlMessageAttachment))]
	internal class XmlMessageAttachmentArrayList : List<XmlMessageAttachment>
	{
		/// <summary>
		/// Hidden constructor for internal use.
		/// </summary>
		internal XmlMessageAttachmentArrayList() { }

		/// <summary>
		/// Equals override
		/// </summary>
		public override bool Equals(object obj)
		{
			XmlMessageAttachmentArrayList sv = obj as XmlMessageAttachmentArrayList;

			if (sv != null)
			{
				// Unequal counts return early, keeping `sv[i]` in range during the loop.
				if (this.Count != sv.Count) { return false; }

				for (int i = 0; i < this.Count; i++)
				{
					XmlMessageAttachment mimeVal = this[i];
					XmlMessageAttachment svVal = sv[i];

					// Order-sensitive comparison via `XmlMessageAttachment.Equals`, matching name,
					// id and download location at each index.
					if (!svVal.Equals(mimeVal))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// GetHashCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Core serializer
	/// </summary>
	internal class XmlSerializationWriter11323482341 : System.Xml.Serialization.XmlSerializationWriter
	{
		/// <summary>
		/// Write7
		/// </summary>
		public void Write7_faxreport(object o)
		{
			// Entry point for a fax report: begins the document and, for a null argument, writes a
			// nil `fax-report` element and stops.
			WriteStartDocument();
			if (o == null)
			{
				WriteNullTagLiteral(@"fax-report", @"");
				return;
			}
			TopLevelElement();
			// `isNullable` true and `needType` false: the object must be exactly `XmlFaxList`, and
			// no xsi:type attribute is written.
			Write5_XmlFaxList(@"fax-report", @"", ((XmlFaxList)o), true, false);
		}

		/// <summary>
		/// Write8
		/// </summary>
		public void Write8_voicemailreport(object o)
		{
			// Voicemail counterpart of `Write7_faxreport`, using the `voicemail-report` root name.
			WriteStartDocument();
			if (o == null)
			{
				WriteNullTagLiteral(@"voicemail-report", @"");
				return;
			}
			TopLevelElement();
			Write6_XmlVoicemailList(@"voicemail-report", @"", ((XmlVoicemailList)o), true, false);
		}

		/// <summary>
		/// `n`/`ns` give the element name and namespace. `isNullable` decides whether a null object
		/// becomes a nil element or writes nothing. `needType` false demands the exact type and
		/// suppresses xsi:type.
		/// </summary>
		private void Write6_XmlVoicemailList(string n, string ns, XmlVoicemailList o, bool isNullable, bool needType)
		{
			if ((object)o == null)
			{
				if (isNullable)
					WriteNullTagLiteral(n, ns);
				return;
			}

			if (!needType)
			{
				System.Type t = o.GetType();
				// A subclass instance is rejected with `CreateUnknownTypeException`, because this
				// writer only knows the layout of `XmlVoicemailList` itself.
				if (t != typeof(XmlVoicemailList))
					throw CreateUnknownTypeException(o);
			}

			WriteStartElement(n, ns, o, false, null);
			if (needType) WriteXsiType(@"XmlVoicemailList", @"");
			{
				// Reads through the `Messages` getter, so an empty list arrives as null and
				// `<msgs>` is skipped. Otherwise each entry goes to `Write4_XmlMessage` with
				// `isNullable` true, so a null entry becomes a nil `<msg>`.
				XmlMessage[] a = (XmlMessage[])((XmlVoicemailList)o).Messages;
				if (a != null)
				{
					WriteStartElement(@"msgs", @"", null, false);
					for (int ia = 0; ia < a.Length; ia++)
					{
						Write4_XmlMessage(@"msg", @"", ((XmlMessage)a[ia]), true, false);
					}
					WriteEndElement();
				}
			}
			WriteEndElement(o);
		}

		private void Write4_XmlMessage(string n, string ns, XmlMessage o, bool isNullable, bool needType)
		{
			if ((object)o == null)
			{
				if (isNullable)
					WriteNullTagLiteral(n, ns);
				return;
			}

			// Same exact-type rule as the list writers: a subclass of `XmlMessage` throws.
			if (!needType)
			{
				System.Type t = o.GetType();
				if (t != typeof(XmlMessage))
					throw CreateUnknownTypeException(o);
			}

			WriteStartElement(n, ns, o, false, null);
			if (needType) WriteXsiType(@"XmlMessage", @"");
			// Scalar fields become attributes in a fixed order, from subject through body, all on
			// the `<msg>` element itself.
			WriteAttribute(@"subject", @"", ((string)((XmlMessage)o).Subject));
			WriteAttribute(@"date-recv", @"", ((string)((XmlMessage)o).DateReceived));
			// Int fields go through `XmlConvert.ToString`, which is culture-invariant, and are
			// always written. For example, an unset `Importance` still appears as
			// `importance="0"`.
			WriteAttribute(@"importance", @"", System.Xml.XmlConvert.ToString((int)((XmlMessage)o).Importance));
			WriteAttribute(@"sensitivity", @"", System.Xml.XmlConvert.ToString((int)((XmlMessage)o).Sensitivity));
			WriteAttribute(@"read-flag", @"", System.Xml.XmlConvert.ToString((int)((XmlMessage)o).ReadFlag));
			WriteAttribute(@"id", @"", ((string)((XmlMessage)o).Id));
			WriteAttribute(@"body", @"", ((string)((XmlMessage)o).Body));
			{
				// Recipients are written before attachments. Each group is wrapped in its own
				// container element and omitted entirely when its getter returns null for an empty
				// list.
				XmlMessageRecipient[] a = (XmlMessageRecipient[])((XmlMessage)o).Recipients;
				if (a != null)
				{
					WriteStartElement(@"recipients", @"", null, false);
					for (int ia = 0; ia < a.Length; ia++)
					{
						Write2_XmlMessageRecipient(@"recipient", @"", ((XmlMessageRecipient)a[ia]), true, false);
					}
					WriteEndElement();
				}
			}
			{
				XmlMessageAttachment[] a = (XmlMessageAttachment[])((XmlMessage)o).Attachments;
				if (a != null)
				{
					WriteStartElement(@"attachments", @"", null, false);
					for (int ia = 0; ia < a.Length; ia++)
					{
						Write3_XmlMessageAttachment(@"attachment", @"", ((XmlMessageAttachment)a[ia]), true, false);
					}
					WriteEndElement();
				}
			}
			// Closes the `<msg>` element opened by `WriteStartElement` above, after all attributes
			// and child groups.
			WriteEndElement(o);
		}

		private void Write3_XmlMessageAttachment(string n, string ns, XmlMessageAttachment o, bool isNullable, bool needType)
		{
			if ((object)o == null)
			{
				if (isNullable)
					WriteNullTagLiteral(n, ns);
				return;
			}

			if (!needType)
			{
				System.Type t = o.GetType();
				if (t != typeof(XmlMessageAttachment))
					throw CreateUnknownTypeException(o);
			}

			// Attachments carry only attributes, so the element is opened and closed with nothing
			// nested inside.
			WriteStartElement(n, ns, o, false, null);
			if (needType) WriteXsiType(@"XmlMessageAttachment", @"");
			WriteAttribute(@"name", @"", ((string)((XmlMessageAttachment)o).Name));
			WriteAttribute(@"id", @"", ((string)((XmlMessageAttachment)o).Id));
			WriteAttribute(@"download-location", @"", ((string)((XmlMessageAttachment)o).DownloadLocation));
			WriteEndElement(o);
		}

		private void Write2_XmlMessageRecipient(string n, string ns, XmlMessageRecipient o, bool isNullable, bool needType)
		{
			if ((object)o == null)
			{
				if (isNullable)
					WriteNullTagLiteral(n, ns);
				return;
			}

			if (!needType)
			{
				System.Type t = o.GetType();
				if (t != typeof(XmlMessageRecipient))
					throw CreateUnknownTypeException(o);
			}

			WriteStartElement(n, ns, o, false, null);
			if (needType) WriteXsiType(@"XmlMessageRecipient", @"");
			// Recipient attributes are written in the order type, name, addr, matching the
			// `XmlAttribute` names on `XmlMessageRecipient`.
			WriteAttribute(@"type", @"", ((string)((XmlMessageRecipient)o).Type));
			WriteAttribute(@"name", @"", ((string)((XmlMessageRecipient)o).Name));
			WriteAttribute(@"addr", @"", ((string)((XmlMessageRecipient)o).Address));
			WriteEndElement(o);
		}

		private void Write5_XmlFaxList(string n, string ns, XmlFaxList o, bool isNullable, bool needType)
		{
			if ((object)o == null)
			{
				if (isNullable)
					WriteNullTagLiteral(n, ns);
				return;
			}

			if (!needType)
			{
				System.Type t = o.GetType();
				if (t != typeof(XmlFaxList))
					throw CreateUnknownTypeException(o);
			}

			WriteStartElement(n, ns, o, false, null);
			if (needType) WriteXsiType(@"XmlFaxList", @"");
			{
				// Mirrors `Write6_XmlVoicemailList` exactly; only the root type and xsi:type name
				// differ.
				XmlMessage[] a = (XmlMessage[])((XmlFaxList)o).Messages;
				if (a != null)
				{
					WriteStartElement(@"msgs", @"", null, false);
					for (int ia = 0; ia < a.Length; ia++)
					{
						Write4_XmlMessage(@"msg", @"", ((XmlMessage)a[ia]), true, false);
					}
					WriteEndElement();
				}
			}
			WriteEndElement(o);
		}

		/// <summary/>
		protected override void InitCallbacks()
		{
		}
	}
}
