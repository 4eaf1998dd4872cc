namespace PELMEDEX.IceLib.Connection
{
    using System.Globalization;

    /// <summary>
    /// Identifies who an authentication provider is and answers the basic questions about what type of
    /// authentication fields they support.
    /// </summary>
    public class AuthProviderDefinition
    {
        private readonly AuthProviderContext _ProviderContext;
        private readonly string _DisplayName;

        internal AuthProviderDefinition(PELMEDEX.IceLib.Internal.Messages.AuthProviderDefinition internalDefinition)
        {
            // The wire value is cast to the internal fields enum first, then mapped to the public
            // enum; the server-supplied values are not run through the guards used by the other
            // constructor.
            var authenticationFields = AuthProviderContext.ToAuthenticationFields((PELMEDEX.IceLib.Internal.InternalAuthenticationFields)internalDefinition.ProviderFields);
            // Equality and hashing rely only on this context, so two definitions with different
            // display names but the same context compare equal.
            _ProviderContext = new AuthProviderContext(internalDefinition.ProviderId, authenticationFields);
            _DisplayName = internalDefinition.ProviderDisplayName;
        }

        /// <summary>
        /// Display name and id must be non-empty, and the fields value must be a single defined
        /// member rather than a flag combination.
        /// </summary>
        internal AuthProviderDefinition(string displayName, string id, AuthenticationFields authenticationFields)
        {
            Guard.ArgumentNotNullOrEmptyString(displayName, "displayName");
            Guard.ArgumentNotNullOrEmptyString(id, "id");
            Guard.ArgumentIsValidNonFlagsEnumValue<AuthenticationFields>(authenticationFields, "authenticationFields");

            _DisplayName = displayName;
            _ProviderContext = new AuthProviderContext(id, authenticationFields);
        }

        /// <summary>
        /// Gets the information that can be used to uniquely identify and describe the authentication provider referenced
        /// by this definition. Those values reflect on canonical information for the provider.
        /// </summary>
        public AuthProviderContext ProviderContext
        {
            get
            {
                return _ProviderContext;
            }
        }

        /// <summary>
        /// Gets the Display Name of this authentication provider.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
        }

        /// <summary>
        /// Gets a string containing the information in this class and the embedded <see cref="AuthProviderContext"/>.
        /// </summary>
        /// <returns>A string in the format of:
        /// "Id='<see cref="AuthProviderContext.Id"/>' DisplayName='<see cref="DisplayName"/>'
        /// AuthenticationFields='<see cref="AuthProviderContext.AuthenticationFields"/>'"
        /// </returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id='{0}', DisplayName='{1}', AuthenticationFields='{2}'", _ProviderContext.Id, _DisplayName, _ProviderContext.AuthenticationFields);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// If <paramref name="obj"/> is null, then this method returns false.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>True or false indicating whether or not the objects are equal.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type is compared, so a subclass of AuthProviderDefinition never
            // equals a base instance.
            var otherType = obj.GetType();

            // Comparing against a bare AuthProviderContext is allowed, so a definition can match
            // the context it wraps; that context's own Equals decides whether the reverse
            // comparison also holds.
            if (typeof(AuthProviderContext) == otherType)
            {
                return Equals((AuthProviderContext)obj);
            }

            if (GetType() != otherType)
            {
                return false;
            }

            return Equals((AuthProviderDefinition)obj);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// If <paramref name="other"/> is null, then this method returns false.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>True or false indicating whether or not the objects are equal.</returns>
        private bool Equals(AuthProviderDefinition other)
        {
            // The caller has already checked other for null and for a matching type, so
            // other._ProviderContext is never read from a null reference here.
            return _ProviderContext.Equals(other._ProviderContext);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// If <paramref name="other"/> is null, then this method returns false.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>True or false indicating whether or not the objects are equal.</returns>
        private bool Equals(AuthProviderContext other)
        {
            return _ProviderContext.Equals(other);
        }

        /// <summary>
        /// Returns the hash code for this instance based upon the instance's <see cref="ProviderContext"/>.
        /// </summary>
        public override int GetHashCode()
        {
            // Kept consistent with Equals, so a definition and its bare context land in the same
            // hash bucket.
            return _ProviderContext.GetHashCode();
        }
    }
}
