using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes AttendantOperatorProfile configuration.
    /// </summary>
    /// <remarks>This serves as the container for AttendantOperatorProfile configuration.</remarks>
    public class AttendantOperatorProfileConfigurationList :
        DynamicConfigurationList<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AttendantOperatorProfileConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AttendantOperatorProfileConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AttendantOperatorProfileConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
