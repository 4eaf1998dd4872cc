/*
 * Forwards each wrap-up code configuration message, received as an XML string, to the shared
 * routine for that message kind in ConfigurationWatchedObjectsCache, with
 * WrapUpCodeConfigurationCacheData as the type argument. Found, cache and watch messages also
 * carry the requesting watcher.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A cache used for specifically caching or watching multiple wrap-up codes.
	/// </summary>
	internal class WrapUpCodeConfigurationCache : ConfigurationWatchedObjectsCache<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property>
	{
		/// <summary>
		/// Only passes the manager on to the base cache.
		/// </summary>
		public WrapUpCodeConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}


		internal override IEnumerable<WrapUpCodeConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property> watcher, string xmlString)
		{
			// Calls the generic overload with the same name, and the type argument is what keeps
			// this from recursing.
			return HandleObjectsFoundMessageReturnResultsImpl<WrapUpCodeConfigurationCacheData>(watcher, xmlString);
		}
		

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<WrapUpCodeConfigurationCacheData>(cacher, xmlString);
		}


		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<WrapUpCodeConfiguration, WrapUpCodeConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<WrapUpCodeConfigurationCacheData>(watcher, xmlString);
		}


		/// <summary>
		/// Updates carry no watcher, so they are applied from the XML alone.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<WrapUpCodeConfigurationCacheData>(xmlString);
		}


		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<WrapUpCodeConfigurationCacheData>(xmlString);
		}
	}
}
