/*
 * Binds the generic watched-objects cache to single sign-on identity provider configurations. Each
 * handler forwards its XML string, plus the watcher for the found, cache and watch messages, to
 * the base class's standard helper with SingleSignOnIdentityProviderConfigurationCacheData as the
 * type argument; updated and removed messages carry no watcher. Nothing is stored in this class.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Single Sign On Identity Provider Configuration Cache class.
	/// </summary>
	internal class SingleSignOnIdentityProviderConfigurationCache : ConfigurationWatchedObjectsCache<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property>
	{
        /// <summary>
        /// All cache state is held by the base class, built from the given ConfigurationManager.
        /// </summary>
        public SingleSignOnIdentityProviderConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
		{
		}

        internal override IEnumerable<SingleSignOnIdentityProviderConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument selects the generic base overload, so this is not a
			// recursive call to the override.
			return HandleObjectsFoundMessageReturnResultsImpl<SingleSignOnIdentityProviderConfigurationCacheData>(watcher, xmlString);
		}

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property> cacher, string xmlString)
		{
            HandleObjectsToCacheImplStandard<SingleSignOnIdentityProviderConfigurationCacheData>(cacher, xmlString);
		}

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SingleSignOnIdentityProviderConfiguration, SingleSignOnIdentityProviderConfiguration.Property> watcher, string xmlString)
		{
            HandleObjectsToWatchImplStandard<SingleSignOnIdentityProviderConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// Updates are applied through the data type alone, with no watcher involved.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
            HandleObjectsUpdatedMessageImplStandard<SingleSignOnIdentityProviderConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
            HandleObjectsRemovedMessageImplStandard<SingleSignOnIdentityProviderConfigurationCacheData>(xmlString);
		}
	}
}
