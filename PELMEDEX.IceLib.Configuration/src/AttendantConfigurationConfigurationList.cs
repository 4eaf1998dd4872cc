using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes attendant configuration configuration.
    /// </summary>
    /// <remarks>This serves as the container for attendant configuration configuration.</remarks>
    [Obsolete("AttendantConfigurationConfigurationList is no longer used.")]
    public class AttendantConfigurationConfigurationList :
        DynamicConfigurationList<AttendantConfigurationConfiguration, AttendantConfigurationConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AttendantConfigurationConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AttendantConfigurationConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AttendantConfigurationConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
