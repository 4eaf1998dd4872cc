/*
 * Manages phone template configuration objects along with two kinds of child appearance objects:
 * shared-station appearances and station appearances. The constructor creates one child watcher
 * per kind, registers both under this list's own watcher, and looks up the sub-object map for each
 * child property once. When a hierarchical query asks for a child property and also supplies a
 * child query, the list appends that child's search definitions to the XML request. In the same
 * case it starts caching or watching the child cache, which it finds through the map's admin
 * object type. The stop methods undo this for both kinds without looking at any settings, and a
 * missing map only produces a warning trace for that kind.
 */
namespace PELMEDEX.IceLib.Configuration
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;

	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Internal;
	using PELMEDEX.IceLib.Interactions;
	using PELMEDEX.IceLib.Configuration.DataTypes;
	using PELMEDEX.IceLib.Reporting;
	using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;

	using PELMEDEX.IceLib.Configuration;
	
	/// <summary>
	/// Editable list of phone templates whose hierarchical queries can also pull in the two child
	/// appearance lists held below.
	/// </summary>
	internal class ManagedPhoneTemplateConfigurationList : EditableConfigurationList<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>
	{
#region Members

		/// <summary>
		/// Child watcher created once and reused in every start, stop and IsCaching/IsWatching
		/// call, so the stop methods find the same registration the start methods made.
		/// </summary>
		private readonly IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> _ManagedSharedStationTemplateAppearanceListWatcher;
		/// <summary>
		/// Used only to create new shared-station appearance objects; queries and search
		/// definitions build their own child list instances instead.
		/// </summary>
		private readonly ManagedSharedStationTemplateAppearanceConfigurationList _ManagedSharedStationTemplateAppearanceConfigurationList;
		private readonly IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> _ManagedStationTemplateAppearanceListWatcher;
		private readonly ManagedStationTemplateAppearanceConfigurationList _ManagedStationTemplateAppearanceConfigurationList;
		/// <summary>
		/// Sub-object map for the shared-station appearances property; it may be null, and every
		/// use checks for that and traces a warning instead of throwing.
		/// </summary>
		private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap;
		private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap;

#endregion

		/// <summary>
		/// Order matters only in that both child watchers must be added to
		/// _ConfigurationWatcher.ChildWatchers before any caching or watching method hands them to
		/// a child cache.
		/// </summary>
		public ManagedPhoneTemplateConfigurationList(ConfigurationManager configurationManager): base(configurationManager)
		{
			_ManagedSharedStationTemplateAppearanceListWatcher = new ConfigurationList<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>.ConfigurationWatcher(null);
			// Links the shared-station child watcher beneath this list's own watcher from the base
			// class.
			_ConfigurationWatcher.ChildWatchers.Add(_ManagedSharedStationTemplateAppearanceListWatcher);
			_ManagedSharedStationTemplateAppearanceConfigurationList = new ManagedSharedStationTemplateAppearanceConfigurationList(configurationManager);
			_ManagedStationTemplateAppearanceListWatcher = new ConfigurationList<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>.ConfigurationWatcher(null);
			_ConfigurationWatcher.ChildWatchers.Add(_ManagedStationTemplateAppearanceListWatcher);
			_ManagedStationTemplateAppearanceConfigurationList = new ManagedStationTemplateAppearanceConfigurationList(configurationManager);
			// Looked up once here, not per query; a null result disables caching and watching for
			// that child kind for the whole life of this list.
			_SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
			_StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
		}


		/// <summary>
		/// Delegates to the retained child list, so the new object is bound to the same
		/// configuration manager as this list.
		/// </summary>
		public ManagedSharedStationTemplateAppearanceConfiguration CreateManagedSharedStationTemplateAppearance()
		{
			return _ManagedSharedStationTemplateAppearanceConfigurationList.CreateObject();
		}

		public ManagedStationTemplateAppearanceConfiguration CreateManagedStationTemplateAppearance()
		{
			return _ManagedStationTemplateAppearanceConfigurationList.CreateObject();
		}

		/// <summary>
		/// The base class writes this list's own search definitions first, and then child
		/// definitions are appended to the same writer. A child block is written only when all
		/// three conditions hold: the settings are hierarchical, the child property is in
		/// PropertiesInQuery, and ChildQueries holds a non-null query for that child. For example,
		/// if ManagedStationTemplateAppearances is requested but
		/// ChildQueries.ManagedStationTemplateAppearance is null, only the base output is produced.
		/// </summary>
		internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> settings, XmlWriter xmlWriter)
		{
			base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

			// With plain QuerySettings this cast yields null, so no child definitions are added.
			var querySettings = settings as HierarchicalQuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property, ManagedPhoneTemplateQueryChildrenSettings>;
			if (querySettings != null)
			{
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedSharedStationTemplateAppearance != null)
				{
					// A fresh child list is built per call just to serialize the child query; the
					// retained field instance is not used here.
					var configurationList = new ManagedSharedStationTemplateAppearanceConfigurationList(ConfigurationManager);
					configurationList.SearchDefinitionsIntoXmlWriter(querySettings.ChildQueries.ManagedSharedStationTemplateAppearance, xmlWriter);
				}
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedStationTemplateAppearance != null)
				{
					var configurationList = new ManagedStationTemplateAppearanceConfigurationList(ConfigurationManager);
					configurationList.SearchDefinitionsIntoXmlWriter(querySettings.ChildQueries.ManagedStationTemplateAppearance, xmlWriter);
				}
			}
		}

		/// <summary>
		/// Uses the same three-part condition as the search definitions, so a child is cached only
		/// when its definitions were also requested. The child cache comes from the configuration
		/// manager, keyed by the sub-object admin object type, and the child watcher is registered
		/// with it.
		/// </summary>
		internal override void StartCachingChildren(QuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> settings)
		{
			var querySettings = settings as HierarchicalQuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property, ManagedPhoneTemplateQueryChildrenSettings>;
			if (querySettings != null)
			{
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedSharedStationTemplateAppearance != null)
				{
					// If the map is null, this child kind is skipped with a warning, but the other
					// kind is still handled.
					if (_SharedStationConfigurationSubObjectMap != null)
					{
						var cache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
						cache.StartCaching(_ManagedSharedStationTemplateAppearanceListWatcher);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStationTemplateAppearances property.");
					}
				}
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedStationTemplateAppearance != null)
				{
					if (_StationConfigurationSubObjectMap != null)
					{
						var cache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
						cache.StartCaching(_ManagedStationTemplateAppearanceListWatcher);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for StationTemplateAppearances property.");
					}
				}
			}
		}

		/// <summary>
		/// Takes no settings, so it checks both child kinds every time. The IsCaching guard skips a
		/// kind that was never started, for example because the query did not include it. A null
		/// map still traces a warning on every call.
		/// </summary>
		internal override void StopCachingChildren()
		{
			if (_SharedStationConfigurationSubObjectMap != null)
			{
				var cache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (cache.IsCaching(_ManagedSharedStationTemplateAppearanceListWatcher))
				{
					cache.StopCaching(_ManagedSharedStationTemplateAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStationTemplateAppearances property.");
			}
			if (_StationConfigurationSubObjectMap != null)
			{
				var cache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (cache.IsCaching(_ManagedStationTemplateAppearanceListWatcher))
				{
					cache.StopCaching(_ManagedStationTemplateAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for StationTemplateAppearances property.");
			}
		}

		/// <summary>
		/// Uses the same conditions as StartCachingChildren. It also passes the child query's own
		/// PropertiesInQuery, so the watched child properties come from the child query and not
		/// from the parent's property list.
		/// </summary>
		internal override void StartWatchingChildren(QuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> settings)
		{
			var querySettings = settings as HierarchicalQuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property, ManagedPhoneTemplateQueryChildrenSettings>;
			if (querySettings != null)
			{
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedSharedStationTemplateAppearance != null)
				{
					if (_SharedStationConfigurationSubObjectMap != null)
					{
						var cache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
						cache.StartWatching(_ManagedSharedStationTemplateAppearanceListWatcher, querySettings.ChildQueries.ManagedSharedStationTemplateAppearance.PropertiesInQuery);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStationTemplateAppearances property.");
					}
				}
				if (querySettings.PropertiesInQuery.Contains(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances) &&
					querySettings.ChildQueries != null && querySettings.ChildQueries.ManagedStationTemplateAppearance != null)
				{
					if (_StationConfigurationSubObjectMap != null)
					{
						var cache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
						cache.StartWatching(_ManagedStationTemplateAppearanceListWatcher, querySettings.ChildQueries.ManagedStationTemplateAppearance.PropertiesInQuery);
					}
					else
					{
						TraceTopics.Configuration.warning("Could not determine SubObject information for StationTemplateAppearances property.");
					}
				}
			}
		}

		/// <summary>
		/// Mirrors StopCachingChildren. The IsWatching guard skips any kind whose watching was
		/// never started.
		/// </summary>
		internal override void StopWatchingChildren()
		{
			if (_SharedStationConfigurationSubObjectMap != null)
			{
				var cache = ConfigurationManager.GetConfigurationListCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>(_SharedStationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (cache.IsWatching(_ManagedSharedStationTemplateAppearanceListWatcher))
				{
					cache.StopWatching(_ManagedSharedStationTemplateAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for SharedStationTemplateAppearances property.");
			}
			if (_StationConfigurationSubObjectMap != null)
			{
				var cache = ConfigurationManager.GetConfigurationListCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>(_StationConfigurationSubObjectMap.SubObjectAdminObjectType);
				if (cache.IsWatching(_ManagedStationTemplateAppearanceListWatcher))
				{
					cache.StopWatching(_ManagedStationTemplateAppearanceListWatcher);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for StationTemplateAppearances property.");
			}
		}



		// Create a query settings
		public HierarchicalQuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property, ManagedPhoneTemplateQueryChildrenSettings> CreateQuerySettings()
		{
			// Returns the hierarchical settings type that the overrides above look for with an
			// "as" cast; plain QuerySettings would get no child handling.
			return new HierarchicalQuerySettings<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property, ManagedPhoneTemplateQueryChildrenSettings>();
		}

		/// <summary>
		/// Builds a throwaway child list only to obtain its query settings, whose type matches
		/// ChildQueries.ManagedSharedStationTemplateAppearance.
		/// </summary>
		public QuerySettings<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> CreateSharedStationTemplateQuerySettings()
		{
			var configList = new ManagedSharedStationTemplateAppearanceConfigurationList(ConfigurationManager);
			return configList.CreateQuerySettings();
		}

		/// <summary>
		/// Builds a throwaway child list only to obtain its query settings, whose type matches
		/// ChildQueries.ManagedStationTemplateAppearance.
		/// </summary>
		public QuerySettings<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> CreateStationTemplateQuerySettings()
		{
			var configList = new ManagedStationTemplateAppearanceConfigurationList(ConfigurationManager);
			return configList.CreateQuerySettings();
		}



		/// <summary>
		/// Creates the phone template object through the base Create helper, using
		/// ManagedPhoneTemplateConfigurationCacheData as its data type.
		/// </summary>
		internal override ManagedPhoneTemplateConfiguration CreateObjectImpl()
		{
			return Create<ManagedPhoneTemplateConfigurationCacheData>();
		}
	}
}
