/*
 * Editable list of secure input forms whose new objects are backed by
 * SecureInputFormConfigurationCacheData; all other behaviour comes from the base list.
 */
namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a list of Secure Input Forms.
    /// </summary>
    public class SecureInputFormConfigurationList : EditableConfigurationList<SecureInputFormConfiguration, SecureInputFormConfiguration.Property>
    {
        public SecureInputFormConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override SecureInputFormConfiguration CreateObjectImpl()
        {
            return Create<SecureInputFormConfigurationCacheData>();
        }
    }
}
