using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    /// <summary>
    /// The event arguments for a SendEmail operation.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class SendEmailCompletedEventArgs
        : AsyncCompletedEventArgs
    {
        private readonly bool _Success;
        internal SendEmailCompletedEventArgs(bool success, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _Success = success;
        }

        /// <summary>
        /// Gets a value indicating whether the operation succeeded.
        /// </summary>
        public bool Success
        {
            get
            {
                // Throws the stored error if the operation failed, and throws if it was cancelled,
                // so Success is only read after a completed call.
                RaiseExceptionIfNecessary();
                return _Success;
            }
        }
    }

    /// <summary>
    /// Defines the parameters available for use when using the UtilityManager.SendEmail method.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class SendEmailParameters
    {
        private readonly ICollection<string> _Recipients;
        private readonly string _Subject;
        private readonly string _Body;

        /// <summary>
        /// Gets the recipients of the email.
        /// </summary>
        public ReadOnlyCollection<string> Recipients
        {
            get
            {
                // A new copy is built on every call, so callers cannot change the stored
                // recipients.
                Collection<string> recipientCollection = new Collection<string>();
                foreach (string recipient in _Recipients)
                {
                    recipientCollection.Add(recipient);
                }

                return new ReadOnlyCollection<string>(recipientCollection);
            }
        }

        /// <summary>
        /// Gets the subject of the email.
        /// </summary>
        public string Subject
        {
            get { return _Subject; }
        }

        /// <summary>
        /// Gets the body of the email.
        /// </summary>
        public string Body
        {
            get { return _Body; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailParameters"/> class.
        /// </summary>
        /// <param name="recipients">The recipients of the email. At least one recipient must be specified.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="body">The body of the email.</param>
        public SendEmailParameters(IEnumerable<string> recipients, string subject, string body)
        {
            Guard.ArgumentNotNull(recipients, "recipients");
            // Every recipient is checked before any is stored, so one null or empty entry rejects
            // the whole list, with the parameter name "recipients".
            foreach (string recipient in recipients)
            {
                Guard.ArgumentNotNullOrEmptyString(recipient, "recipients");
            }

            // The input is enumerated a second time, so a sequence that yields different items on
            // each pass is not supported. An empty sequence passes, though the parameter doc asks
            // for at least one recipient.
            _Recipients = new Collection<string>();
            foreach (string recipient in recipients)
            {
                _Recipients.Add(recipient);
            }
            // Subject and body are not checked and may be null.
            _Subject = subject;
            _Body = body;
        }

        /// <summary>
        /// Returns a string that describes the parameters.
        /// </summary>
        /// <returns>A string that describes the parameters.</returns>
        public override string ToString()
        {
            // The body is written out in full, so traces can grow to the length of the message.
            return string.Format("Recipients=[{0}], Subject={1}, Body={2}",
                                 StreamHelpers.TraceCollection(string.Empty, _Recipients, ", "),
                                 _Subject,
                                 _Body);
        }
    }
}
