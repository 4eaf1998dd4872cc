using System;
using System.Collections.Generic;

using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Defines parameters for an optional e-mail interaction creation.
    /// </summary>
    public class EmailInteractionParameters
    {
        /// <summary>
        /// Default constructor. Not to be used by client code.
        /// </summary>
        private EmailInteractionParameters()
        {
        }

        /// <summary>
        /// Specifies the email content for a new, outbound e-mail.
        /// New replies or forwards should use the constructor allowing a parent email and response type to be specified.
        /// </summary>
        /// <param name="content">Email content to be used for the new email.</param>
        public EmailInteractionParameters(EmailContent content)
        {
            // Every constructor path goes through this check, so Content is never null.
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            _Content = content;
            // With no parent this is a new outbound e-mail, and ParentEmailId stays null.
            _ResponseType = EmailResponseType.None;
        }

        /// <summary>
        /// Specifies the email content for an e-mail reply or forward.
        /// </summary>
        /// <param name="content">Email content to be used for the new email.</param>
        /// <param name="parentEmail">The email being replied or forwarded.</param>
        /// <param name="responseType">Response type, e.g. reply, reply-all, forward.</param>
        public EmailInteractionParameters(EmailContent content, EmailInteraction parentEmail, EmailResponseType responseType)
            : this(content)
        {
            if (parentEmail == null)
            {
                throw new ArgumentNullException("parentEmail");
            }

            // Note: this doesn't need to be here, Watch just does a non-destructive fetch of the interaction.
            // But at the moment, it's useful for us to preserve the idea that an interaction has to be watched
            // before it can be worked with.
            if (!parentEmail.IsWatching())
            {
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("EMAIL_NOT_WATCHING_REPLY"));
            }

            // Each response type needs the matching capability flag on the parent.
            // EmailResponseType.None passes with no capability check.
            if ((responseType == EmailResponseType.Forward && (parentEmail.EmailCapabilities & EmailInteractionCapabilities.Forward) == 0)
                || (responseType == EmailResponseType.Reply && (parentEmail.EmailCapabilities & EmailInteractionCapabilities.Reply) == 0)
                || (responseType == EmailResponseType.ReplyAll &&
                    (parentEmail.EmailCapabilities & EmailInteractionCapabilities.ReplyAll) == 0))
            {
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("EMAIL_INVALID_RESPONSE_CAPABILITIES"));
            }
            _ParentEmailId = parentEmail.InteractionId;
            _ResponseType = responseType;
        }

        #region Public properties

        /// <summary>
        /// If the parent interaction is a workgroup mail interaction and the requesting user
        /// is a member of the workgroup, the response or new message can be sent on behalf of
        /// the mailbox workgroup being replied to. On behalf of workgroup is ignored if the user is
        /// not a member of the specified workgroup.
        /// </summary>
        public string OnBehalfOfWorkgroup
        {
            get { return _OnBehalfOfWorkgroup; }
            set
            {
                try
                {
                    _OnBehalfOfWorkgroup = value;
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The interaction id of the email being replied or forwarded.
        /// </summary>
        public InteractionId ParentEmailId
        {
            get { return _ParentEmailId; }
        }

        /// <summary>
        /// Content of the new email.
        /// </summary>
        public EmailContent Content
        {
            get { return _Content; }
        }

        /// <summary>
        /// The type of response, e.g. reply, reply-all, forward
        /// </summary>
        public EmailResponseType ResponseType
        {
            get { return _ResponseType; }
        }

        /// <summary>
        /// Maps the EmailResponseType to the internal value placed in the request
        /// </summary>
        internal InternalEmailResponseType InternalEmailResponseType
        {
            get
            {
                // Any response type not listed, including None, maps to the internal None value.
                switch (_ResponseType)
                {
                    case EmailResponseType.Reply:
                        return InternalEmailResponseType.Reply;
                    case EmailResponseType.ReplyAll:
                        return InternalEmailResponseType.ReplyAll;
                    case EmailResponseType.Forward:
                        return InternalEmailResponseType.Forward;
                    default:
                        return InternalEmailResponseType.None;
                }
            }
        }

        /// <summary>
        /// A dictionary of name/value pairs to add additional attributes to the e-mail interaction, as desired.
        /// </summary>
        public IDictionary<string, string> AdditionalAttributes
        {
            get { return _AdditionalAttributes; }
        }
        #endregion

        #region Members
        private readonly InteractionId _ParentEmailId = null;
        private readonly EmailContent _Content = null;
        private readonly EmailResponseType _ResponseType = EmailResponseType.None;
        private string _OnBehalfOfWorkgroup = string.Empty;
        /// <summary>
        /// Attribute names are compared case-insensitively, so "Foo" and "foo" refer to the same
        /// entry.
        /// </summary>
        private readonly Dictionary<string, string> _AdditionalAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        #endregion

        #region "ToString" and Trace methods
        /// <summary>
        /// Trace this object.
        /// </summary>
        public override string ToString()
        {
            // Only attribute keys are traced here, not their values, and Content is left out.
            return (string.Format("OnBehalfOfWorkgroup={0}, {1}",
                                  _OnBehalfOfWorkgroup,
            // Don't add Content to the trace output - blind copy email can have toll-free numbers
                                  StreamHelpers.TraceCollection("additional attributes=", _AdditionalAttributes.Keys, ", ")));
        }

        /// <summary>
        /// Trace this object.
        /// </summary>
        internal string ToTraceValue(SensitiveAttributeDataContext sensitiveAttributeDataContext)
        {
            return (string.Format("OnBehalfOfWorkgroup={0}, {1}",
                                  _OnBehalfOfWorkgroup,
                                  // Don't add Content to the trace output - blind copy email can have toll-free numbers
                                  AttributeKey.ToTraceValues(sensitiveAttributeDataContext, "additional attributes=[", "]", AdditionalAttributes, ", ")));
        }
        #endregion
    }
}
