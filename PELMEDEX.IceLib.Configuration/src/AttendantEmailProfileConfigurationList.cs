using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant e-mail profile configuration.
    /// </summary>
    /// <remarks>This serves as the container for attendant e-mail profile configuration.</remarks>
    public class AttendantEmailProfileConfigurationList :
        DynamicConfigurationList<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AttendantEmailProfileConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AttendantEmailProfileConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AttendantEmailProfileConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
