using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant outboundProfile configuration.
    /// </summary>
    /// <remarks>This serves as the container for attendant outboundProfile configuration.</remarks>
    public class AttendantOutboundProfileConfigurationList :
        DynamicConfigurationList<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AttendantOutboundProfileConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AttendantOutboundProfileConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AttendantOutboundProfileConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
