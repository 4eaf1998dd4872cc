namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides the ability to query, add, update, and remove only the Label property of WrapUpCategory objects.
    /// </summary>
    public class WrapUpCategoryConfigurationList : EditableConfigurationList<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property>
    {
        /// <summary>
        /// Creates an instance of the WrapUpCategoryConfigurationList class.
        /// </summary>
        public WrapUpCategoryConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates an unsaved wrap-up category through the base class.
        /// </summary>
        internal override WrapUpCategoryConfiguration CreateObjectImpl()
        {
            return Create<WrapUpCategoryConfigurationCacheData>();
        }
    }
}
