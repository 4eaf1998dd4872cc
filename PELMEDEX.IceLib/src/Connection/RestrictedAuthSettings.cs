using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Authentication settings that carry no user or credentials. Clone returns a new empty
    /// instance and SetParameters adds nothing.
    /// </summary>
    internal class RestrictedAuthSettings : AuthSettings
    {
        /// <summary>
        /// Initializes an instance of the <see cref="RestrictedAuthSettings"/> class.
        /// </summary>
        public RestrictedAuthSettings()
        {
        }

        /// <summary>
        /// Performs a deep copy of the authentication settings.
        /// </summary>
        /// <returns>The cloned authentication settings.</returns>
        public override AuthSettings Clone()
        {
            return new RestrictedAuthSettings();
        }

        /// <summary>
        /// Returns a string representation of the current object instance.
        /// </summary>
        /// <returns>The value of the property for the current instance is 
        /// returned.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}]", GetType().Name);
        }

        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            // Adds no parameters and always reports success.
            return true;
        }

        internal override string UserId
        {
            get
            {
                // There is no user behind these settings, so the ID is null.
                return null;
            }
        }
    }
}
