using PELMEDEX.IceLib.Interactions;
using IC = PELMEDEX.IceLib.Connection;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides access to <see cref="PhoneNumberClassificationConfiguration"/> objects.
    /// </summary>
    public partial class PhoneNumberClassificationConfigurationList : EditableConfigurationList<PhoneNumberClassificationConfiguration, PhoneNumberClassificationConfiguration.Property>
    {
        /// <summary>
        /// Creates a new instance of PhoneNumberClassificationConfigurationList.
        /// </summary>
        /// <param name="configurationManager">The related configuration manager object.</param>
        public PhoneNumberClassificationConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Builds a new classification object over a fresh cache data instance of the matching
        /// type.
        /// </summary>
        internal override PhoneNumberClassificationConfiguration CreateObjectImpl()
        {
            return this.Create<PhoneNumberClassificationConfigurationCacheData>();
        }
    }
}
