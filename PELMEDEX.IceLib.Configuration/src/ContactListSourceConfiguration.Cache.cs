/*
 * Adapts the generic watched-objects cache to contact list source configurations. Each override
 * hands its XML string, and the watcher where it takes one, to a base-class helper. It supplies
 * ContactListSourceConfigurationCacheData as the type argument, so the shared code knows which
 * cache-data class to work with.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class ContactListSourceConfigurationCache : ConfigurationWatchedObjectsCache<ContactListSourceConfiguration, ContactListSourceConfiguration.Property>
	{
		/// <summary>
		/// The configuration manager goes straight to the base, and this class adds no state of its
		/// own.
		/// </summary>
		public ContactListSourceConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<ContactListSourceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument selects the generic base overload, so this call does not
			// recurse into the override that contains it.
			return HandleObjectsFoundMessageReturnResultsImpl<ContactListSourceConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<ContactListSourceConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ContactListSourceConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<ContactListSourceConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ContactListSourceConfigurationCacheData>(xmlString);
		}
	}
}
