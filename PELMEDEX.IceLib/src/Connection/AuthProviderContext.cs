using System;
using System.Globalization;
using System.Linq.Expressions;
using PELMEDEX.IceLib.Internal;
using Enum = System.Enum;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Describes an authentication provider that a user or user interface can use to authenticate with a CUIC server.
    /// </summary>
    public class AuthProviderContext
    {
        private readonly string _Id;
        private readonly AuthenticationFields _AuthenticationFields;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Localized complex string id to use with lookups.</param>
        /// <param name="authenticationFields">The type of username/password authentication this provider uses.</param>
        internal AuthProviderContext(string id, AuthenticationFields authenticationFields)
        {
            // The id may be empty but not null; Equals and GetHashCode still allow for a null id.
            Guard.ArgumentNotNull(id, "id");
            // The fields value is only checked for being defined, so None is allowed here.
            Guard.ArgumentIsValidEnumValue(authenticationFields, "authenticationFields");
            
            _Id = id;
            _AuthenticationFields = authenticationFields;
        }

        /// <summary>
        /// The complex string id for the authentication provider with respect to the ISO language of the json cache.
        /// This value can be used with Localization lookups to provide a display name in a language that matches the host cache.
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
        }

        /// <summary>
        /// The type of username/password authentication this provider uses.
        /// </summary>
        public AuthenticationFields AuthenticationFields
        {
            get
            {
                return _AuthenticationFields;
            }
        }

        internal static AuthenticationFields ToAuthenticationFields(string authenticationFieldsString)
        {
            InternalAuthenticationFields internalAuthenticationFields;
            // An unknown, empty or null name makes Enum.Parse throw, and that is mapped to None
            // instead of passing the error on.
            try
            {
                // Parsing is case-sensitive and also accepts numeric text, so a number string
                // becomes whatever internal value it matches.
                internalAuthenticationFields = (InternalAuthenticationFields) Enum.Parse(typeof (InternalAuthenticationFields), authenticationFieldsString);
            }
            catch (Exception )
            {
                internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_None;
            }

            return ToAuthenticationFields(internalAuthenticationFields);
        }

        internal static AuthenticationFields ToAuthenticationFields(InternalAuthenticationFields internalAuthenticationFields)
        {
            AuthenticationFields authenticationFields;

            // Anything other than the four known values, None included, maps to None.
            switch (internalAuthenticationFields)
            {
                case InternalAuthenticationFields.eAuthenticationFields_Browser:
                    authenticationFields = AuthenticationFields.Browser;
                    break;
                case InternalAuthenticationFields.eAuthenticationFields_CurrentUser:
                    authenticationFields = AuthenticationFields.CurrentUser;
                    break;
                case InternalAuthenticationFields.eAuthenticationFields_UserName:
                    authenticationFields = AuthenticationFields.UserName;
                    break;
                case InternalAuthenticationFields.eAuthenticationFields_UserNameAndPassword:
                    authenticationFields = AuthenticationFields.UserNameAndPassword;
                    break;
                default:
                    authenticationFields = AuthenticationFields.None;
                    break;
            }

            return authenticationFields;
        }

        internal static InternalAuthenticationFields FromAuthenticationFields(AuthenticationFields authenticationFields)
        {
            InternalAuthenticationFields internalAuthenticationFields;

            // This is the reverse of the mapping above; unknown or None values map to the internal
            // None.
            switch (authenticationFields)
            {
                case AuthenticationFields.Browser:
                    internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_Browser;
                    break;
                case AuthenticationFields.CurrentUser:
                    internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_CurrentUser;
                    break;
                case AuthenticationFields.UserName:
                    internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_UserName;
                    break;
                case AuthenticationFields.UserNameAndPassword:
                    internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_UserNameAndPassword;
                    break;
                default:
                    internalAuthenticationFields = InternalAuthenticationFields.eAuthenticationFields_None;
                    break;
            }

            return internalAuthenticationFields;
        }

        /// <summary>
        /// Convert to a string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id='{0}', AuthenticationFields='{1}'", _Id, _AuthenticationFields);
        }

        /// <summary>
        /// Checks if objects are equal.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns>True if objects are equal.</returns>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A definition compares equal to a context when its ProviderContext is equal; the
            // reverse direction depends on the definition's own Equals.
            var other = obj as AuthProviderDefinition;
            if (other != null) return Equals(other.ProviderContext);
            // Only exact same-type objects compare equal, so a derived context never equals a base
            // one.
            if (GetType() != obj.GetType()) return false;
            return Equals((AuthProviderContext)obj);
        }

        private bool Equals(AuthProviderContext other)
        {
            return string.Equals(_Id, other._Id) && _AuthenticationFields.Equals(other._AuthenticationFields);
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // Combines the id hash times 397 with the fields hash; unchecked lets the
            // multiplication wrap instead of throwing on overflow.
            unchecked
            {
                return ((_Id != null ? _Id.GetHashCode() : 0)*397) ^ _AuthenticationFields.GetHashCode();
            }
        }
    }
}
