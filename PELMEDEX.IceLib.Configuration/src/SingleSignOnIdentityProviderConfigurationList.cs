using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A collection of <see cref="Configuration.SingleSignOnIdentityProviderConfiguration">SingleSignOnIdentityProviderConfiguration</see> objects.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.SingleSignOnIdentityProvider)]
    public class SingleSignOnIdentityProviderConfigurationList : ConfigurationList<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleSignOnIdentityProviderConfigurationList">SingleSignOnIdentityProviderConfigurationList</see> class.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager">ConfigurationManager</see> used to reference the <see cref="PELMEDEX.IceLib.Connection.Session">Session</see>.</param>
        public SingleSignOnIdentityProviderConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
