using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// SecurityTokenServiceAuthParameters used when the SecurityTokenServicePresenter generates an OAuth token for a workstation.
    /// </summary>
    public class SecurityTokenServiceAuthParameters
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public SecureString Password { get; set; }

        /// <summary>
        /// Gets or sets if a peristed token should be used.
        /// </summary>
        public bool UsePersistedToken { get; set; }

        /// <summary>
        /// Gets or sets whether the token should be persisted.
        /// </summary>
        public bool PersistToken { get; set; }

        /// <summary>
        /// Gets or sets the presenter factory used to create the <see cref="SecurityTokenServicePresenter"/>.
        /// </summary>
        public Func<SecurityTokenServicePresenterContext, SecurityTokenServicePresenter> PresenterFactory { get; set; }

        /// <summary>
        /// Performs a deep copy of the object.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public SecurityTokenServiceAuthParameters Clone()
        {
            // The password is duplicated with SecureString.Copy, so disposing one copy does not
            // affect the other. The presenter factory delegate is shared between the two.
            return new SecurityTokenServiceAuthParameters()
                {
                    UserName = this.UserName,
                    Password = this.Password == null ? null : this.Password.Copy(),
                    UsePersistedToken = this.UsePersistedToken,
                    PersistToken = this.PersistToken,
                    PresenterFactory = this.PresenterFactory,
                };
        }

        /// <summary>
        /// Returns a string representation of the current object instance.
        /// </summary>
        /// <returns>The value of the property for the current instance is 
        /// returned.</returns>
        public override string ToString()
        {
            // The password is left out of the string.
            return string.Format(
                CultureInfo.InvariantCulture,
                "[{0}: UserId='{1}', UsePersistedToken='{2}', PersistToken='{3}']",
                GetType().Name,
                UserName,
                UsePersistedToken,
                PersistToken);
        }
    }
}
