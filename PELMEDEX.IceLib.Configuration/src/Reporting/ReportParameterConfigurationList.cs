/*
 * Editable list of report parameter configuration items that reads and writes through a
 * ReportParameterConfigurationProvider, created lazily from ConfigurationManager.Session and
 * cached per list.
 */
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    public class ReportParameterConfigurationList : EditableConfigurationList<ReportParameterConfiguration, ReportParameterConfiguration.Property>
    {
        private ReportParameterConfigurationProvider _Provider;

        internal override IConfigurationProvider ConfigurationProvider
        {
            get
            {
                return _Provider
                    ?? (_Provider = new ReportParameterConfigurationProvider(ConfigurationManager.Session));
            }
        }

        public ReportParameterConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }

        /// <summary>
        /// Asks the inherited Create helper for an item backed by
        /// ReportParameterConfigurationCacheData.
        /// </summary>
        internal override ReportParameterConfiguration CreateObjectImpl()
        {
            return Create<ReportParameterConfigurationCacheData>();
        }

    }
}
