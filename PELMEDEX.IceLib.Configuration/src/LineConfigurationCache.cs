/*
 * Binds the base watch and cache handling to line configuration objects. Each override forwards to
 * a generic base helper with LineConfigurationCacheData as the type argument, passing the XML
 * string and, where there is one, the watcher. Only the found-message handler returns a result,
 * and it passes on what the base produces.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LineConfigurationCache : ConfigurationWatchedObjectsCache<LineConfiguration, LineConfiguration.Property>
	{
		public LineConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}
		
		internal override IEnumerable<LineConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<LineConfiguration, LineConfiguration.Property> watcher, string xmlString)
		{
			// Calls the generic overload of the same name in the base, so this override does not
			// call itself.
			return base.HandleObjectsFoundMessageReturnResultsImpl<LineConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<LineConfiguration, LineConfiguration.Property> cacher, string xmlString)
		{
			base.HandleObjectsToCacheImplStandard<LineConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<LineConfiguration, LineConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<LineConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// The update and removal handlers take no watcher, only the XML text.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			base.HandleObjectsUpdatedMessageImplStandard<LineConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<LineConfigurationCacheData>(xmlString);
		}
	}
}
