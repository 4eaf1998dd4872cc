namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides the ability to query, add, update, and remove <see cref="WrapUpCodeConfiguration">WrapUpCode</see> objects.
    /// </summary>
    public class WrapUpCodeConfigurationList : EditableConfigurationList<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property>
    {
        /// <summary>
        /// Creates an instance of the WrapUpCodeConfigurationList class.
        /// </summary>
        public WrapUpCodeConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates an unsaved wrap-up code through the base class.
        /// </summary>
        internal override WrapUpCodeConfiguration CreateObjectImpl()
        {
            return Create<WrapUpCodeConfigurationCacheData>();
        }
    }
}
