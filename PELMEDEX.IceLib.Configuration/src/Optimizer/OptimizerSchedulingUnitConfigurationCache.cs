/*
 * Adapts the shared watched-objects cache to optimizer scheduling unit configuration. Every
 * handler (found, cache, watch, updated and removed) is a one-line pass-through to the matching
 * base helper, typed with OptimizerSchedulingUnitConfigurationCacheData. The class has no fields
 * and adds no logic of its own.
 */
namespace PELMEDEX.IceLib.Configuration.Optimizer
{
	internal class OptimizerSchedulingUnitConfigurationCache : ConfigurationWatchedObjectsCache<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property>
	{
		public OptimizerSchedulingUnitConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		/// <summary>
		/// The returned sequence comes from the base helper as is, with its elements typed as
		/// OptimizerSchedulingUnitConfiguration.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<OptimizerSchedulingUnitConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<OptimizerSchedulingUnitConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<OptimizerSchedulingUnitConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<OptimizerSchedulingUnitConfiguration, OptimizerSchedulingUnitConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<OptimizerSchedulingUnitConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<OptimizerSchedulingUnitConfigurationCacheData>(xmlString);
		}

		/// <summary>
		/// Removal goes through the Standard helper, with no sub-object variant.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<OptimizerSchedulingUnitConfigurationCacheData>(xmlString);
		}
	}
}
