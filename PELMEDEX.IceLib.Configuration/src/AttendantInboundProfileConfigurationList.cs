using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes AttendantInboundProfile configuration.
    /// </summary>
    /// <remarks>This serves as the container for AttendantInboundProfile configuration.</remarks>
    public class AttendantInboundProfileConfigurationList :
        DynamicConfigurationList<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AttendantInboundProfileConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AttendantInboundProfileConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AttendantInboundProfileConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
