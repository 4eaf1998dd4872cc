using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;
using PELMEDEX.IceLib.Statistics.Alerts;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Memo Recipient
    /// </summary>
    public class MemoRecipient
    {
        private readonly DisplayableId _Id;
        private readonly MemoRecipientType _RecipientType;

        /// <summary>
        /// Id of the memo recipient
        /// </summary>
        public DisplayableId Id { get { return _Id; } }
        
        /// <summary>
        /// Type of memo recipient
        /// </summary>
        public MemoRecipientType RecipientType { get { return _RecipientType; } }

        /// <summary>
        /// The id and display name are wrapped into a new DisplayableId owned by this recipient.
        /// </summary>
        internal MemoRecipient(string id, string displayName, MemoRecipientType recipientType)
        {
            _Id = new DisplayableId(id, displayName);
            _RecipientType = recipientType;
        }

        /// <summary>
        /// A new DisplayableId is built so the copy does not share that object with the source
        /// recipient.
        /// </summary>
        internal MemoRecipient(MemoRecipient source)
        {
            _Id = new DisplayableId(source.Id.Id, source.Id.DisplayName);
            _RecipientType = source.RecipientType;
        }
    }

    /// <summary>
    /// Stat server memo.
    /// Relates to memo alerts.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Memo
    {
        /// <summary>
        /// Memos built from server data start read-only; memos created locally or copied are
        /// editable.
        /// </summary>
        private string _MessageText;
        private string _MessageName;
        private string _MessageId;
        private string _Url;
        private bool _PopupType;
        private Icon _Icon;
        private DateTime _Expiration;
        private string _SoundFile;
        private bool _CanExpire;
        private string _AlertSetId;
        private bool _SendToAlertSetSubscribers;
        private readonly ReadOnlyCollection<MemoRecipient> _Recipients;
        private readonly string _SenderDisplayName;
        private readonly string _SenderId;
        private readonly bool _IsEditable;
        private readonly bool _CanCopy;
        private Session _Session;

        /// <summary>
        /// Text of the memo
        /// </summary>
        public string MessageText
        {
            get { return _MessageText; }
            set
            {
                // Each setter logs the failure and rethrows it, so the caller still gets the
                // original exception.
                try
                {
                    // The null check runs before VerifyEditable, so a null value is reported even
                    // on a read-only memo.
                    Guard.ArgumentNotNull(value, "value");
                    VerifyEditable();
                    _MessageText = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// An url associated with the memo
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set
            {
                try
                {
                    // The Url may be null; only the editable state is checked.
                    VerifyEditable();
                    _Url = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// How the memo is displayed (popup = true, scrolling = false)
        /// </summary>
        public bool PopupType
        {
            get { return _PopupType; }
            set
            {
                try
                {
                    VerifyEditable();
                    _PopupType = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Icon of the memo
        /// </summary>
        public Icon Icon
        {
            get { return _Icon; }
            set
            {
                try
                {
                    VerifyEditable();
                    _Icon = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Memos time to expire.
        /// </summary>
        public DateTime Expiration
        {
            get { return _Expiration; }
            set
            {
                try
                {
                    VerifyEditable();
                    _Expiration = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sound file that is played when the memo appears.
        /// </summary>
        public string SoundFile
        {
            get { return _SoundFile; }
            set
            {
                try
                {
                    VerifyEditable();
                    _SoundFile = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// A name identifier for the memo. This is a free form string
        /// </summary>
        /// <remarks>MessageName must not be set to null or an empty string. Doing so is now considered a no-op by TAPI.</remarks>
        public string MessageName
        {
            // The getter returns the stored value even when it is null or empty.
            get { return _MessageName; }
            set
            {
                try
                {
                    // The setter refuses null but accepts an empty string.
                    Guard.ArgumentNotNull(value, "value");
                    VerifyEditable();
                    _MessageName = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// True if the memo expires
        /// </summary>
        public bool CanExpire
        {
            get { return _CanExpire; }
            set
            {
                try
                {
                    VerifyEditable();
                    _CanExpire = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Identifier of the importance level to associate with the memo.
        /// </summary>
        public string AlertSetId
        {
            get { return _AlertSetId; }
            set
            {
                try
                {
                    // The setter refuses null, but an empty alert set id is accepted.
                    Guard.ArgumentNotNull(value, "value");
                    VerifyEditable();
                    _AlertSetId = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// True if the memo can be edited. If false, usually
        /// means the server sent the memo event. Originated memos
        /// have IsEditable set to true.
        /// </summary>
        public bool IsEditable
        {
            // This is set only by the constructors: false for memos built from server data, true
            // for local or copied memos.
            get { return _IsEditable; }
        }

        /// <summary>
        /// True if the memo has expired, otherwise false.
        /// </summary>
        public bool IsExpired
        {
            // The expiration is compared with local time, and only memos that can expire ever
            // report as expired.
            get { return CanExpire && Expiration < DateTime.Now; }
        }

        /// <summary>
        /// Determines if the memo will be sent to subscribers of the alert set.
        /// </summary>
        public bool SendToAlertSetSubscribers
        {
            get { return _SendToAlertSetSubscribers; }
            set
            {
                try
                {
                    VerifyEditable();
                    _SendToAlertSetSubscribers = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Read only memoId value
        /// </summary>
        public string MessageId { get { return _MessageId; } }

        /// <summary>
        /// The collection is built once in each constructor and is never null; it is empty when
        /// there are no recipients.
        /// </summary>
        public ReadOnlyCollection<MemoRecipient> Recipients { get { return _Recipients; } }

        public string SenderDisplayName { get { return _SenderDisplayName; } }

        public string SenderId { get { return _SenderId; } }


        private Memo(GeneralMessageEvent eventMessage, bool sendToAlertSetSubscribers)
            : this(eventMessage.MessageData, sendToAlertSetSubscribers)
        {            
        }

        internal Memo(MemoData messageData, bool sendToAlertSetSubscribers)
        {
            // With no recipients the list is still allocated, so Recipients is never null.
            if (messageData.MemoRecipients.Count > 0)
                _Recipients = new ReadOnlyCollection<MemoRecipient>(messageData.MemoRecipients.Select(obj=> new MemoRecipient(obj.RecipientId, obj.DisplayName, ToMemoRecipientType(obj.RecipientType))).ToList());
            else
                _Recipients = new ReadOnlyCollection<MemoRecipient>(new List<MemoRecipient>());

            _SenderDisplayName = messageData.SenderDisplayName;
            _SenderId = messageData.SenderId;

            _MessageText = messageData.MessageText;
            _MessageName = messageData.MessageName;
            _MessageId = messageData.MessageId;
            _Url = messageData.Url;
            _PopupType = messageData.PopupType;
            // Icon data that cannot be read becomes null instead of failing the construction.
            _Icon = ReadCompressedIcon(messageData.Icon);
            _SoundFile = messageData.Sound;
            // The expiration from the wire is converted here; IsExpired compares the result with
            // DateTime.Now.
            _Expiration = Conversions.ConvertToDateTime(messageData.Expiration);
            _CanExpire = messageData.CanExpire;
            _AlertSetId = messageData.AlertSetId;
            // Whether the memo may be copied comes from the server's AllowEditing flag; the memo
            // itself still starts read-only.
            _CanCopy = messageData.AllowEditing;
            _SendToAlertSetSubscribers = sendToAlertSetSubscribers;
            // Memos built from server data are read-only; their property setters throw
            // InvalidOperationException.
            _IsEditable = false;
        }

        private Memo(Memo source)
        {
            // Copying is refused when the source came from the server without AllowEditing.
            if (!source._CanCopy)
                throw new InvalidOperationException(Localization.LoadString(_Session, "OBJECT_CANNOT_BE_COPIED"));

            // Every recipient is copied, so the new memo shares no recipient objects with the
            // source.
            _Recipients = new ReadOnlyCollection<MemoRecipient>(source.Recipients.Select(obj => new MemoRecipient(obj)).ToList());
            _SenderDisplayName = source._SenderDisplayName;
            _SenderId = source.SenderId;

            _MessageText = source._MessageText;
            _MessageName = source._MessageName;
            // The copy keeps the source's MessageId, so both memos carry the same identifier.
            _MessageId = source._MessageId;
            _Url = source._Url;
            _PopupType = source._PopupType;
            // The Icon object is shared with the source and is not duplicated.
            _Icon = source._Icon;
            _SoundFile = source._SoundFile;
            _Expiration = source._Expiration;
            _CanExpire = source._CanExpire;
            _AlertSetId = source._AlertSetId;
            _SendToAlertSetSubscribers = source._SendToAlertSetSubscribers;
            // A copy can always be copied again and edited.
            _CanCopy = true;
            _IsEditable = true;
        }

		/// <summary>
        /// Parameterless constructor allowed for System.ComponentModel reasons
        /// </summary>
        private Memo()
        {
            // Empty strings, not null, are set here so these fields have a value before any
            // factory fills them in.
            _AlertSetId = String.Empty;
            _SenderDisplayName = String.Empty;
            _SenderId = String.Empty;

            _IsEditable = true;
            _CanCopy = true;
            _Recipients = new ReadOnlyCollection<MemoRecipient>(new List<MemoRecipient>());
        }

        internal static Memo CreateMemo(Session session, GeneralMessageEvent message)
        {
            bool sendToAlertSetSubscribers;
            // TryGetValue leaves the flag false when the message id has no entry.
            message.SendToAlertSetSubscribers.TryGetValue(message.MessageData.MessageId, out sendToAlertSetSubscribers);

            // The session is set after construction; the constructor cannot reach it, so nothing
            // localized runs there.
            var result = new Memo(message, sendToAlertSetSubscribers) {_Session = session};
            // Memos without a name are dropped and null is returned, so callers must check the
            // result for null.
            if (string.IsNullOrEmpty(result.MessageName))
            {
                TraceTopics.Statistics.error("HandleGeneralMessage consuming no name memo:{}", result.MessageText);
                return null;
            }
            // A memo that has already expired is also dropped with a null result.
            if (result.IsExpired)
            {
                TraceTopics.Statistics.note("HandleGeneralMessage consuming already expired memo: {}", result.ToString());
                return null;
            }
            return result;
        }

        /// <summary>
        /// This path applies the same no-name and expired filters to data that has not arrived as
        /// an event.
        /// </summary>
        internal static Memo CreateMemo(Session session, MemoData data, bool sendToAlertSetSubscribers)
        {            
            var result = new Memo(data, sendToAlertSetSubscribers) {_Session = session};
            if (string.IsNullOrEmpty(result.MessageName))
            {
                TraceTopics.Statistics.error("HandleGeneralMessage consuming no name memo:{}", result.MessageText);
                return null;
            }
            if (result.IsExpired)
            {
                TraceTopics.Statistics.note("HandleGeneralMessage consuming already expired memo: {}", result.ToString());
                return null;
            }
            return result;
        }

        /// <summary>
        /// Creates a memo.
        /// </summary>
        /// <param name="session">Represents a user's logical session with the server.</param>
        /// <param name="messageText">Message text to display in the memo.</param>
        /// <param name="messageName">Message name used to filter the memo.</param>
        /// <param name="url">The url clients should show along with the memo.</param>
        /// <param name="popupType">Indicates whether the memos should popup or appear in the taskbar scrolling display (false).</param>
        /// <param name="icon">Icon to display with the memo.</param>
        /// <param name="canExpire">Indicates whether the memo should expire from the client display after a specified time.</param>
        /// <param name="expiration">Time when memo should expire.</param>
        /// <param name="soundFile">URL or local file system path to the .wav sound file.</param>
        /// <returns>The new memo.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "4#", Justification = "This cannot be null")]
        public static Memo CreateMemo(
            Session session,
            string messageText,
            string messageName,
            string url,
            bool popupType,
            Icon icon,
            bool canExpire,
            DateTime expiration,
            string soundFile)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");
                Guard.ArgumentNotNull(messageText, "messageText");
                Guard.ArgumentNotNull(messageName, "messageName");

                // The parameterless constructor marks the memo editable and copyable; MessageId is
                // a new GUID string.
                var memo = new Memo
                               {
                                   _MessageText = messageText,
                                   _MessageName = messageName,
                                   _Url = url,
                                   _PopupType = popupType,
                                   _Icon = icon,
                                   _Expiration = expiration,
                                   _SoundFile = soundFile,
                                   _CanExpire = canExpire,
                                   _MessageId = BuildMessageId(),
                                   _Session = session
                               };

                return memo;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e);
                throw;
            }
        }
        
        /// <summary>
        /// Creates an alert memo.
        /// </summary>
        /// <param name="session">Represents a user's logical session with the server.</param>
        /// <param name="messageText">Message text to display in the memo.</param>
        /// <param name="messageName">Message name used to filter the memo.</param>
        /// <param name="url">The url clients should show along with the memo.</param>
        /// <param name="popupType">Indicates whether the memos should popup or appear in the taskbar scrolling display (false).</param>
        /// <param name="icon">Icon to display with the memo.</param>
        /// <param name="soundFile">URL or local file system path to the .wav sound file.</param>
        /// <param name="alertSetId">The identifier of the alert set which tells clients the importance level to associate with this memo.</param>
        /// <param name="sendToAlertSetSubscribers">Indicates whether the memo should be sent those that are subscribed to the given alertSetId.</param>
        /// <returns>The new memo.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "4#", Justification = "This cannot be null")]
        public static Memo CreateAlertMemo(
            Session session,
            string messageText,
            string messageName,
            string url,
            bool popupType,
            Icon icon,
            string soundFile,
            string alertSetId,
            bool sendToAlertSetSubscribers)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");
                Guard.ArgumentNotNull(messageText, "messageText");
                Guard.ArgumentNotNull(messageName, "messageName");
                // An alert memo needs an alert set id that is neither null nor empty, unlike a
                // plain memo.
                Guard.ArgumentNotNullOrEmptyString(alertSetId, "alertSetID");

                var memo = new Memo
                               {
                                   _MessageText = messageText,
                                   _MessageName = messageName,
                                   _Url = url,
                                   _PopupType = popupType,
                                   _Icon = icon,
                                   _SoundFile = soundFile,
                                   _AlertSetId = alertSetId,
                                   _MessageId = BuildMessageId(),
                                   _CanExpire = false,
                                   _Session = session,
                                   _SendToAlertSetSubscribers = sendToAlertSetSubscribers
                               };

                return memo;
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e);
                throw;
            }
        }
        
        /// <summary>
        /// Creates an alert memo.
        /// </summary>
        /// <param name="session">Represents a user's logical session with the server.</param>
        /// <param name="messageText">Message text to display in the memo.</param>
        /// <param name="messageName">Message name used to filter the memo.</param>
        /// <param name="url">The url clients should show along with the memo.</param>
        /// <param name="popupType">Indicates whether the memos should popup or appear in the taskbar scrolling display (false).</param>
        /// <param name="icon">Icon to display with the memo.</param>
        /// <param name="soundFile">URL or local file system path to the .wav sound file.</param>
        /// <param name="alertSetId">The identifier of the alert set which tells clients the importance level to associate with this memo.</param>
        /// <returns>The new memo.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "4#", Justification = "This cannot be null")]
        public static Memo CreateAlertMemo(
            Session session,
            string messageText,
            string messageName,
            string url,
            bool popupType,
            Icon icon,
            string soundFile,
            string alertSetId)
        {
            // Calling this overload is the same as passing false for sending to alert set
            // subscribers.
            return CreateAlertMemo(
                session,
                messageText,
                messageName,
                url,
                popupType,
                icon,
                soundFile,
                alertSetId,
                false);
        }

        ///<summary>
        /// Creates an editable memo copy
        ///</summary>
        ///<param name="session">The session</param>
        ///<param name="source">The source memo to copy</param>
        ///<returns>A new Memo instance that can be edited. If memo.AllowEditing is false this 
        /// method will throw an exception.</returns>
        public static Memo CreateEditableMemo(Session session, Memo source)
        {
            try
            {
                Guard.ArgumentNotNull(session, "session");
                Guard.ArgumentNotNull(source, "source");

                // The session of the copy is the one passed in, not the session of the source.
                return new Memo(source) { _Session = session };
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Both bad base64 and unreadable icon bytes give null, and an empty buffer gives null too.
        /// </summary>
        private static Icon ReadCompressedIcon(string iconData)
        {
            try
            {
                var buffer = Convert.FromBase64String(iconData);
                if (buffer.Length > 0)
                {
                    // The stream is not disposed here, because the Icon may read from it after
                    // construction.
                    return new Icon(new MemoryStream(buffer));
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Used internally to output the object with a string representation.
        /// </summary>
        /// <returns>Value of the object in the string format.</returns>
        public override string ToString()
        {
            // The memo is written with newlines in the trace logs; the icon and the recipients are
            // left out.
            return string.Format("[{0}:\nMessageText={1}\nExpiration={2}\nMsgName={3}\nURL={4}\nPopupType={5}\nSound={6}]",
                                 GetType().FullName,
                                 MessageText,
                                 Expiration,
                                 MessageName,
                                 Url,
                                 PopupType,
                                 SoundFile);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is allowed here.")]
        private void VerifyEditable()
        {
            // Setters call this before storing a value, so a read-only memo is never changed.
            if (!IsEditable)
                throw new InvalidOperationException(Localization.LoadString(_Session, "PROPERTY_SET_NOT_ALLOWED_NON_EDITABLE"));
        }

        private static string BuildMessageId()
        {
            // A new GUID string makes each locally created memo's id unique.
            return Guid.NewGuid().ToString();
        }

        internal static MemoRecipientType ToMemoRecipientType(MemoRecipientTypeEnum source)
        {
            switch(source)
            {
                case MemoRecipientTypeEnum.User:
                    return MemoRecipientType.User;
                case MemoRecipientTypeEnum.Workgroup:
                    return MemoRecipientType.Workgroup;
                // An unknown recipient type is logged and mapped to User instead of throwing.
                default:
                    TraceTopics.Statistics.error("Invalid MemoRecipientType, defaulted to User.");
                    return MemoRecipientType.User;
            }
        }
    }

    /// <summary>
    /// Event arguments for the <see cref="StatServer.Memo"/> event.
    /// </summary>
    public class MemoEventArgs : EventArgs
    {
        private readonly Memo _Memo;

        internal MemoEventArgs(Memo memo)
        {
            _Memo = memo;
        }

        /// <summary>
        /// Memo relating to the event.
        /// </summary>
        public Memo Memo
        {
            get { return _Memo; }
        }
    }
}
