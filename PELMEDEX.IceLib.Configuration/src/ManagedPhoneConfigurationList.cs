/*
 * Manages managed phone configuration objects together with three child collections: external
 * registration, shared station and station appearances. The constructor builds, for each child
 * kind, one watcher hung under the base list's own watcher, one child list for creating new child
 * objects, and one sub-object map from the metadata registry. When query settings are
 * hierarchical, name a child property and carry a child query for it, the overrides pass that
 * child query to the child kind. They write the child query's search definitions, and they start
 * caching or watching the cache chosen by the map's SubObjectAdminObjectType. The stop methods
 * take no settings, so they visit all three kinds and release only what the cache reports as
 * active for the matching watcher field.
 */
using System;
using System.Xml;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Configuration list class.
	/// </summary>
	internal class ManagedPhoneConfigurationList : EditableConfigurationList<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property>
	{
		#region Fields.......

		/// <summary>
		/// This watcher instance is the handle passed to the external registration cache in
		/// StartCaching/StartWatching and again in IsCaching/StopCaching and
		/// IsWatching/StopWatching. Replacing or recreating it between a start and a stop would
		/// leave the stop checks looking for a different watcher.
		/// </summary>
		private readonly IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> _ManagedExternalRegistrationAppearanceListWatcher;
		/// <summary>
		/// Kept only so CreateManagedExternalRegistrationAppearance has a list to create objects
		/// from. Search definitions and query settings use fresh lists built per call instead.
		/// </summary>
		private readonly ManagedExternalRegistrationAppearanceConfigurationList _ManagedExternalRegistrationAppearanceConfigurationList;

		private readonly IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> _ManagedSharedStationAppearanceListWatcher;
		private readonly ManagedSharedStationAppearanceConfigurationList _ManagedSharedStationAppearanceConfigurationList;

		private readonly IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> _ManagedStationAppearanceListWatcher;
		private readonly ManagedStationAppearanceConfigurationList _ManagedStationAppearanceConfigurationList;

		/// <summary>
		/// Each map comes from the registry for one child property of ManagedPhoneConfiguration and
		/// may be null. A null map makes every cache method below skip that kind and log a warning,
		/// while the other two kinds still run.
		/// </summary>
		private readonly ConfigurationSubObjectMap _ExternalRegistrationConfigurationSubObjectMap;
		private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap;
		private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap;

		#endregion

		#region Constructors.

		public ManagedPhoneConfigurationList(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
			// The watcher is added to ChildWatchers of the base list's _ConfigurationWatcher right
			// after it is built, so the child watchers hang off this list's watcher. The other two
			// kinds follow the same three steps.
			_ManagedExternalRegistrationAppearanceListWatcher = new ConfigurationList<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>.ConfigurationWatcher(null);
			_ConfigurationWatcher.ChildWatchers.Add(_ManagedExternalRegistrationAppearanceListWatcher);
			_ManagedExternalRegistrationAppearanceConfigurationList = new ManagedExternalRegistrationAppearanceConfigurationList(configurationManager);

			_ManagedSharedStationAppearanceListWatcher = new ConfigurationList<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>.ConfigurationWatcher(null);
			_ConfigurationWatcher.ChildWatchers.Add(_ManagedSharedStationAppearanceListWatcher);
			_ManagedSharedStationAppearanceConfigurationList = new ManagedSharedStationAppearanceConfigurationList(configurationManager);

			_ManagedStationAppearanceListWatcher = new ConfigurationList<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>.ConfigurationWatcher(null);
			_ConfigurationWatcher.ChildWatchers.Add(_ManagedStationAppearanceListWatcher);
			_ManagedStationAppearanceConfigurationList = new ManagedStationAppearanceConfigurationList(configurationManager);

			// Looked up once here and reused by all four start/stop methods. The registry key is
			// the ManagedPhoneConfiguration property that holds the child collection, not the
			// child type.
			_ExternalRegistrationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances);
			_SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances);
			_StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ManagedPhoneConfiguration.Property>(ManagedPhoneConfiguration.Property.ManagedStationAppearances);
		}

		#endregion

		#region SubObj Methods......

		/// <summary>
		/// Delegates to the external registration list built in the constructor, so repeated calls
		/// share that one list.
		/// </summary>
		public ManagedExternalRegistrationAppearanceConfiguration CreateManagedExternalRegistrationAppearance()
		{
			return _ManagedExternalRegistrationAppearanceConfigurationList.CreateObject();
		}

		public ManagedSharedStationAppearanceConfiguration CreateManagedSharedStationAppearance()
		{
			return _ManagedSharedStationAppearanceConfigurationList.CreateObject();
		}

		public ManagedStationAppearanceConfiguration CreateManagedStationAppearance()
		{
			return _ManagedStationAppearanceConfigurationList.CreateObject();
		}

		#endregion

		#region Internal Methods......

		/// <summary>
		/// Write child objects to the XmlWriter.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="xmlWriter">The xml writer.</param>
		internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> settings, XmlWriter xmlWriter)
		{
			// The base writes the phone's own search definitions first, and child definitions are
			// appended afterwards into the same writer. Moving the base call after the child
			// blocks would change the order of the written XML.
			base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

			// A plain QuerySettings instance fails this cast and yields null. In that case only
			// the base output is written and no child definitions appear.
			HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings> hierarchicalQuerySettings = settings as HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null)
			{
				// All three tests must pass: the child property is requested, ChildQueries exists,
				// and a child query is set for this kind. For example, if PropertiesInQuery holds
				// ManagedExternalRegistrationAppearances but
				// ChildQueries.ManagedExternalRegistrationAppearance is null, nothing is written
				// for that kind.
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedExternalRegistrationAppearance != null)
				{
					// A new list is built on each call rather than using the field. It writes only
					// the child query's definitions into the shared writer.
					ManagedExternalRegistrationAppearanceConfigurationList managedExternalRegistrationAppearanceConfigurationList = new ManagedExternalRegistrationAppearanceConfigurationList(ConfigurationManager);
					managedExternalRegistrationAppearanceConfigurationList.SearchDefinitionsIntoXmlWriter(hierarchicalQuerySettings.ChildQueries.ManagedExternalRegistrationAppearance, xmlWriter);
				}
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedSharedStationAppearance != null)
				{
					ManagedSharedStationAppearanceConfigurationList managedSharedStationAppearanceConfigurationList = new ManagedSharedStationAppearanceConfigurationList(ConfigurationManager);
					managedSharedStationAppearanceConfigurationList.SearchDefinitionsIntoXmlWriter(hierarchicalQuerySettings.ChildQueries.ManagedSharedStationAppearance, xmlWriter);
				}
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedStationAppearance != null)
				{
					ManagedStationAppearanceConfigurationList managedStationAppearanceConfigurationList = new ManagedStationAppearanceConfigurationList(ConfigurationManager);
					managedStationAppearanceConfigurationList.SearchDefinitionsIntoXmlWriter(hierarchicalQuerySettings.ChildQueries.ManagedStationAppearance, xmlWriter);
				}
			}
		}

		/// <summary>
		/// Uses the same three-part test as the search definitions, so caching starts only for
		/// child kinds whose definitions were written. Unlike
		/// ConstructSearchDefinitionsXmlWriterBody, this override does not call a base
		/// implementation.
		/// </summary>
		internal override void StartCachingChildren(QuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> settings)
		{
			HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings> hierarchicalQuerySettings = settings as HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null)
			{
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedExternalRegistrationAppearance != null)
				{
					// Without a sub-object map there is no admin object type to pick a cache by,
					// so this kind is only reported and skipped.
					if (_ExternalRegistrationConfigurationSubObjectMap != null)
					{
						// The cache is chosen by the map's SubObjectAdminObjectType. The stop
						// methods repeat this lookup with the same key before checking and
						// releasing the watcher.
						ConfigurationWatchedObjectsCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
						// The watcher field, not a new one, is registered, so StopCachingChildren
						// can match it through IsCaching.
						configurationListCache.StartCaching(_ManagedExternalRegistrationAppearanceListWatcher);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for ExternalRegistration property.");
					}
				}
				// Same gating as the external registration block, now checking the shared station
				// property and child query.
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedSharedStationAppearance != null)
				{
					if (_SharedStationConfigurationSubObjectMap != null)
					{
						ConfigurationWatchedObjectsCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
						configurationListCache.StartCaching(_ManagedSharedStationAppearanceListWatcher);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
					}
				}
				// Same gating for station appearances; each of the three blocks is evaluated
				// independently of the others.
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedStationAppearance != null)
				{
					if (_StationConfigurationSubObjectMap != null)
					{
						ConfigurationWatchedObjectsCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
						configurationListCache.StartCaching(_ManagedStationAppearanceListWatcher);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
					}
				}
			}
		}

		/// <summary>
		/// No settings reach this method, so it cannot tell which kinds were started and visits all
		/// three. A null map still logs its warning here, even when that kind was never requested.
		/// </summary>
		internal override void StopCachingChildren()
		{
			if (_ExternalRegistrationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
				// The IsCaching guard means kinds that were not started are left alone. For
				// example, after a query that named only station appearances, the external
				// registration and shared station caches are checked but StopCaching is not called
				// on them.
				if (configurationListCache.IsCaching(_ManagedExternalRegistrationAppearanceListWatcher))
				{
					configurationListCache.StopCaching(_ManagedExternalRegistrationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for ExternalRegistration property.");
			}
			// Each kind is released independently, so a null map for one kind does not stop the
			// others from being released.
			if (_SharedStationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationListCache.IsCaching(_ManagedSharedStationAppearanceListWatcher))
				{
					configurationListCache.StopCaching(_ManagedSharedStationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
			}
			if (_StationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationListCache.IsCaching(_ManagedStationAppearanceListWatcher))
				{
					configurationListCache.StopCaching(_ManagedStationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
			}
		}

		/// <summary>
		/// Same gating as StartCachingChildren. Here the child query's own property list is also
		/// passed, so the cache is told which child properties to watch.
		/// </summary>
		internal override void StartWatchingChildren(QuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> settings)
		{
			HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings> hierarchicalQuerySettings = settings as HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings>;
			if (hierarchicalQuerySettings != null)
			{
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedExternalRegistrationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedExternalRegistrationAppearance != null)
				{
					if (_ExternalRegistrationConfigurationSubObjectMap != null)
					{
						ConfigurationWatchedObjectsCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
						// For example, if the external registration child query lists two
						// properties, only that property set is handed to StartWatching, not the
						// phone-level PropertiesInQuery.
						configurationListCache.StartWatching(_ManagedExternalRegistrationAppearanceListWatcher, hierarchicalQuerySettings.ChildQueries.ManagedExternalRegistrationAppearance.PropertiesInQuery);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for ExternalRegistration property.");
					}
				}
				// Same conditions, applied to shared station appearances with their own child
				// query.
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedSharedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedSharedStationAppearance != null)
				{
					if (_SharedStationConfigurationSubObjectMap != null)
					{
						ConfigurationWatchedObjectsCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
						configurationListCache.StartWatching(_ManagedSharedStationAppearanceListWatcher, hierarchicalQuerySettings.ChildQueries.ManagedSharedStationAppearance.PropertiesInQuery);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
					}
				}
				// Same conditions, applied to station appearances with their own child query.
				if (hierarchicalQuerySettings.PropertiesInQuery.Contains(ManagedPhoneConfiguration.Property.ManagedStationAppearances) && hierarchicalQuerySettings.ChildQueries != null && hierarchicalQuerySettings.ChildQueries.ManagedStationAppearance != null)
				{
					if (_StationConfigurationSubObjectMap != null)
					{
						ConfigurationWatchedObjectsCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
						configurationListCache.StartWatching(_ManagedStationAppearanceListWatcher, hierarchicalQuerySettings.ChildQueries.ManagedStationAppearance.PropertiesInQuery);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
					}
				}
			}
		}

		/// <summary>
		/// Mirrors StopCachingChildren, but uses IsWatching and StopWatching. Caching and watching
		/// are tracked separately, so stopping one does not stop the other.
		/// </summary>
		internal override void StopWatchingChildren()
		{
			if (_ExternalRegistrationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>(_ExternalRegistrationConfigurationSubObjectMap.SubObjectAdminObjectType);
				// Skips watchers that StartWatchingChildren never registered, for example a kind
				// whose child query was null.
				if (configurationListCache.IsWatching(_ManagedExternalRegistrationAppearanceListWatcher))
				{
					configurationListCache.StopWatching(_ManagedExternalRegistrationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for ExternalRegistration property.");
			}
			if (_SharedStationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationListCache.IsWatching(_ManagedSharedStationAppearanceListWatcher))
				{
					configurationListCache.StopWatching(_ManagedSharedStationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStation property.");
			}
			if (_StationConfigurationSubObjectMap != null)
			{
				ConfigurationWatchedObjectsCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> configurationListCache = ConfigurationManager.GetConfigurationListCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (configurationListCache.IsWatching(_ManagedStationAppearanceListWatcher))
				{
					configurationListCache.StopWatching(_ManagedStationAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for Station property.");
			}
		}

		#endregion

		#region Public Methods.......

		/// <summary>
		/// Creates a query setting for use when querying for items in the
		/// list.
		/// </summary>
		/// <returns>A new set of settings.</returns>
		public HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings> CreateQuerySettings()
		{
			// Only settings of this hierarchical type pass the casts in the overrides above. Plain
			// QuerySettings would leave every child kind out of search definitions, caching and
			// watching.
			return new HierarchicalQuerySettings<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property, ManagedPhoneQueryChildrenSettings>();
		}

		/// <summary>
		/// Creates query settings for querying ExternalRegistration Appearances.
		/// </summary>
		/// <returns>New query settings.</returns>
		public QuerySettings<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> CreateExternalRegistrationQuerySettings()
		{
			// Builds a throwaway child list and returns whatever that list's CreateQuerySettings
			// produces. The field list from the constructor is not reused.
			ManagedExternalRegistrationAppearanceConfigurationList managedExternalRegistrationAppearanceConfigurationList = new ManagedExternalRegistrationAppearanceConfigurationList(ConfigurationManager);
			return managedExternalRegistrationAppearanceConfigurationList.CreateQuerySettings();
		}
		/// <summary>
		/// Creates query settings for querying SharedStation Appearances.
		/// </summary>
		/// <returns>New query settings.</returns>
		public QuerySettings<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> CreateSharedStationQuerySettings()
		{
			// Same pattern for shared station appearances: a throwaway list supplies the settings.
			ManagedSharedStationAppearanceConfigurationList managedSharedStationAppearanceConfigurationList = new ManagedSharedStationAppearanceConfigurationList(ConfigurationManager);
			return managedSharedStationAppearanceConfigurationList.CreateQuerySettings();
		}
		/// <summary>
		/// Creates query settings for querying Station Appearances.
		/// </summary>
		/// <returns>New query settings.</returns>
		public QuerySettings<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> CreateStationQuerySettings()
		{
			// Same pattern for station appearances: a throwaway list supplies the settings.
			ManagedStationAppearanceConfigurationList managedStationAppearanceConfigurationList = new ManagedStationAppearanceConfigurationList(ConfigurationManager);
			return managedStationAppearanceConfigurationList.CreateQuerySettings();
		}
		#endregion

		internal override ManagedPhoneConfiguration CreateObjectImpl()
		{
			// Builds the phone object through the base Create helper, with
			// ManagedPhoneConfigurationCacheData as the type argument.
			return Create<ManagedPhoneConfigurationCacheData>();
		}
	}
}
