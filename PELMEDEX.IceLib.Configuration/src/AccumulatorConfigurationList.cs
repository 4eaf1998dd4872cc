using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Reporting;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes accumulator configuration.
    /// </summary>
    /// <remarks>This serves as the container for accumulator configuration.</remarks>
    public class AccumulatorConfigurationList :
        DynamicConfigurationList<AccumulatorConfiguration, AccumulatorConfiguration.Property>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AccumulatorConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="configurationManager"/> is a null reference (<c>Nothing</c> in
        /// Visual Basic).</exception>
        public AccumulatorConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    } // class AccumulatorConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
