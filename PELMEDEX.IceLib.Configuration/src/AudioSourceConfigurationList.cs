using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes audioSource configuration.
    /// </summary>
    /// <remarks>This serves as the container for audioSource configuration.</remarks>
    public class AudioSourceConfigurationList :
        DynamicConfigurationList<AudioSourceConfiguration, AudioSourceConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AudioSourceConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AudioSourceConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AudioSourceConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
