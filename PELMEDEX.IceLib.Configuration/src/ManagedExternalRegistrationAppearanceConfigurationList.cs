namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to get the configurations of managed appearances.
    /// </summary>
    internal class ManagedExternalRegistrationAppearanceConfigurationList : EditableConfigurationList<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="configurationManager">Manager object used to dispatch requests.</param>
        public ManagedExternalRegistrationAppearanceConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>Creates a new managed appearance that can be added to the list.</summary>
        /// <returns>A new <see cref="ManagedExternalRegistrationAppearanceConfiguration"/>.</returns>
        internal override ManagedExternalRegistrationAppearanceConfiguration CreateObjectImpl()
        {
            // The list creates entries even though Commit on each entry always throws.
            return Create<ManagedExternalRegistrationAppearanceConfigurationCacheData>();
        }
    }
}
