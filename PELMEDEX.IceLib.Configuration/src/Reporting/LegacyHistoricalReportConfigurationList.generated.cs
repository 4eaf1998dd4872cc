using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Contains all the <see cref="LegacyHistoricalReportConfiguration" /> objects in the Interaction Center configuration database.
    /// </summary>
    public class LegacyHistoricalReportConfigurationList : DynamicConfigurationList<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property>
    {
        /// <summary>
        /// Constructs an object that contains a dynamic list of configuration objects
        /// that are contained in a dynamic list.
        /// </summary>
        /// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager" /> that is used to load more configuration objects.</param>
        public LegacyHistoricalReportConfigurationList(ConfigurationManager configurationManager) 
            : base(configurationManager)
        {
        }
    }
}
