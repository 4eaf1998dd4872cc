using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes account code configuration.
    /// </summary>
    /// <remarks>This serves as the container for account code configuration.</remarks>
    public class AccountCodesConfigurationContainer :
        ConfigurationContainer<AccountCodesConfiguration, AccountCodesConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AccountCodesConfigurationContainer"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AccountCodesConfigurationContainer(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AccountCodesConfigurationContainer
} // namespace PELMEDEX.IceLib.Configuration
