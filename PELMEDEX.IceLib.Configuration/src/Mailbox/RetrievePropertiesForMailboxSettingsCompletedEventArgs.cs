using System;
using System.ComponentModel;

// Disable XML comment warnings since not all elements of IceLib are fleshed out yet
#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
    /// <summary>
    /// Event arguments for the <see cref="MailboxProperties.RetrievePropertiesForMailboxSettingsAsync"/> delegate/event handler.
    /// </summary>
    public class RetrievePropertiesForMailboxSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly MailboxRetrievedValues _MailboxRetrievedValues;

        internal RetrievePropertiesForMailboxSettingsCompletedEventArgs(
            MailboxRetrievedValues mailboxRetrievedValues,
            Exception error,
            bool cancelled,
            Object userState)
            : base(error, cancelled, userState)
        {
            // A result is required only on success. A failed or cancelled operation may pass null.
            if (!cancelled && (error == null)) Guard.ArgumentNotNull (mailboxRetrievedValues, "mailboxRetrievedValues");

            _MailboxRetrievedValues = mailboxRetrievedValues;
        }

        public MailboxRetrievedValues MailboxRetrievedValues
        {
            get
            {
                // Throws if the operation failed or was cancelled, so a caller never reads a
                // result that does not exist.
                RaiseExceptionIfNecessary();
                return _MailboxRetrievedValues;
            }
        }
    }
}
