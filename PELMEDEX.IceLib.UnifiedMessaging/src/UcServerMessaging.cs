using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Represents a recipient of a voicemail message.
    /// </summary>
    public class VoicemailRecipient
    {
        /// <summary>
        /// Name and address are fixed at construction; only the recipient type is stored without
        /// readonly.
        /// </summary>
        private readonly string _Name;
        private readonly string _Address;
        private string _Type;

        /// <summary>
        /// Gets the name of the recipient.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets the address of the recipient.
        /// </summary>
        public string Address
        {
            get { return _Address; }
        }

        internal VoicemailRecipient(XmlMessageRecipient xmlMessageRecipient)
        {
            // A null source recipient throws instead of producing an empty recipient.
            Guard.ArgumentNotNull(xmlMessageRecipient, "xmlMessageRecipient");

            _Name = xmlMessageRecipient.Name;
            _Address = xmlMessageRecipient.Address;
            _Type = xmlMessageRecipient.Type;
        }

        /// <summary>
        /// Compares two VoicemailRecipient objects by their Address.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var recip = obj as VoicemailRecipient;
            // Only Address counts: recipients with different names but the same address are equal,
            // and two null addresses are equal.
            return recip != null && Address == recip.Address;
        }

        /// <summary>
        /// Gets the hash code for the VoicemailRecipient object.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hash of the address, matching Equals, so equal recipients hash the same.
            return _Address == null ? 0 : _Address.GetHashCode();
        }
    }

    /// <summary>
    /// Event arguments carrying the result of playing a voicemail on the server.
    /// The result indicates a success or failure of playing the voicemail.
    /// </summary>
    public class VoicemailServerPlayResultEventArgs : EventArgs
    {
        /// <summary>
        /// Create an EventArgs wrapper for the play result object.
        /// </summary>
        /// <param name="result"></param>
        public VoicemailServerPlayResultEventArgs(VoiceMessageServerPlayResult result)
        {
            // The event always carries a result object; a null result is rejected.
            Guard.ArgumentNotNull(result, "result");
            Result = result;
        }

        /// <summary>
        /// The result of the play attempt.
        /// </summary>
        public VoiceMessageServerPlayResult Result
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// The result of playing a voicemail on the server.
    /// The result indicates a success or failure of playing the voicemail.
    /// </summary>
    public class VoiceMessageServerPlayResult
    {
        /// <summary>
        /// Message, attachment and text are stored as passed, with no null checks, so any of them
        /// may be null.
        /// </summary>
        private readonly VoicemailMessage _Message = null;
        private readonly VoicemailAttachment _Attachment = null;
        private readonly int _ResultCode = 0;
        private readonly string _ResultText = string.Empty;

        /// <summary>
        /// Create a server play result object.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="attachment"></param>
        /// <param name="resultCode"></param>
        /// <param name="resultText"></param>
        public VoiceMessageServerPlayResult(VoicemailMessage message, VoicemailAttachment attachment, int resultCode, string resultText)
        {
            _Message = message;
            _Attachment = attachment;
            _ResultCode = resultCode;
            _ResultText = resultText;
        }

        /// <summary>
        /// The message played.
        /// </summary>
        public VoicemailMessage Message
        {
            get { return _Message; }
        }

        /// <summary>
        /// The attachment played.
        /// </summary>
        public VoicemailAttachment Attachment
        {
            get { return _Attachment; }
        }

        /// <summary>
        /// The result code of playing the voicemail.
        /// </summary>
        public int ResultCode
        {
            get { return _ResultCode; }
        }

        /// <summary>
        /// The result code text of playing the voicemail.
        /// </summary>
        public string ResultText
        {
            get { return _ResultText; }
        }

        /// <summary>
        /// An error code that indicates the voicemail play was aborted by the client.
        /// This is HRESULT 0x80004004.
        /// </summary>
        public static int PlaybackAbortedResultCode
        {
            // Signed form of HRESULT 0x80004004: 0x80004004 minus 2^32 gives -2147467260. Compare
            // ResultCode to this to detect playback cancelled by the client.
            get { return -2147467260; }
        }
    }
}
