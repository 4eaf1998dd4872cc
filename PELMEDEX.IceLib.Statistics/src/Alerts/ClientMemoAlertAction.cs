using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Defines a client memo alert action.
    /// </summary>
    public class ClientMemoAlertAction : AlertAction
    {
        /// <summary>
        /// These names are the keys in the action's name-value store, and the getters read them by
        /// these exact strings.
        /// </summary>
        private const string _SoundFileProperty = "Sound";
        private const string _IconFileProperty = "Icon";
        private const string _SendToProperty = "Recipients";
        private const string _SendAsDesktopPopupProperty = "Popup Type";
        private const string _MemoTextProperty = "Message Plain";
        private const string _UrlProperty = "URL";
        private const string _AlertSetIdProperty = "AlertId";
        private const string _ExpirationProperty = "Expiration";
        private const string _MessageNameProperty = "Message Name";
        private const string _CanExpireProperty = "Client Memo Can Expire";
        private const string _SenderIdProperty = "CreatedByUser";
        private const string _SenderDisplayNameProperty = "Creator Display Name";
        private const string _MessageIdProperty = "Message Id";
        private const string _CreatedOnProperty = "Created";
        private const string _SendToAlertSetSubscribersProperty = "SendToAlertSetSubscribers";

        /// <summary>
        /// Constructs a ClientMemoAlertAction.
        /// </summary>
        public ClientMemoAlertAction() :
            base(AlertActionTargets.ClientMemo)
        {
        }

        /// <summary>
        /// Constructs a ClientMemoAlertAction.
        /// </summary>
        public ClientMemoAlertAction(ClientMemoAlertAction action) :
            base(action)
        {
        }

        #region read-only properties

        /// <summary>
        /// Can this memo be expired?
        /// </summary>
        public bool CanExpire
        {
            get
            {
                string value;
                // A missing key reads as false, and a present value is converted with
                // Conversions.ConvertToBoolean.
                return (TryGetValue(_CanExpireProperty, out value))
                    ? Conversions.ConvertToBoolean(value)
                    : false;
            }
        }

        /// <summary>
        /// The date and time when this memo was created.
        /// </summary>
        public DateTime CreatedOn
        {
            get
            {
                string value;
                // A missing key reads as DateTime.MinValue, so callers test for that value instead
                // of null.
                return (TryGetValue(_CreatedOnProperty, out value))
                    ? Conversions.ConvertToDateTime(value)
                    : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Indicates whether or not the Url property has been set.
        /// </summary>
        public bool DisplayUrl
        {
            get
            {
                return !String.IsNullOrEmpty(Url);
            }
        }

        /// <summary>
        /// The time when the memo is set to expire, if can expire is enabled.
        /// </summary>
        public DateTime Expiration
        {
            get
            {
                string value;
                return (TryGetValue(_ExpirationProperty, out value))
                    ? Conversions.ConvertToDateTime(value)
                    : DateTime.MinValue;
            }
        }

        /// <summary>
        /// The icon file path.
        /// </summary>
        public string IconFile
        {
            get
            {
                string value;
                return (TryGetValue(_IconFileProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The id of the Alert Set that generated the notification.
        /// </summary>
        public string AlertSetId
        {
            get
            {
                string value;
                return (TryGetValue(_AlertSetIdProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The ID of the Client Memo Message.
        /// </summary>
        public string MessageId
        {
            get
            {
                string value;
                return (TryGetValue(_MessageIdProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The name of the Client Memo Message.
        /// </summary>
        public string MessageName
        {
            get
            {
                string value;
                return (TryGetValue(_MessageNameProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The type used for displaying the Client Memo Message, true for desktop popup, false for window popup.
        /// </summary>
        /// <seealso cref="MemoPopupType"/>
        public bool PopupType
        {
            get
            {
                string value;
                return (TryGetValue(_SendAsDesktopPopupProperty, out value))
                    ? Conversions.ConvertToBoolean(value)
                    : false;
            }
        }

        /// <summary>
        /// The display name of the person created the Client Memo Message.
        /// </summary>
        public string SenderDisplayName
        {
            get
            {
                string value;
                return (TryGetValue(_SenderDisplayNameProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The ID of the person created the Client Memo Message.
        /// </summary>
        public string SenderId
        {
            get
            {
                string value;
                return (TryGetValue(_SenderIdProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// A list of all the recipients messaged by this alert action, both user ids and workgroup ids.
        /// </summary>
        public ReadOnlyCollection<MemoRecipient> Recipients
        {
            get
            {
                var values = new List<MemoRecipient>();
                string rawValue;
                if (TryGetValue(_SendToProperty, out rawValue)
                    && !String.IsNullOrEmpty(rawValue))
                {
                    // Each entry is expected to hold an id, a display name and a recipient type.
                    // An entry with three or fewer items is logged and skipped.
                    var parsed = ObjectListHelper.Deserialize(rawValue);
                    foreach (var current in parsed)
                    {
                        if (current.Length > 2)
                        {
                            var id = current[0];
                            var displayName = current[1];
                            // Enum.Parse throws on an unrecognised type name, which fails the
                            // whole getter rather than skipping that entry.
                            var type = Memo.ToMemoRecipientType((MemoRecipientTypeEnum)
                                             Enum.Parse(typeof(MemoRecipientTypeEnum), current[2]));
                            values.Add(new MemoRecipient(id, displayName, type));
                        }
                        else
                        {
                            TraceTopics.Statistics.error("Error parsing recipient. {}", StreamHelpers.TraceCollection("Recipient=", current));
                        }
                    }
                }
                return new ReadOnlyCollection<MemoRecipient>(values);
            }
        }

        /// <summary>
        /// Indicates whether or not a sound file has been set to play when displaying the memo.
        /// </summary>
        public bool PlaySound
        {
            get
            {
                return !String.IsNullOrEmpty(SoundFile);
            }
        }

        /// <summary>
        /// Indicates whether or not an icon has been set to display.
        /// </summary>
        public bool ShowIcon
        {
            get
            {
                return !String.IsNullOrEmpty(IconFile);
            }
        }

        /// <summary>
        /// The sound file to play when the memo is shown.
        /// </summary>
        public string SoundFile
        {
            get
            {
                string value;
                return (TryGetValue(_SoundFileProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The text for the memo.
        /// </summary>
        public string MessageText
        {
            get
            {
                string value;
                return (TryGetValue(_MemoTextProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// The url of the memo, when set a hyperlink will be created using this text. The URL *should* use the 'http://' prefix.
        /// </summary>
        public string Url
        {
            get
            {
                string value;
                return (TryGetValue(_UrlProperty, out value))
                    ? value
                    : String.Empty;
            }
        }

        /// <summary>
        /// Determines whether the alert will go to users subscribed to the alertset when the alertSet is modified.
        /// </summary>
        public bool SendToAlertSetSubscribers
        {
            get
            {
                string value;
                // Boolean.Parse is used here, unlike the other flags, so a value other than "True"
                // or "False" (case ignored) throws.
                return (TryGetValue(_SendToAlertSetSubscribersProperty, out value))
                    ? Boolean.Parse(value)
                    : false;
            }
        }

        #endregion

        internal override AlertAction CloneForEdit()
        {
            return new ClientMemoAlertAction(this);
        }

        /// <summary>
        /// Gets the property pairs (name and value) for create.
        /// </summary>
        internal override Dictionary<string, string> GetNameValuePairsForCreate()
        {
            // For create, only the message id is sent; every other property is left out of the
            // pairs.
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs[_MessageIdProperty] = MessageId;
            return pairs;
        }

        /// <summary>
        /// Adds a memo to use with this alert action.
        /// </summary>
        /// <param name="memo">The memo to use for this action.</param>
        /// <exception cref="ArgumentNullException"><paramref name="memo"/> is <c>null</c>.</exception>
        public void SetMessageId(Memo memo)
        {
            Guard.ArgumentNotNull(memo, "memo");
            // Only the memo's MessageId is stored; the memo object itself is not kept.
            SetValue(_MessageIdProperty, memo.MessageId);
        }
    }
}
