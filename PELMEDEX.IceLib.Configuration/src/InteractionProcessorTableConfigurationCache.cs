/*
 * Connects the base class's watch and cache handling to processor table configuration objects.
 * Each override passes its XML string, and its watcher when it takes one, to the matching generic
 * helper in the base. It names InteractionProcessorTableConfigurationCacheData as the type
 * argument, so the base works with that data type. The update and removal handlers take only the
 * XML string.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class InteractionProcessorTableConfigurationCache : ConfigurationWatchedObjectsCache<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property>
	{
		/// <summary>
		/// Hands the configuration manager straight to the base; this class keeps no state of its
		/// own.
		/// </summary>
		public InteractionProcessorTableConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}
		
		internal override IEnumerable<InteractionProcessorTableConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property> watcher, string xmlString)
		{
			// Calls the generic overload of the same name in the base, not this override, so there
			// is no recursion, and returns its results unchanged.
			return base.HandleObjectsFoundMessageReturnResultsImpl<InteractionProcessorTableConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property> cacher, string xmlString)
		{
			// The parameter is named cacher here, but it has the same watcher type as in the other
			// handlers.
			base.HandleObjectsToCacheImplStandard<InteractionProcessorTableConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<InteractionProcessorTableConfiguration, InteractionProcessorTableConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<InteractionProcessorTableConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			base.HandleObjectsUpdatedMessageImplStandard<InteractionProcessorTableConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<InteractionProcessorTableConfigurationCacheData>(xmlString);
		}
	}
}
