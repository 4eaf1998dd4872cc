/*
 * Binds the base watch and cache handling to line group configuration objects. Each handler
 * forwards its XML string, plus its watcher where it has one, to a generic base helper with
 * LineGroupConfigurationCacheData as the type argument. The found-message handler returns the
 * objects the base builds, and the other handlers return nothing.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LineGroupConfigurationCache : ConfigurationWatchedObjectsCache<LineGroupConfiguration, LineGroupConfiguration.Property>
	{
		/// <summary>
		/// Hands the configuration manager to the base; this class holds no state of its own.
		/// </summary>
		public LineGroupConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}
		
		internal override IEnumerable<LineGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<LineGroupConfiguration, LineGroupConfiguration.Property> watcher, string xmlString)
		{
			// Uses the generic base overload of this name, not this override, so there is no
			// recursion.
			return base.HandleObjectsFoundMessageReturnResultsImpl<LineGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<LineGroupConfiguration, LineGroupConfiguration.Property> cacher, string xmlString)
		{
			base.HandleObjectsToCacheImplStandard<LineGroupConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<LineGroupConfiguration, LineGroupConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<LineGroupConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// Update and removal messages need only the XML string, not a watcher.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			base.HandleObjectsUpdatedMessageImplStandard<LineGroupConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<LineGroupConfigurationCacheData>(xmlString);
		}
	}
}
