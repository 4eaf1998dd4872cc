using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary> Internal MemoData.  </summary> 
    internal class MemoData : Message
    {
        /// <summary> Gets or sets the SenderId. </summary> 
        /// <value> SenderId is type String. </value> 
        public String SenderId
        {
            get { return _SenderId; }
            set
            {
                _SenderId = value;
                _InternalUseOnlyHasSetSenderId = true;
            }
        }
        /// <summary> Gets or sets the SenderDisplayName. </summary> 
        /// <value> SenderDisplayName is type String. </value> 
        public String SenderDisplayName
        {
            get { return _SenderDisplayName; }
            set
            {
                _SenderDisplayName = value;
                _InternalUseOnlyHasSetSenderDisplayName = true;
            }
        }
        /// <summary> Gets or sets the MessageText. </summary> 
        /// <value> MessageText is type String. </value> 
        public String MessageText
        {
            get { return _MessageText; }
            set
            {
                _MessageText = value;
                _InternalUseOnlyHasSetMessageText = true;
            }
        }
        /// <summary> Gets or sets the MessageName. </summary> 
        /// <value> MessageName is type String. </value> 
        public String MessageName
        {
            get { return _MessageName; }
            set
            {
                _MessageName = value;
                _InternalUseOnlyHasSetMessageName = true;
            }
        }
        /// <summary> Gets or sets the MessageId. </summary> 
        /// <value> MessageId is type String. </value> 
        public String MessageId
        {
            get { return _MessageId; }
            set
            {
                _MessageId = value;
                _InternalUseOnlyHasSetMessageId = true;
            }
        }
        /// <summary> Gets or sets the Url. </summary> 
        /// <value> Url is type String. </value> 
        public String Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                _InternalUseOnlyHasSetUrl = true;
            }
        }
        /// <summary> Gets or sets the PopupType. </summary> 
        /// <value> PopupType is type Boolean. </value> 
        public Boolean PopupType
        {
            get { return _PopupType; }
            set
            {
                _PopupType = value;
                _InternalUseOnlyHasSetPopupType = true;
            }
        }
        /// <summary> Gets or sets the Icon. </summary> 
        /// <value> Icon is type String. </value> 
        public String Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                _InternalUseOnlyHasSetIcon = true;
            }
        }
        /// <summary> Gets or sets the Sound. </summary> 
        /// <value> Sound is type String. </value> 
        public String Sound
        {
            get { return _Sound; }
            set
            {
                _Sound = value;
                _InternalUseOnlyHasSetSound = true;
            }
        }
        /// <summary> Gets or sets the AllowEditing. </summary> 
        /// <value> AllowEditing is type Boolean. </value> 
        public Boolean AllowEditing
        {
            get { return _AllowEditing; }
            set
            {
                _AllowEditing = value;
                _InternalUseOnlyHasSetAllowEditing = true;
            }
        }
        /// <summary> Gets or sets the MemoRecipients. </summary> 
        /// <value> MemoRecipients is type List&lt;MemoRecipient&gt;. </value> 
        public List<MemoRecipient> MemoRecipients
        {
            get { return _MemoRecipients; }
            set { _MemoRecipients = value; }
        }
        /// <summary> Gets or sets the Expiration. </summary> 
        /// <value> Expiration is type String. </value> 
        public String Expiration
        {
            get { return _Expiration; }
            set
            {
                _Expiration = value;
                _InternalUseOnlyHasSetExpiration = true;
            }
        }
        /// <summary> Gets or sets the CanExpire. </summary> 
        /// <value> CanExpire is type Boolean. </value> 
        public Boolean CanExpire
        {
            get { return _CanExpire; }
            set
            {
                _CanExpire = value;
                _InternalUseOnlyHasSetCanExpire = true;
            }
        }
        /// <summary> Gets or sets the AlertSetId. </summary> 
        /// <value> AlertSetId is type String. </value> 
        public String AlertSetId
        {
            get { return _AlertSetId; }
            set
            {
                _AlertSetId = value;
                _InternalUseOnlyHasSetAlertSetId = true;
            }
        }

        /// <summary> SendTo method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='writer' > (NotifierWriter) </param> 
        /// <returns> (Boolean) </returns> 
        public override Boolean SendTo(Session session, NotifierWriter writer)
        {
            // Every scalar field must be assigned before sending. The order here is the wire
            // order, and ReadFrom reads the same sequence field by field.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSenderId, "SenderId");
            writer.Write(SenderId);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSenderDisplayName, "SenderDisplayName");
            writer.Write(SenderDisplayName);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageText, "MessageText");
            writer.Write(MessageText);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageName, "MessageName");
            writer.Write(MessageName);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMessageId, "MessageId");
            writer.Write(MessageId);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUrl, "Url");
            writer.Write(Url);

            // PopupType is a bool, so it still needs an explicit assignment even when false is
            // intended.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetPopupType, "PopupType");
            writer.Write(PopupType);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIcon, "Icon");
            writer.Write(Icon);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSound, "Sound");
            writer.Write(Sound);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAllowEditing, "AllowEditing");
            writer.Write(AllowEditing);

            // Recipients have no set-flag: a count followed by each recipient. A null list throws,
            // and an empty list writes a count of zero.
            writer.Write(_MemoRecipients.Count);
            for (Int32 i = 0; i < _MemoRecipients.Count; i++)
            {
                MemoRecipient item = _MemoRecipients[i];

                item.SendTo(session, writer);
            }

            // Expiration travels as a plain string; this class does not parse or check its format.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExpiration, "Expiration");
            writer.Write(Expiration);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCanExpire, "CanExpire");
            writer.Write(CanExpire);

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertSetId, "AlertSetId");
            writer.Write(AlertSetId);

            return true;
        }
        /// <summary> ReadFrom method </summary> 
        /// <param name='session' > (Session) </param> 
        /// <param name='reader' > (NotifierReader) </param> 
        /// <returns> (Message) </returns> 
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            SenderId = reader.ReadString();

            SenderDisplayName = reader.ReadString();

            MessageText = reader.ReadString();

            MessageName = reader.ReadString();

            MessageId = reader.ReadString();

            Url = reader.ReadString();

            PopupType = reader.ReadBoolean();

            Icon = reader.ReadString();

            Sound = reader.ReadString();

            AllowEditing = reader.ReadBoolean();

            // A fresh recipient list replaces the old one on each read.
            Int32 count = reader.ReadInt32();
            List<MemoRecipient> memoRecipients = new List<MemoRecipient>();
            for (Int32 i = 0; i < count; i++)
            {
                MemoRecipient item = new MemoRecipient();
                item.ReadFrom(session, reader);

                memoRecipients.Add(item);
            }
            MemoRecipients = memoRecipients;
            Expiration = reader.ReadString();

            CanExpire = reader.ReadBoolean();

            AlertSetId = reader.ReadString();

            return this;
        }

        /// <summary> SenderId field </summary> 
        protected String _SenderId;
        /// <summary> SenderId field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetSenderId;
        /// <summary> SenderDisplayName field </summary> 
        protected String _SenderDisplayName;
        /// <summary> SenderDisplayName field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetSenderDisplayName;
        /// <summary> MessageText field </summary> 
        protected String _MessageText;
        /// <summary> MessageText field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetMessageText;
        /// <summary> MessageName field </summary> 
        protected String _MessageName;
        /// <summary> MessageName field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetMessageName;
        /// <summary> MessageId field </summary> 
        protected String _MessageId;
        /// <summary> MessageId field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetMessageId;
        /// <summary> Url field </summary> 
        protected String _Url;
        /// <summary> Url field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetUrl;
        /// <summary> PopupType field </summary> 
        protected Boolean _PopupType;
        /// <summary> PopupType field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetPopupType;
        /// <summary> Icon field </summary> 
        protected String _Icon;
        /// <summary> Icon field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetIcon;
        /// <summary> Sound field </summary> 
        protected String _Sound;
        /// <summary> Sound field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetSound;
        /// <summary> AllowEditing field </summary> 
        protected Boolean _AllowEditing;
        /// <summary> AllowEditing field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetAllowEditing;
        /// <summary> MemoRecipients field </summary> 
        protected List<MemoRecipient> _MemoRecipients = new List<MemoRecipient>();
        /// <summary> Expiration field </summary> 
        protected String _Expiration;
        /// <summary> Expiration field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetExpiration;
        /// <summary> CanExpire field </summary> 
        protected Boolean _CanExpire;
        /// <summary> CanExpire field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetCanExpire;
        /// <summary> AlertSetId field </summary> 
        protected String _AlertSetId;
        /// <summary> AlertSetId field fail-safe for setting. </summary> 
        protected Boolean _InternalUseOnlyHasSetAlertSetId;
    }
}
