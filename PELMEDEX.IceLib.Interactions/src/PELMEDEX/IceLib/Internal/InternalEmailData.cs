using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Optional. A single body of a message, in case the client doesn't support a sophisticated message blob.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailBody
    {
        /// <summary>
        /// The body.
        /// </summary>
        [XmlAttribute("text")]
        public string Body = string.Empty;

        /// <summary>
        /// The content type of the body.
        /// </summary>
        [XmlAttribute("content-type")]
        public string ContentType = "text/plain";

        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailBody"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Equality is by value over both attributes; a null or a different type is never
            // equal.
            XmlEmailBody body = obj as XmlEmailBody;

            if (body != null)
            {
                if ((Body == body.Body)
                    && (ContentType == body.ContentType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The hash code stays reference-based while Equals is value-based, so two equal bodies
            // can hash differently and hashed collections will not treat them as the same key.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Used to serialize an array list of <see cref="XmlEmailBody"/> objects.
    /// </summary>
    [XmlInclude(typeof(XmlEmailBody))]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is all we want for now.")]
    internal class XmlEmailBodyArrayList : List<XmlEmailBody>
    {
        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailBodyArrayList"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Only the exact list type matches, so comparing with a plain List of bodies returns
            // false even with identical items.
            XmlEmailBodyArrayList list = obj as XmlEmailBodyArrayList;

            if (list != null)
            {
                // First check that the list sizes match.
                if (Count != list.Count)
                {
                    return false;
                }

                for (int i = 0; i < Count; i++)
                {
                    XmlEmailBody item1 = this[i];
                    XmlEmailBody item2 = list[i];

                    // Now compare the contents.  Since it is an array, the order is significant.
                    if (!item2.Equals(item1))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Reference hash, so equal lists may hash differently; do not use these lists as
            // dictionary keys.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Encryption status and info
    /// </summary>
    [Serializable]
    [XmlRoot("encryption-info")]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    public class XmlEmailEncryptionInfo
    {
        /// <summary>
        /// Encryption status
        /// </summary>
        [XmlElement("enc-status")]
        public int EncryptionStatus = 255;

        /// <summary>
        /// Encryption status
        /// </summary>
        [XmlElement("enc-statustext")]
        public string EncryptionStatusText = string.Empty;

        /// <summary>
        /// Encryption mode.
        /// </summary>
        [XmlElement("algorithm")]
        public string Algorithm = string.Empty;

        /// <summary>
        /// Issuer's <see cref="XmlEmailSignature"/> object
        /// </summary>
        [XmlElement("signature")]
        public XmlEmailSignature IssuerSignature;
    }

    /// <summary>
    /// Optional. The receive time of a message.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailReceiveTime
    {
        /// <summary>
        /// The receive time of the message.
        /// </summary>
        [XmlAttribute("value")]
        public string ReceiveTime = string.Empty;
    }

    /// <summary>
    /// Optional. A single recipient of a message.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailRecipient
    {
        /// <summary>
        /// The name of the email address. This might be empty.
        /// </summary>
        [XmlAttribute("text")]
        public string Name = string.Empty;

        /// <summary>
        /// The email address.
        /// </summary>
        [XmlAttribute("address")]
        public string Address = string.Empty;

        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailRecipient"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            XmlEmailRecipient recipient = obj as XmlEmailRecipient;

            if (recipient != null)
            {
                if ((Name == recipient.Name)
                    && (Address == recipient.Address))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Used to serialize an array list of <see cref="XmlEmailRecipient"/> objects.
    /// </summary>
    [XmlInclude(typeof(XmlEmailRecipient))]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    internal class XmlEmailRecipientArrayList : List<XmlEmailRecipient>
    {
        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailRecipientArrayList"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Same order-sensitive, element-wise comparison as the body list; lists holding the
            // same recipients in a different order are not equal.
            XmlEmailRecipientArrayList list = obj as XmlEmailRecipientArrayList;

            if (list != null)
            {
                // First check that the list sizes match.
                if (Count != list.Count)
                {
                    return false;
                }

                for (int i = 0; i < Count; i++)
                {
                    XmlEmailRecipient item1 = this[i];
                    XmlEmailRecipient item2 = list[i];

                    // Now compare the contents.  Since it is an array, the order is significant.
                    if (!item2.Equals(item1))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    /// <summary>
    /// Used to serialize an array list of <see cref="XmlEmailFileAttachment"/> objects.
    /// </summary>
    [XmlInclude(typeof(XmlEmailFileAttachment))]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    internal class XmlEmailFileAttachmentArrayList : List<XmlEmailFileAttachment>
    {
        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailFileAttachmentArrayList"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Compares attachments position by position, so the index attribute alone does not
            // make reordered lists equal.
            XmlEmailFileAttachmentArrayList list = obj as XmlEmailFileAttachmentArrayList;

            if (list != null)
            {
                // First check that the list sizes match.
                if (Count != list.Count)
                {
                    return false;
                }

                for (int i = 0; i < Count; i++)
                {
                    XmlEmailFileAttachment item1 = this[i];
                    XmlEmailFileAttachment item2 = list[i];

                    // Now compare the contents.  Since it is an array, the order is significant.
                    if (!item2.Equals(item1))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }

    /// <summary>
    /// Optional. A single file attachment.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailFileAttachment
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        [XmlAttribute("name")]
        public string Name = string.Empty;

        /// <summary>
        /// The zero-based index of the file. This allows muliple file attachements with the same name.
        /// </summary>
        [XmlAttribute("index")]
        public string Id = string.Empty;

        /// <summary>
        /// The content id of the attachment. Allows cross-referencing from within the HTML message body.
        /// </summary>
        [XmlAttribute("content-id")]
        public string ContentId = string.Empty;

        /// <summary>
        /// The cookie of the attachment. Used to download the attachment.
        /// </summary>
        [XmlAttribute("cookie")]
        public string Cookie = string.Empty;

        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailFileAttachment"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            XmlEmailFileAttachment message = obj as XmlEmailFileAttachment;

            if (message != null)
            {
                // All four attributes must match, including Cookie, so the same file fetched with
                // a different cookie compares unequal.
                if ((Name == message.Name)
                    && (Id == message.Id)
                    && (ContentId == message.ContentId)
                    && (Cookie == message.Cookie))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }

    /// <summary>
    /// The actual serialized email message.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    [XmlRoot("email")]
    public class XmlEmailMessage
    {
        /// <summary>
        /// The id of the message. Might not be a message on any mailbox.
        /// Used to identify the content of the message.
        /// </summary>
        [XmlAttribute("id")]
        public string Id = "0";

        /// <summary>
        /// The entity id of the message.
        /// </summary>
        [XmlAttribute("eid")]
        public string EntityId = string.Empty;

        /// <summary>
        /// An indicator of the serialization format.
        /// </summary>
        [XmlAttribute("version")]
        public string Version = "2";

        /// <summary>
        /// The display subject of the message. This affects the display of the message only.
        /// </summary>
        [XmlElement("subject")]
        public XmlEmailSubject Subject;

        /// <summary>
        /// The sender of the message. This affects the actual address sent as a <see cref="XmlEmailRecipient"/>
        /// </summary>
        [XmlElement("sender")]
        public XmlEmailRecipient Sender;

        /// <summary>
        /// The date the message was received by the receiving MTA.
        /// </summary>
        [XmlElement("recv-time")]
        public XmlEmailReceiveTime DateReceived;

        /// <summary>
        /// A single message body, for clients that don't support sophisticated <see cref="XmlEmailBody"/> array.
        /// </summary>
        [XmlElement(ElementName = "body", IsNullable = true)]
        public XmlEmailBody Body;

        /// <summary>
        /// Encryption status and info.
        /// </summary>
        [XmlElement("encryption-info")]
        public XmlEmailEncryptionInfo EncryptionInfo;

        /// <summary>
        /// Backing list for Bodies; XmlSerializer only sees the array property, and this internal
        /// list is what Equals compares.
        /// </summary>
        internal XmlEmailBodyArrayList BodyList = new XmlEmailBodyArrayList();
        /// <summary>
        /// A collection of body types like HTML and plain text. This overrides the <see cref="Body"/> element.
        /// </summary>
        [XmlArrayItem("body", typeof(XmlEmailBody))]
        [XmlArray("bodies")]
        public XmlEmailBody[] Bodies
        {
            get
            {
                // Returns a new array each time, so changing the returned array's elements in
                // place does not change the message; assign the property to change it.
                return BodyList.ToArray();
            }
            set
            {
                // Assigning null clears the list instead of storing null, so the getter never
                // returns null and an empty bodies element is still written.
                BodyList.Clear();
                if (value != null)
                {
                    BodyList.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Same pattern for each collection below: an internal list that Equals compares, exposed
        /// as a copying array property for serialization.
        /// </summary>
        internal XmlEmailRecipientArrayList ToRecipientList = new XmlEmailRecipientArrayList();

        /// <summary>
        /// The "to" recipients.
        /// </summary>
        [XmlArray("to")]
        [XmlArrayItem("recip", typeof(XmlEmailRecipient))]
        public XmlEmailRecipient[] ToRecipients
        {
            get
            {
                return ToRecipientList.ToArray();
            }
            set
            {
                // Null empties the list; after deserialization this holds whatever recip elements
                // were read, in document order.
                ToRecipientList.Clear();
                if (value != null)
                {
                    ToRecipientList.AddRange(value);
                }
            }
        }

        internal XmlEmailRecipientArrayList CcRecipientList = new XmlEmailRecipientArrayList();

        /// <summary>
        /// The Cc recipients.
        /// </summary>
        [XmlArrayItem("recip", typeof(XmlEmailRecipient))]
        [XmlArray("cc")]
        public XmlEmailRecipient[] CcRecipients
        {
            get
            {
                return CcRecipientList.ToArray();
            }
            set
            {
                CcRecipientList.Clear();
                if (value != null)
                {
                    CcRecipientList.AddRange(value);
                }
            }
        }

        internal XmlEmailRecipientArrayList BccRecipientList = new XmlEmailRecipientArrayList();

        /// <summary>
        /// The Bcc recipients.
        /// </summary>
        [XmlArray("bcc")]
        [XmlArrayItem("recip", typeof(XmlEmailRecipient))]
        public XmlEmailRecipient[] BccRecipients
        {
            get
            {
                return BccRecipientList.ToArray();
            }
            set
            {
                BccRecipientList.Clear();
                if (value != null)
                {
                    BccRecipientList.AddRange(value);
                }
            }
        }

        internal XmlEmailRecipientArrayList ReplyToRecipientList = new XmlEmailRecipientArrayList();

        /// <summary>
        /// The Reply to recipients.
        /// </summary>
        [XmlArrayItem("recip", typeof(XmlEmailRecipient))]
        [XmlArray("reply-to")]
        public XmlEmailRecipient[] ReplyToRecipients
        {
            get
            {
                return ReplyToRecipientList.ToArray();
            }
            set
            {
                ReplyToRecipientList.Clear();
                if (value != null)
                {
                    ReplyToRecipientList.AddRange(value);
                }
            }
        }

        internal XmlEmailFileAttachmentArrayList FileAttachmentList = new XmlEmailFileAttachmentArrayList();

        /// <summary>
        /// File Attachments
        /// </summary>
        [XmlArrayItem("file", typeof(XmlEmailFileAttachment))]
        [XmlArray("files")]
        public XmlEmailFileAttachment[] FileAttachments
        {
            get
            {
                return FileAttachmentList.ToArray();
            }
            set
            {
                FileAttachmentList.Clear();
                if (value != null)
                {
                    FileAttachmentList.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Signatures are serialized but not compared in Equals, and the signature type keeps
        /// reference equality, so two messages differing only in signatures are still equal.
        /// </summary>
        internal XmlEmailSignatureArrayList SignatureList = new XmlEmailSignatureArrayList();

        /// <summary>
        /// The Signatures of the message.
        /// </summary>
        [XmlArrayItem("signature", typeof(XmlEmailSignature))]
        [XmlArray("signatures")]
        public XmlEmailSignature[] Signatures
        {
            get
            {
                return SignatureList.ToArray();
            }
            set
            {
                SignatureList.Clear();
                if (value != null)
                {
                    SignatureList.AddRange(value);
                }
            }
        }


        internal XmlEmailMessageAttachmentArrayList MessageAttachmentList = new XmlEmailMessageAttachmentArrayList();

        /// <summary>
        /// Forwarded messages
        /// </summary>
        [XmlArray("attached-messages")]
        [XmlArrayItem("message", typeof(XmlEmailMessageAttachment))]
        public XmlEmailMessageAttachment[] MessageAttachments
        {
            get
            {
                return MessageAttachmentList.ToArray();
            }
            set
            {
                MessageAttachmentList.Clear();
                if (value != null)
                {
                    MessageAttachmentList.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailMessage"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // The catch turns any exception during comparison, such as a null item inside a
            // collection, into false rather than letting it propagate.
            try
            {
                XmlEmailMessage message = obj as XmlEmailMessage;

                if (message != null)
                {
                    // First compare the non-collections since
                    // it's faster than comparing collections.
                    if ((message.Id != Id)
                        || ((message.Subject == null ? null : message.Subject.Subject) != (Subject == null ? null : Subject.Subject))
                        || ((message.DateReceived == null ? null : message.DateReceived.ReceiveTime) != (DateReceived == null ? null : DateReceived.ReceiveTime))
                        || !object.Equals(message.Body, Body))
                    {
                        return false;
                    }

                    // Now Compare all the collections.
                    if (!ToRecipientList.Equals(message.ToRecipientList))
                    {
                        return false;
                    }

                    if (!CcRecipientList.Equals(message.CcRecipientList))
                    {
                        return false;
                    }

                    if (!BccRecipientList.Equals(message.BccRecipientList))
                    {
                        return false;
                    }

                    if (!ReplyToRecipientList.Equals(message.ReplyToRecipientList))
                    {
                        return false;
                    }

                    if (!FileAttachmentList.Equals(message.FileAttachmentList))
                    {
                        return false;
                    }

                    // This is the last check; Bodies is also not compared, so differing body lists
                    // do not affect equality.
                    if (!MessageAttachmentList.Equals(message.MessageAttachmentList))
                    {
                        return false;
                    }

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Reference-based hash despite value-based Equals, so equal messages can land in
            // different hash buckets.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Optional. A forwarded message.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailMessageAttachment
    {
        /// <summary>
        /// The subject of the nested email. Used to display the filename.
        /// </summary>
        [XmlAttribute("subject")]
        public string Subject = string.Empty;

        /// <summary>
        /// The cookie of the attachment. Fetched to download the attachment.
        /// </summary>
        [XmlAttribute("cookie")]
        public string Cookie = string.Empty;

        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailMessageAttachment"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            XmlEmailMessageAttachment message = obj as XmlEmailMessageAttachment;

            if (message != null)
            {
                // Both subject and cookie must match; the same forwarded message with a new cookie
                // compares unequal.
                if ((Subject == message.Subject)
                    && (Cookie == message.Cookie))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Used to serialize an array list of <see cref="XmlEmailMessageAttachment"/> objects.
    /// </summary>
    [XmlInclude(typeof(XmlEmailMessageAttachment))]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    internal class XmlEmailMessageAttachmentArrayList : List<XmlEmailMessageAttachment>
    {
        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailMessageAttachmentArrayList"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Positional comparison like the other lists; forwarded messages in a different order
            // are unequal.
            XmlEmailMessageAttachmentArrayList list = obj as XmlEmailMessageAttachmentArrayList;

            if (list != null)
            {
                // First check that the list sizes match.
                if (Count != list.Count)
                {
                    return false;
                }

                for (int i = 0; i < Count; i++)
                {
                    XmlEmailMessageAttachment item1 = this[i];
                    XmlEmailMessageAttachment item2 = list[i];

                    // Now compare the contents.  Since it is an array, the order is significant.
                    if (!item2.Equals(item1))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Optional. An email signature.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", Justification = "We don't control the schema and it's verbose to use instances")]
    [Serializable]
    [XmlRoot("signature")]
    public class XmlEmailSignature
    {
        /// <summary>
        /// The X509 certificate string.
        /// </summary>
        [XmlElement("x509-string")]
        public string X509;

        /// <summary>
        /// The status of the signature.
        /// </summary>
        [XmlElement("signature-status")]
        public int Status = 255;

        /// <summary>
        /// The status text of the signature.
        /// </summary>
        [XmlElement("signature-status-text")]
        public string StatusText = string.Empty;
    }

    /// <summary>
    /// Used to serialize an array list of <see cref="XmlEmailSignature"/> objects.
    /// </summary>
    [XmlInclude(typeof(XmlEmailSignature))]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    internal class XmlEmailSignatureArrayList : List<XmlEmailSignature>
    {
        /// <summary>
        /// Checks equality between this and another <see cref="XmlEmailSignatureArrayList"/> object.
        /// </summary>
        /// <param name="obj">The other object containing the values to check for equality.</param>
        /// <returns>Returns true if equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Signature items keep reference Equals, so this list is equal only when it holds the
            // same instances in the same order.
            XmlEmailSignatureArrayList list = obj as XmlEmailSignatureArrayList;

            if (list != null)
            {
                // First check that the list sizes match.
                if (Count != list.Count)
                {
                    return false;
                }

                for (int i = 0; i < Count; i++)
                {
                    XmlEmailSignature item1 = this[i];
                    XmlEmailSignature item2 = list[i];

                    // Now compare the contents.  Since it is an array, the order is significant.
                    if (!item2.Equals(item1))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    /// <summary>
    /// The display subject of the message.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "We don't control the schema and it's confusing to verb it.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "For the way these are used, a new stream is created each time from the string contents and never managed otherwise.")]
    [Serializable]
    public class XmlEmailSubject
    {
        /// <summary>
        /// The actual subject of the message.
        /// </summary>
        [XmlAttribute("text")]
        public string Subject = string.Empty;
    }

    /// <summary>
    /// Serialization writer for <see cref="XmlEmailMessage"/> objects.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is code generated by the XmlSerializer.")]
    [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "This is code generated by the XmlSerializer.")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Generated code.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Generated code.")]
    internal class XmlSerializationWriterXmlEmailMessage1202754371 : System.Xml.Serialization.XmlSerializationWriter
    {
        /// <summary>
        /// Entry point: a null message still produces a document with a nil email root rather than
        /// an empty output.
        /// </summary>
        public void Write11_email(object o)
        {
            WriteStartDocument();
            if (o == null)
            {
                WriteNullTagLiteral(@"email", @"");
                return;
            }
            TopLevelElement();
            // isNullable is true only for the root, and needType is false, so a subclass of
            // XmlEmailMessage is rejected below.
            Write10_XmlEmailMessage(@"email", @"", ((XmlEmailMessage)o), true, false);
        }

        private void Write10_XmlEmailMessage(string n, string ns, XmlEmailMessage o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            System.Type t;
            if (!needType)
            {
                t = o.GetType();
                // Only the exact type is accepted; a derived instance throws because no xsi:type
                // mapping is generated for it.
                if (t != typeof(XmlEmailMessage)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailMessage", @"");
            // Attributes must be written before any child element, so id, eid and version come
            // first.
            WriteAttribute(@"id", @"", ((System.String)o.Id));
            WriteAttribute(@"eid", @"", ((System.String)o.EntityId));
            WriteAttribute(@"version", @"", ((System.String)o.Version));
            {
                // Subject, sender, recv-time and encryption-info pass isNullable false, so a null
                // value is left out entirely; body passes true and is written as a nil element
                // instead.
                Write2_XmlEmailSubject(@"subject", @"", ((XmlEmailSubject)o.Subject), false, false);
            }
            Write3_XmlEmailRecipient(@"sender", @"", ((XmlEmailRecipient)o.Sender), false, false);
            Write4_XmlEmailReceiveTime(@"recv-time", @"", ((XmlEmailReceiveTime)o.DateReceived), false, false);
            Write5_XmlEmailBody(@"body", @"", ((XmlEmailBody)o.Body), true, false);
            Write7_XmlEmailEncryptionInfo(@"encryption-info", @"", ((XmlEmailEncryptionInfo)o.EncryptionInfo), false, false);
            {
                // The getter returns an array and never null, so the bodies wrapper is always
                // written, empty when there are no bodies; the same holds for each collection
                // below.
                XmlEmailBody[] a = (XmlEmailBody[])o.Bodies;
                if (a != null)
                {
                    WriteStartElement(@"bodies", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        // Items are written as nullable, so a null entry becomes a nil body
                        // element instead of being skipped, which keeps positions intact.
                        Write5_XmlEmailBody(@"body", @"", ((XmlEmailBody)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailRecipient[] a = (XmlEmailRecipient[])o.ToRecipients;
                if (a != null)
                {
                    WriteStartElement(@"to", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write3_XmlEmailRecipient(@"recip", @"", ((XmlEmailRecipient)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailRecipient[] a = (XmlEmailRecipient[])o.CcRecipients;
                if (a != null)
                {
                    WriteStartElement(@"cc", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write3_XmlEmailRecipient(@"recip", @"", ((XmlEmailRecipient)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailRecipient[] a = (XmlEmailRecipient[])o.BccRecipients;
                if (a != null)
                {
                    WriteStartElement(@"bcc", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write3_XmlEmailRecipient(@"recip", @"", ((XmlEmailRecipient)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailRecipient[] a = (XmlEmailRecipient[])o.ReplyToRecipients;
                if (a != null)
                {
                    WriteStartElement(@"reply-to", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write3_XmlEmailRecipient(@"recip", @"", ((XmlEmailRecipient)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailFileAttachment[] a = (XmlEmailFileAttachment[])o.FileAttachments;
                if (a != null)
                {
                    WriteStartElement(@"files", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write8_XmlEmailFileAttachment(@"file", @"", ((XmlEmailFileAttachment)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                // Attached messages are written before signatures, matching neither declaration
                // order nor the Equals order; readers that rely on element order must expect this
                // sequence.
                XmlEmailMessageAttachment[] a = (XmlEmailMessageAttachment[])o.MessageAttachments;
                if (a != null)
                {
                    WriteStartElement(@"attached-messages", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write9_XmlEmailMessageAttachment(@"message", @"", ((XmlEmailMessageAttachment)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            {
                XmlEmailSignature[] a = (XmlEmailSignature[])o.Signatures;
                if (a != null)
                {
                    WriteStartElement(@"signatures", @"", null, false);
                    for (int ia = 0; ia < a.Length; ia++)
                    {
                        Write6_XmlEmailSignature(@"signature", @"", ((XmlEmailSignature)a[ia]), true, false);
                    }
                    WriteEndElement();
                }
            }
            // Closes the element opened for this object; the overload taking the object lets the
            // base writer track it.
            WriteEndElement(o);
        }

        private void Write6_XmlEmailSignature(string n, string ns, XmlEmailSignature o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailSignature)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailSignature", @"");
            // The int goes through XmlConvert so the number is written invariantly, and raw
            // because digits need no escaping.
            WriteElementStringRaw(@"signature-status", @"", System.Xml.XmlConvert.ToString(((System.Int32)o.Status)));
            WriteElementString(@"signature-status-text", @"", ((System.String)o.StatusText));
            // A null X509 omits this element, because WriteElementString writes nothing for null;
            // the status elements are always present.
            WriteElementString(@"x509-string", @"", ((System.String)o.X509));
            WriteEndElement(o);
        }

        private void Write9_XmlEmailMessageAttachment(string n, string ns, XmlEmailMessageAttachment o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailMessageAttachment)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailMessageAttachment", @"");
            WriteAttribute(@"subject", @"", ((System.String)o.Subject));
            WriteAttribute(@"cookie", @"", ((System.String)o.Cookie));
            WriteEndElement(o);
        }

        private void Write8_XmlEmailFileAttachment(string n, string ns, XmlEmailFileAttachment o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailFileAttachment)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailFileAttachment", @"");
            WriteAttribute(@"name", @"", ((System.String)o.Name));
            // The Id field is written under the index attribute name, which is what links it back
            // to Id on reading.
            WriteAttribute(@"index", @"", ((System.String)o.Id));
            WriteAttribute(@"content-id", @"", ((System.String)o.ContentId));
            WriteAttribute(@"cookie", @"", ((System.String)o.Cookie));
            WriteEndElement(o);
        }

        private void Write3_XmlEmailRecipient(string n, string ns, XmlEmailRecipient o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailRecipient)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailRecipient", @"");
            // The Name field goes out as the text attribute; empty defaults produce empty
            // attributes rather than missing ones.
            WriteAttribute(@"text", @"", ((System.String)o.Name));
            WriteAttribute(@"address", @"", ((System.String)o.Address));
            WriteEndElement(o);
        }

        private void Write5_XmlEmailBody(string n, string ns, XmlEmailBody o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailBody)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailBody", @"");
            // The body content is stored in an attribute, so line breaks in it are normalized by
            // XML readers unless escaped by the writer.
            WriteAttribute(@"text", @"", ((System.String)o.Body));
            WriteAttribute(@"content-type", @"", ((System.String)o.ContentType));
            WriteEndElement(o);
        }

        private void Write7_XmlEmailEncryptionInfo(string n, string ns, XmlEmailEncryptionInfo o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailEncryptionInfo)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailEncryptionInfo", @"");
            // Status is always written, 255 when never set.
            WriteElementStringRaw(@"enc-status", @"", System.Xml.XmlConvert.ToString(((System.Int32)o.EncryptionStatus)));
            WriteElementString(@"enc-statustext", @"", ((System.String)o.EncryptionStatusText));
            WriteElementString(@"algorithm", @"", ((System.String)o.Algorithm));
            // isNullable false here, so a null issuer signature writes nothing inside
            // encryption-info.
            Write6_XmlEmailSignature(@"signature", @"", ((XmlEmailSignature)o.IssuerSignature), false, false);
            WriteEndElement(o);
        }

        private void Write4_XmlEmailReceiveTime(string n, string ns, XmlEmailReceiveTime o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailReceiveTime)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailReceiveTime", @"");
            // The receive time is kept as the raw string, with no date parsing or conversion.
            WriteAttribute(@"value", @"", ((System.String)o.ReceiveTime));
            WriteEndElement(o);
        }

        private void Write2_XmlEmailSubject(string n, string ns, XmlEmailSubject o, bool isNullable, bool needType)
        {
            if (o == null)
            {
                if (isNullable)
                {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if (!needType)
            {
                System.Type t = o.GetType();
                if (t != typeof(XmlEmailSubject)) throw CreateUnknownTypeException(o);
            }
            WriteStartElement(n, ns, o, false, null);
            if (needType) WriteXsiType(@"XmlEmailSubject", @"");
            WriteAttribute(@"text", @"", ((System.String)o.Subject));
            WriteEndElement(o);
        }

        /// <summary>
        /// No callbacks are needed, since none of these types serialize shared references.
        /// </summary>
        protected override void InitCallbacks()
        {
        }
    }
}
