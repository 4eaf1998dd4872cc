
namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a dynamic list of Layout Objects
    /// </summary>
    public class LayoutConfigurationList : EditableConfigurationList<LayoutConfiguration, LayoutConfiguration.Property>
    {

        #region Constructor(s)
        /// <summary>
        /// Standard util constructor.
        /// </summary>
        /// <param name="configurationManager"></param>
        public LayoutConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) {}
        #endregion

        /// <summary>
        /// Builds a new, unsaved layout backed by fresh LayoutConfigurationCacheData.
        /// </summary>
        internal override LayoutConfiguration CreateObjectImpl()
        {
            return Create<LayoutConfigurationCacheData>();
        }
    }
}
