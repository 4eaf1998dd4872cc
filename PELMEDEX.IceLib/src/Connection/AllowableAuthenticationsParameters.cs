using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The parameters used to fetch allowable authentication types from a host settings cache.
    /// </summary>
    public class AllowableAuthenticationsParameters
    {
        private readonly List<AuthenticationFields> _SupportedAuthenticationFields;

        /// <summary>
        /// The host settings to use when looking up the cache.
        /// </summary>
        public HostSettings HostSettings { get; private set; }

        /// <summary>
        /// The ISO language.
        /// </summary>
        public string IsoLanguage { get; private set; }

        internal string FileNameOverrideForUnitTests { get; set; }

        /// <summary>
        /// The list of supported authentication types.
        /// </summary>
        public ReadOnlyCollection<AuthenticationFields> SupportedAuthenticationFields
        {
            // Each call wraps the private list in a new read-only view, so callers can never
            // change the stored list.
            get { return _SupportedAuthenticationFields.AsReadOnly(); }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hostSettings">The host settings to use when looking up the cache.</param>
        /// <param name="isoLanguage">The ISO language.</param>
        /// <param name="supportedAuthenticationFields">The allowable authentications.</param>
        public AllowableAuthenticationsParameters(HostSettings hostSettings, string isoLanguage, ICollection<AuthenticationFields> supportedAuthenticationFields)
        {
            // The host settings, a non-empty language and a non-null collection are all required
            // before any field is checked.
            Guard.ArgumentNotNull(hostSettings, "hostSettings");
            Guard.ArgumentNotNullOrEmptyString(isoLanguage, "isoLanguage");
            Guard.ArgumentNotNull(supportedAuthenticationFields, "supportedAuthenticationFields");

            // Every entry is checked; an empty collection passes and leaves an empty supported
            // list.
            foreach(var field in supportedAuthenticationFields)
            {
                // None is rejected on its own because it means no sign-in fields, even though it
                // is a defined enum value.
                if (field == AuthenticationFields.None)
                {
                    throw new ArgumentOutOfRangeException("supportedAuthenticationFields");
                }
                // Entries must be single defined values, not combined flags.
                Guard.ArgumentIsValidNonFlagsEnumValue(field, "supportedAuthenticationFields");
            }

            HostSettings = hostSettings;
            IsoLanguage = isoLanguage;
            // Copies the caller's collection so later changes to it do not affect these
            // parameters; duplicates are kept as given.
            _SupportedAuthenticationFields = new List<AuthenticationFields>(supportedAuthenticationFields);
        }

        /// <summary>
        /// Constructor. Uses the default supported authentication fields.
        /// </summary>
        /// <param name="hostSettings">The host settings to use when looking up the cache.</param>
        /// <param name="isoLanguage">The ISO language.</param>
        public AllowableAuthenticationsParameters(HostSettings hostSettings, string isoLanguage) : 
            this(hostSettings, isoLanguage, AllowableAuthentications.FirstSupportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Constructor. Uses the current threads ISO language.
        /// </summary>
        /// <param name="hostSettings">The host settings to use when looking up the cache.</param>
        /// <param name="supportedAuthenticationFields">The allowable authentications.</param>
        public AllowableAuthenticationsParameters(HostSettings hostSettings, ICollection<AuthenticationFields> supportedAuthenticationFields) :
            this(hostSettings, Thread.CurrentThread.CurrentUICulture.Name, supportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Constructor. Uses the current threads ISO language. Also uses the default supported authentication fields. 
        /// </summary>
        /// <param name="hostSettings">The host settings to use when looking up the cache.</param>
        public AllowableAuthenticationsParameters(HostSettings hostSettings) :
            this(hostSettings, Thread.CurrentThread.CurrentUICulture.Name, AllowableAuthentications.FirstSupportedAuthenticationFields)
        {
        }

        /// <summary>
        /// Convert to a string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            // Unlike the other ToString methods, this one formats with the current culture.
            return string.Format("HostSettings='[{0}]', IsoLanguage='{1}', SupportedAuthenticationFields='[{2}]'.",
                HostSettings,
                IsoLanguage,
                StreamHelpers.TraceCollection(string.Empty, _SupportedAuthenticationFields, string.Empty));
        }
    }
}
