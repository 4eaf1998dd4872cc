/*
 * Binds the generic watched-objects cache to secure input form configurations: every message
 * handler here forwards its XML string, and the watcher where one is given, to a standard
 * base-class helper with SecureInputFormConfigurationCacheData as the type argument, so that data
 * class decides the property layout of each cached object. No state is kept here; all caching
 * lives in the base class built from the ConfigurationManager.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Secure Input Form Configuration Cache class.
	/// </summary>
	internal class SecureInputFormConfigurationCache : ConfigurationWatchedObjectsCache<SecureInputFormConfiguration, SecureInputFormConfiguration.Property>
	{
        public SecureInputFormConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
		{
		}

        internal override IEnumerable<SecureInputFormConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SecureInputFormConfiguration, SecureInputFormConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument makes this call the generic base overload rather than
			// this override, so it does not recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<SecureInputFormConfigurationCacheData>(watcher, xmlString);
		}

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SecureInputFormConfiguration, SecureInputFormConfiguration.Property> cacher, string xmlString)
		{
            HandleObjectsToCacheImplStandard<SecureInputFormConfigurationCacheData>(cacher, xmlString);
		}

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SecureInputFormConfiguration, SecureInputFormConfiguration.Property> watcher, string xmlString)
		{
            HandleObjectsToWatchImplStandard<SecureInputFormConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
            HandleObjectsUpdatedMessageImplStandard<SecureInputFormConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
            HandleObjectsRemovedMessageImplStandard<SecureInputFormConfigurationCacheData>(xmlString);
		}
	}
}
