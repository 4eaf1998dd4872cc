namespace PELMEDEX.IceLib.Connection
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;

    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Holds inputs to the calls for methods such as <see cref="Session.CachedGetAllowableAuthenticationsBegin(CachedAllowableAuthenticationsParameters,AsyncCallback,object,bool,TimeSpan)"/>.
    /// </summary>
    public class CachedAllowableAuthenticationsParameters
    {
        /// <summary>
        /// This is a private copy of the caller's collection, so later changes to the caller's list
        /// do not affect these parameters.
        /// </summary>
        private readonly List<AuthenticationFields> _SupportedAuthenticationFields;

        /// <summary>
        /// Holds the host name to lookup the requested allowable authentications for
        /// </summary>
        public string HostName { get; private set; }

        /// <summary>
        /// Holds the ISO language
        /// </summary>
        public string IsoLanguage { get; private set; }

        /// <summary>
        /// Gets the collection of supported authentication fields.
        /// </summary>
        public ReadOnlyCollection<AuthenticationFields> SupportedAuthenticationFields
        {
            get
            {
                // A new read-only wrapper is made on each get; callers cannot modify the list
                // through it.
                return _SupportedAuthenticationFields.AsReadOnly();
            }
        }

        /// <summary>
        /// Allow a name of a file to be output during unit testing
        /// </summary>
        internal string FileNameOverrideForUnitTests { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedAllowableAuthenticationsParameters"/> class.
        /// </summary>
        /// <param name="hostName">Hostname of the system to which is being logged into.</param>
        /// <param name="isoLanguage">Language of the error messages to be returned.</param>
        /// <param name="supportedAuthenticationFields">List of supported authentication fields.</param>
        public CachedAllowableAuthenticationsParameters(string hostName, string isoLanguage, ICollection<AuthenticationFields> supportedAuthenticationFields)
        {
            Guard.ArgumentNotNullOrEmptyString(hostName, "hostName");
            Guard.ArgumentNotNullOrEmptyString(isoLanguage, "isoLanguage");
            Guard.ArgumentNotNull(supportedAuthenticationFields, "supportedAuthenticationFields");
            // Each entry is rejected if it is None or not a single defined enum member; an empty
            // collection passes these checks.
            foreach (var supportedAuth in supportedAuthenticationFields)
            {
                if (supportedAuth == AuthenticationFields.None)
                {
                    throw new System.ArgumentOutOfRangeException("supportedAuthenticationFields");
                }

                Guard.ArgumentIsValidNonFlagsEnumValue<AuthenticationFields>(supportedAuth, "supportedAuthenticationFields");
            }

            HostName = hostName;
            IsoLanguage = isoLanguage;
            // The copy is made only after every entry is validated, so a failed check leaves no
            // partly built object.
            _SupportedAuthenticationFields = new List<AuthenticationFields>(supportedAuthenticationFields);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedAllowableAuthenticationsParameters"/> class.
        /// </summary>
        /// <param name="hostName">Hostname of the system to which is being logged into.</param>
        /// <param name="isoLanguage">Language of the error messages to be returned.</param>
        public CachedAllowableAuthenticationsParameters(string hostName, string isoLanguage)
            : this(hostName, isoLanguage, AllowableAuthentications.FirstSupportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedAllowableAuthenticationsParameters"/> class.
        /// </summary>
        /// <param name="hostName">Hostname of the system to which is being logged into.</param>
        /// <param name="supportedAuthenticationFields">List of supported authentication fields.</param>
        public CachedAllowableAuthenticationsParameters(string hostName, ICollection<AuthenticationFields> supportedAuthenticationFields)
            : this(hostName, Thread.CurrentThread.CurrentUICulture.Name, supportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedAllowableAuthenticationsParameters"/> class.
        /// Defaults to using the current thread's Ui Culture for <see cref="IsoLanguage"/>.
        /// </summary>
        /// <param name="hostName">Hostname of the system to which is being logged into.</param>
        public CachedAllowableAuthenticationsParameters(string hostName)
            : this(hostName, Thread.CurrentThread.CurrentUICulture.Name, AllowableAuthentications.FirstSupportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Returns string indicating the contents of this object.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // The host name and field list are wrapped in brackets so that empty or padded values
            // remain visible in traces.
            return string.Format(
                "HostName='[{0}]', IsoLanguage='{1}', SupportedAuthenticationFields='[{2}]'.",
                HostName,
                IsoLanguage,
                StreamHelpers.TraceCollection(string.Empty, _SupportedAuthenticationFields, string.Empty));
        }
    }
}
