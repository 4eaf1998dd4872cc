using System;

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
    /// <summary>
    /// This abstract base class defines the interface that allows the IceLib Configuration API to interact with new mailbox settings classes that represent the specific settings for a particular type of mailbox.
    /// </summary>
    public abstract class MailboxSettings
    {
        private readonly MailboxType _MailboxType;

        /// <summary>
        /// A null FunctionName or FunctionParameters, as in GenericProviderMailboxSettings, means
        /// no server function is built for that mailbox type.
        /// </summary>
        internal abstract string FunctionName { get; }
        internal abstract ExecuteFunctionParameters FunctionParameters { get; }
        /// <summary>
        /// True by default; a subclass that returns false must supply its values through
        /// GetMailboxRetrievedValues instead.
        /// </summary>
        internal virtual bool SupportsRetrieveSettings { get { return true; } }

        internal MailboxSettings(MailboxType mailboxType)
        {
            this._MailboxType = mailboxType;
        }

        /// <summary>
        /// Returns the type of mailbox that these settings represent.
        /// </summary>
        public MailboxType MailboxType
        {
            get
            {
                return this._MailboxType;
            }
        }

        /// <summary>
        /// The base returns null; only subclasses that already hold every value locally override
        /// this.
        /// </summary>
        internal virtual MailboxRetrievedValues GetMailboxRetrievedValues()
        {
            return null;
        }

        /// <summary>
        /// Creates a string that represents the current state of the MailboxSettings as a string.
        /// </summary>
        /// <returns>A string that represents the current state of the MailboxSettings.</returns>
        public override string ToString()
        {
            return "[MailboxType='" + this._MailboxType + "']";
        }
    }

    /// <summary>
    /// Contains specific settings that apply to mailboxes that are provided by the generic connector provider.
    /// </summary>
    public class GenericProviderMailboxSettings : MailboxSettings
    {
        private readonly string _DisplayName;
        private readonly string _EmailAddress;
        private readonly string _DirectoryMoniker;
        private readonly string _MailboxMoniker;

        /// <summary>
        /// The private constructor fixes the mailbox type, so every public constructor chains
        /// through it.
        /// </summary>
        private GenericProviderMailboxSettings() : base(MailboxType.GenericProvider)
        {}

        /// <summary>
        /// Creates a new <see cref="GenericProviderMailboxSettings"/> instance.
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is optional and cannot be <c>null</c>.</param>
        /// <param name="directoryMoniker">Directory moniker that the admin provided for this mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="emailAddress">Email address that the admin provided for this mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="mailboxMoniker">Mailbox moniker that the admin provided for this mailbox. This property is required and cannot be <c>null</c>.</param>
        public GenericProviderMailboxSettings(string displayName, string directoryMoniker, string emailAddress, string mailboxMoniker) : this()
        {
            // An empty string passes these checks; only null is rejected, so an optional display
            // name is given as an empty string.
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            PELMEDEX.Guard.ArgumentNotNull(directoryMoniker, "directoryMoniker");
            PELMEDEX.Guard.ArgumentNotNull(emailAddress, "emailAddress");
            PELMEDEX.Guard.ArgumentNotNull(mailboxMoniker, "mailboxMoniker");

            this._DisplayName = displayName;
            this._DirectoryMoniker = directoryMoniker;
            this._EmailAddress = emailAddress;
            this._MailboxMoniker = mailboxMoniker;
        }
      
        /// <summary>
        /// Returns the display name for the mailbox that these settings represent.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
        }

        /// <summary>
        /// Returns the name of the directory for the mailbox that these settings represent.
        /// </summary>
        public string DirectoryMoniker
        {
            get
            {
                return this._DirectoryMoniker;
            }
        }

        /// <summary>
        /// Returns the email address for the mailbox that these settings represent.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this._EmailAddress;
            }
        }

        /// <summary>
        /// Returns the mailbox moniker that the admin provided for the mailbox that these settings represent.
        /// </summary>
        public string MailboxMoniker
        {
            get
            {
                return this._MailboxMoniker;
            }
        }

        internal override string FunctionName
        {
            get { return null; }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get { return null; }
        }

        /// <summary>
        /// Settings for this type are never fetched from the server; the values the caller supplied
        /// are returned directly by GetMailboxRetrievedValues.
        /// </summary>
        internal override bool SupportsRetrieveSettings
        {
            get { return false; }
        }

        internal override MailboxRetrievedValues GetMailboxRetrievedValues()
        {
            // The argument order passed here is display name, directory moniker, email address,
            // mailbox moniker, which differs from the field declaration order.
            return new MailboxRetrievedValues(MailboxType.GenericProvider, this._DisplayName, this._DirectoryMoniker, this._EmailAddress, this._MailboxMoniker);
        }

        /// <summary>
        /// Creates a string that represents the current state of the GenericProviderMailboxSettings as a string.
        /// </summary>
        /// <returns>A string that represents the current state of the GenericProviderMailboxSettings.</returns>
        public override string ToString()
        {
            var stringBuilder = new System.Text.StringBuilder("[MailboxType='");
            stringBuilder.Append(this.MailboxType);
            stringBuilder.Append("', DisplayName='");
            stringBuilder.Append(this._DisplayName);
            stringBuilder.Append("', EmailAddress='");
            stringBuilder.Append(this._EmailAddress);
            stringBuilder.Append("', DirectoryMoniker='");
            stringBuilder.Append(this._DirectoryMoniker);
            stringBuilder.Append("', MailboxMoniker='");
            stringBuilder.Append(this._MailboxMoniker);
            stringBuilder.Append("']");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Contains specific settings that apply to mailboxes that are provided by the IMAP/SMTP connector provider.
    /// </summary>
    public class ImapSmtpMailboxSettings : MailboxSettings
    {
        private const string _DisplayNameFunctionParameter = "display_name";
        private const string _EmailAddressFunctionParameter = "e_mail";
        private const string _ServerFunctionParameter = "server_name";
        private const string _UserNameFunctionParameter = "id";
        private const string _PasswordFunctionParameter = "user_password";
        private const string _UseProxyAuthenticationFunctionParameter = "use_proxy_authentication";

        private readonly string _DisplayName;
        private readonly string _EmailAddress;
        private readonly string _Server;
        private readonly string _UserName;
        private readonly string _Password;
        private readonly bool _UseProxyAuthentication;

        /// <summary>
        /// Each public constructor sets only the fields it takes; the others stay null, or false
        /// for the proxy flag, and are sent as such.
        /// </summary>
        private ImapSmtpMailboxSettings() : base(MailboxType.ImapSmtp)
        {}

        /// <summary>
        /// Creates a new <see cref="ImapSmtpMailboxSettings"/> instance with a display name (required).
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        public ImapSmtpMailboxSettings(string displayName) : this()
        {
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            this._DisplayName = displayName;
        }

        /// <summary>
        /// Creates a new <see cref="ImapSmtpMailboxSettings"/> instance with a display name (required) and Email address (required) properties.
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="emailAddress">Email address that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        public ImapSmtpMailboxSettings(string displayName, string emailAddress) : this()
        {
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            PELMEDEX.Guard.ArgumentNotNull(emailAddress, "emailAddress");
            
            this._DisplayName = displayName;
            this._EmailAddress = emailAddress;
        }
        
        /// <summary>
        /// Creates a new <see cref="ImapSmtpMailboxSettings"/> instance with a display name (required), Email address (required), and Server (required) server properties.
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="emailAddress">Email address that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="server">IMAP server that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        public ImapSmtpMailboxSettings(string displayName, string emailAddress, string server) : this()
        {
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            PELMEDEX.Guard.ArgumentNotNull(emailAddress, "emailAddress");
            PELMEDEX.Guard.ArgumentNotNull(server, "server");

            this._DisplayName = displayName;
            this._EmailAddress = emailAddress;
            this._Server = server;
        }
        
        /// <summary>
        /// Creates a new <see cref="ImapSmtpMailboxSettings"/> instance with a display name (required), Email address (required), Server (required) and UseProxyAuthentication flag server properties.
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="emailAddress">Email address that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="server">IMAP server that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="useProxyAuthentication">Flag to indicate proxy authentication for the mailbox. This property is required.</param>
        public ImapSmtpMailboxSettings(string displayName, string emailAddress, string server, bool useProxyAuthentication) : this()
        {
            // useProxyAuthentication is a bool, so it needs no null check.
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            PELMEDEX.Guard.ArgumentNotNull(emailAddress, "emailAddress");
            PELMEDEX.Guard.ArgumentNotNull(server, "server");

            this._DisplayName = displayName;
            this._EmailAddress = emailAddress;
            this._Server = server;
            this._UseProxyAuthentication = useProxyAuthentication;
        }
        
        /// <summary>
        /// Creates a new <see cref="ImapSmtpMailboxSettings"/> instance with a display name (required), Email address (required), Server (required), username (required) and password (required) properties.
        /// </summary>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="emailAddress">Email address that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="server">IMAP server that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="userName">Username that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        /// <param name="password">Password that the admin provided for the mailbox. This property is required and cannot be <c>null</c>.</param>
        public ImapSmtpMailboxSettings(string displayName, string emailAddress, string server, string userName, string password) : this()
        {
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");
            PELMEDEX.Guard.ArgumentNotNull(emailAddress, "emailAddress");
            PELMEDEX.Guard.ArgumentNotNull(server, "server");
            PELMEDEX.Guard.ArgumentNotNull(userName, "userName");
            PELMEDEX.Guard.ArgumentNotNull(password, "password");

            this._DisplayName = displayName;
            this._EmailAddress = emailAddress;
            this._Server = server;
            this._UserName = userName;
            this._Password = password;
        }

        /// <summary>
        /// Returns the display name for the mailbox that these settings represent.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
        }

        /// <summary>
        /// Returns the email address for the mailbox that these settings represent.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this._EmailAddress;
            }
        }

        /// <summary>
        /// Returns the IMAP server for the mailbox that these settings represent.
        /// </summary>
        public string Server
        {
            get
            {
                return this._Server;
            }
        }

        /// <summary>
        /// Returns the username for the mailbox that these settings represent.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._UserName;
            }
        }

        /// <summary>
        /// Returns the password for the mailbox that these settings represent.
        /// </summary>
        public string Password
        {
            get
            {
                return this._Password;
            }
        }

        /// <summary>
        /// Indicates if proxy authentication is enabled.
        /// </summary>
        public bool UseProxyAuthentication
        {
            get
            {
                return this._UseProxyAuthentication;
            }
        }

        internal override string FunctionName
        {
            get
            {
                return "GetAttributesForImapSmtpMailbox";
            }
        }

        /// <summary>
        /// A new parameter set is built on every read, and the password is formatted again each
        /// time.
        /// </summary>
        internal override ExecuteFunctionParameters FunctionParameters
        {
            get 
            {
                var executeFunctionParameters = new ExecuteFunctionParameters();
                var stringProcessor = ConfigurationManager.GetStringProcessor();
                // With no password, an empty string is sent instead of passing null to
                // ApplyFormatting.
                var formattedPassword = this._Password != null ?
                    stringProcessor.ApplyFormatting(this._Password) : string.Empty;

                // All six parameters are always added, even when their value is null, so the
                // server function receives the same set of keys from every constructor.
                executeFunctionParameters.AddParameterValues(_DisplayNameFunctionParameter, new [] { this._DisplayName });
                executeFunctionParameters.AddParameterValues(_EmailAddressFunctionParameter, new [] { this._EmailAddress });
                executeFunctionParameters.AddParameterValues(_ServerFunctionParameter, new[] { this._Server });
                executeFunctionParameters.AddParameterValues(_UserNameFunctionParameter, new[] { this._UserName });
                executeFunctionParameters.AddParameterValues(_PasswordFunctionParameter, new[] { formattedPassword });
                // Sent in lower case, so the value is "true" or "false" rather than the "True" or
                // "False" that Boolean.ToString gives.
                executeFunctionParameters.AddParameterValues(_UseProxyAuthenticationFunctionParameter, new[] { this.UseProxyAuthentication.ToString().ToLower() });
                return executeFunctionParameters;
            }
        }

        /// <summary>
        /// Creates a string that represents the current state of the ImapSmtpMailboxSettings as a string.
        /// </summary>
        /// <returns>A string that represents the current state of the ImapSmtpMailboxSettings.</returns>
        public override string ToString()
        {
            // The password and proxy flag are left out of this string.
            var stringBuilder = new System.Text.StringBuilder("[MailboxType='");
            stringBuilder.Append(this.MailboxType);
            stringBuilder.Append("', DisplayName='");
            stringBuilder.Append(this._DisplayName);
            stringBuilder.Append("', EmailAddress='");
            stringBuilder.Append(this._EmailAddress);
            stringBuilder.Append("', Server='");
            stringBuilder.Append(this._Server);
            stringBuilder.Append("', UserName='");
            stringBuilder.Append(this._UserName);
            stringBuilder.Append("']");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Contains specific settings that apply to mailboxes that are provided by the Interaction Email Data Source connector provider.
    /// </summary>
    public class InteractionMessageStoreMailboxSettings : MailboxSettings
    {
        /// <summary>
        /// These parameter names are in a different style from the IMAP/SMTP ones; each must match
        /// what its server function expects.
        /// </summary>
        private const string DisplayNameFunctionParameter = "DisplayName";
        private const string UserIdFunctionParameter = "UserId";

        private readonly string _UserId;
        private readonly string _DisplayName;

        /// <summary>
        /// Creates a new <see cref="InteractionMessageStoreMailboxSettings"/> instance with Identity (required).
        /// </summary>
        /// <param name="userId">The Interaction Center user id of the mailbox to which messages are routed.</param>
        public InteractionMessageStoreMailboxSettings(string userId) : base(MailboxType.InteractionMessageStore)
        {
            PELMEDEX.Guard.ArgumentNotNull(userId, "userId");
            this._UserId = userId;
        }

        /// <summary>
        /// Creates a new <see cref="InteractionMessageStoreMailboxSettings"/> instance with a Identity (required) and DisplayName (Optional) properties.
        /// </summary>
        /// <param name="userId">The Interaction Center user id of the mailbox to which messages are routed.</param>
        /// <param name="displayName">Display name that the admin provided for the mailbox. This property is optional and cannot be <c>null</c>.</param>
        public InteractionMessageStoreMailboxSettings(string userId, string displayName)
            : base(MailboxType.InteractionMessageStore)
        {
            PELMEDEX.Guard.ArgumentNotNull(userId, "userId");
            PELMEDEX.Guard.ArgumentNotNull(displayName, "displayName");

            this._UserId = userId;
            this._DisplayName = displayName;
        }

        /// <summary>
        ///  The Name to return as the message author and in the chat window heading.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
        }

        /// <summary>
        ///  The Interaction Center User Name to which messages are routed to.
        /// </summary>
        public string UserId
        {
            get
            {
                return this._UserId;
            }
        }

        internal override string FunctionName
        {
            get
            {
                return "GetAttributesForInteractionMessageStoreMailbox";
            }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                var executeFunctionParameters = new ExecuteFunctionParameters();

                executeFunctionParameters.AddParameterValues(UserIdFunctionParameter, new[] { this._UserId });
                // An empty display name is omitted from the parameters just like a null one, so
                // the server sees only UserId in both cases.
                if (!String.IsNullOrEmpty(this._DisplayName))
                {
                    executeFunctionParameters.AddParameterValues(DisplayNameFunctionParameter, new[] { this._DisplayName });
                }

                return executeFunctionParameters;
            }
        }

        /// <summary>
        /// Creates a string that represents the current state of the InteractionMessageStoreMailboxSettings as a string.
        /// </summary>
        /// <returns>A string that represents the current state of the InteractionMessageStoreMailboxSettings.</returns>
        public override string ToString()
        {
            string targetString = "[MailboxType='" + this.MailboxType + "', UserId='" + this._UserId + "'";
            // This checks only for null, so an empty display name still prints as DisplayName=''
            // even though FunctionParameters omits it.
            if (this._DisplayName != null)
            {
                targetString += ", DisplayName='" + this._DisplayName + "'";
            }

            targetString += "]";
            return targetString;
        }
    }
}
