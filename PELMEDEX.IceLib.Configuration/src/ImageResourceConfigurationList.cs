using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents an image resource configuration list in the configuration interface.
    /// </summary>
    public class ImageResourceConfigurationList : EditableConfigurationList<ImageResourceConfiguration, ImageResourceConfiguration.Property>
    {
        /// <summary>
        /// Initializes the class with a given <see cref="ConfigurationManager" />.
        /// </summary>
        /// <param name="configurationManager">Specifies the <see cref="ConfigurationManager" />.</param>
        public ImageResourceConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }

        /// <summary>
        /// Derived classes must override this method and perform any processing necessary to
        /// create a new object.
        /// </summary>
        /// <returns>
        /// A non-null <see cref="ConfigurationObject" />.
        /// </returns>
        /// <exception cref="IceLibException">An unspecified IceLib error occurred.</exception>
        internal override ImageResourceConfiguration CreateObjectImpl()
        {
            // New objects start from fresh ImageResourceConfigurationCacheData.
            return Create<ImageResourceConfigurationCacheData>();
        }
    }
}
