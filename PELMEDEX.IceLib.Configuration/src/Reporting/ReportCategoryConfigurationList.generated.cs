using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Contains all the <see cref="ReportCategoryConfiguration" /> objects in the Interaction Center configuration database.
    /// </summary>
    public class ReportCategoryConfigurationList : EditableConfigurationList<ReportCategoryConfiguration, ReportCategoryConfiguration.Property>
    {
        /// <summary>
        /// Created on first use; it is separate from the provider held by each cache data.
        /// </summary>
        private ReportCategoryConfigurationProvider _Provider;

        internal override IConfigurationProvider ConfigurationProvider {
            get {
                // The lazy creation is not synchronized; concurrent first access may create more
                // than one provider.
                return _Provider ?? (_Provider = new ReportCategoryConfigurationProvider(ConfigurationManager.Session));
            }
        }

        /// <summary>
        /// Constructs an object that contains a configuration list of configuration objects
        /// that are contained in a configuration list.
        /// </summary>
        /// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager" /> that is used to load existing configuration objects.</param>
        public ReportCategoryConfigurationList(ConfigurationManager configurationManager) 
            : base(configurationManager)
        {
        }

        #region ConfigurationList Overrides

        /// <summary>
        /// New categories start from a default-constructed ReportCategoryConfigurationCacheData
        /// with the full property collection.
        /// </summary>
        internal override ReportCategoryConfiguration CreateObjectImpl()
        {
            return Create<ReportCategoryConfigurationCacheData>();
        }
        
        #endregion
    }
}
