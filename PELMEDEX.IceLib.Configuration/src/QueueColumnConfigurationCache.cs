/*
 * Binds the generic watched-objects cache to queue column configuration by forwarding each handler
 * to a base helper, with QueueColumnConfigurationCacheData as the type argument. Found, to-cache,
 * to-watch, updated and removed messages all arrive as an XML string and are passed on unchanged.
 * The first three also pass the watcher along, and nothing else happens here beyond choosing the
 * data type.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System.Collections.Generic;

	#endregion

	internal class QueueColumnConfigurationCache : ConfigurationWatchedObjectsCache<QueueColumnConfiguration, QueueColumnConfiguration.Property>
	{
		// For documentation - see IConfigurationWatchedObjectsCachable
		public QueueColumnConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override IEnumerable<QueueColumnConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<QueueColumnConfiguration, QueueColumnConfiguration.Property> watcher, string xmlString)
		{
			// This is the only handler that returns results. It calls the generic overload of the
			// same name rather than a Standard helper, and the data type given here decides how
			// the found objects are built.
			return base.HandleObjectsFoundMessageReturnResultsImpl<QueueColumnConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<QueueColumnConfiguration, QueueColumnConfiguration.Property> cacher, string xmlString)
		{
			// The parameter is named cacher, but it has the same watcher interface type as in the
			// other handlers.
			base.HandleObjectsToCacheImplStandard<QueueColumnConfigurationCacheData>(cacher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<QueueColumnConfiguration, QueueColumnConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<QueueColumnConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Updated and removed messages carry no watcher, only the XML string.
			base.HandleObjectsUpdatedMessageImplStandard<QueueColumnConfigurationCacheData>(xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<QueueColumnConfigurationCacheData>(xmlString);
		}
	}
}
