using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Contains all the <see cref="HistoricalReportConfiguration" /> objects in the Interaction Center configuration database.
    /// </summary>
    public class HistoricalReportConfigurationList : EditableConfigurationList<HistoricalReportConfiguration, HistoricalReportConfiguration.Property>
    {
        /// <summary>
        /// Constructs an object that contains a configuration list of configuration objects
        /// that are contained in a configuration list.
        /// </summary>
        /// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager" /> that is used to load existing configuration objects.</param>
        public HistoricalReportConfigurationList(ConfigurationManager configurationManager) 
            : base(configurationManager)
        {
        }

        #region ConfigurationList Overrides

        /// <summary>
        /// New objects start from a default-constructed HistoricalReportConfigurationCacheData.
        /// </summary>
        internal override HistoricalReportConfiguration CreateObjectImpl()
        {
            return Create<HistoricalReportConfigurationCacheData>();
        }
        
        #endregion
    }
}
