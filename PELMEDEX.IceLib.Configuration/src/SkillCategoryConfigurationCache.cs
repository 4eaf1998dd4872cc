/*
 * Binds the generic watched-objects cache to skill category configurations. Found, cache and watch
 * messages forward the watcher and XML string, and updated and removed messages just the XML
 * string, to the base class's standard helpers with SkillCategoryConfigurationCacheData as the
 * type argument; this class keeps no state.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Skill Category Configuration Cache class.
	/// </summary>
	internal class SkillCategoryConfigurationCache : ConfigurationWatchedObjectsCache<SkillCategoryConfiguration, SkillCategoryConfiguration.Property>
	{
        /// <summary>
        /// All caching state lives in the base class created from this ConfigurationManager.
        /// </summary>
        public SkillCategoryConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
		{
		}

        internal override IEnumerable<SkillCategoryConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SkillCategoryConfiguration, SkillCategoryConfiguration.Property> watcher, string xmlString)
		{
			// The type argument selects the generic base overload; without it the call would
			// resolve to this override and recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<SkillCategoryConfigurationCacheData>(watcher, xmlString);
		}

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SkillCategoryConfiguration, SkillCategoryConfiguration.Property> cacher, string xmlString)
		{
            HandleObjectsToCacheImplStandard<SkillCategoryConfigurationCacheData>(cacher, xmlString);
		}

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SkillCategoryConfiguration, SkillCategoryConfiguration.Property> watcher, string xmlString)
		{
            HandleObjectsToWatchImplStandard<SkillCategoryConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
            HandleObjectsUpdatedMessageImplStandard<SkillCategoryConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
            HandleObjectsRemovedMessageImplStandard<SkillCategoryConfigurationCacheData>(xmlString);
		}
	}
}
