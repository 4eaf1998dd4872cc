/*
 * An editable list of report section configurations. It creates each new item over
 * ReportSectionConfigurationCacheData and, on first access, builds a
 * ReportSectionConfigurationProvider from the manager's session to serve list requests.
 */
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    public class ReportSectionConfigurationList : EditableConfigurationList<ReportSectionConfiguration, ReportSectionConfiguration.Property>
    {
        private ReportSectionConfigurationProvider _Provider;

        #region Base Overrides

        internal override IConfigurationProvider ConfigurationProvider
        {
            get
            {
                return _Provider ??
                       (_Provider = new ReportSectionConfigurationProvider(this.ConfigurationManager.Session));
            }
        }

        #endregion

        #region Ctors

        public ReportSectionConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The generic argument selects ReportSectionConfigurationCacheData as the storage behind
        /// each new item.
        /// </summary>
        internal override ReportSectionConfiguration CreateObjectImpl()
        {
            return Create<ReportSectionConfigurationCacheData>();
        }

        #endregion
    }
}
