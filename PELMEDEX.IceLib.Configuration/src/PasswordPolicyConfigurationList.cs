using PELMEDEX.IceLib.Interactions;
using IC = PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides access to <see cref="PasswordPolicyConfiguration"/> objects.
    /// </summary>
    public partial class PasswordPolicyConfigurationList : EditableConfigurationList<PasswordPolicyConfiguration, PasswordPolicyConfiguration.Property>
    {
        /// <summary>
        /// Creates a new instance of PasswordPolicyConfigurationList.
        /// </summary>
        /// <param name="configurationManager">The related configuration manager object.</param>
        public PasswordPolicyConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Creates a new object backed by a fresh password-policy cache data instance. The list
        /// supplies the manager.
        /// </summary>
        internal override PasswordPolicyConfiguration CreateObjectImpl()
        {
            return Create<PasswordPolicyConfigurationCacheData>();
        }
    }
}
