/*
 * Extends the editable schedule list so that a schedule query can also search, cache and watch the
 * recurrences of each schedule. When hierarchical query settings request the ScheduleRecurrences
 * property and carry a recurrence child query, the recurrence search definitions are written into
 * the same XML as the schedule search. Caching and watching then start on the shared recurrence
 * list cache under one child watcher, which is registered with this list's own watcher. The stop
 * methods release that watcher without looking at any settings. The sub-object map is resolved
 * once in the constructor and locates the recurrence cache; when it is null, the start and stop
 * methods only log a warning.
 */
using System;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains a list of active schedules.
    /// </summary>
    public class ScheduleConfigurationList : EditableConfigurationList<ScheduleConfiguration, ScheduleConfiguration.Property>
    {
        /// <summary>
        /// Serves as the key when starting and stopping caching and watching on the recurrence
        /// cache, so each start and its matching stop use this same instance.
        /// </summary>
        private readonly IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> _RecurrenceListWatcher;
        private readonly ScheduleRecurrenceConfigurationList _ScheduleRecurrenceConfigurationList;
        private readonly ConfigurationSubObjectMap _ScheduleRecurrenceConfigurationSubObjectMap;

        public ScheduleConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
            _RecurrenceListWatcher = new ConfigurationList<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>.ConfigurationWatcher(null);
            _ConfigurationWatcher.ChildWatchers.Add(_RecurrenceListWatcher);

            _ScheduleRecurrenceConfigurationList = new ScheduleRecurrenceConfigurationList(configurationManager);

            // May be null; every cache method checks it before reading SubObjectAdminObjectType.
            _ScheduleRecurrenceConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(ScheduleConfiguration.Property.ScheduleRecurrences);
        }

        /// <summary>
        /// Initializes a new ScheduleRecurrenceConfiguration object.
        /// </summary>
        /// <returns>Reference to the new object.</returns>        
        public ScheduleRecurrenceConfiguration CreateScheduleRecurrence()
        {
            return _ScheduleRecurrenceConfigurationList.CreateObject();
        }

        internal override void ConstructSearchDefinitionsXmlWriterBody(QuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property> settings, XmlWriter xmlWriter)
        {
            // The schedule definitions are written first, and the recurrence definitions are
            // appended after them into the same writer.
            base.ConstructSearchDefinitionsXmlWriterBody(settings, xmlWriter);

            var scheduleQuerySettings = settings as HierarchicalQuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property, ScheduleQueryChildrenSettings>;

            // All conditions must hold. Plain QuerySettings become null through the as-cast.
            // ScheduleRecurrences must be a requested property, and a recurrence child query must
            // be set. For example, settings that list ScheduleRecurrences but leave
            // ChildQueries.ScheduleRecurrence null write nothing extra.
            if ((scheduleQuerySettings != null) &&
                scheduleQuerySettings.PropertiesInQuery.Contains(ScheduleConfiguration.Property.ScheduleRecurrences) &&
                (scheduleQuerySettings.ChildQueries != null) && (scheduleQuerySettings.ChildQueries.ScheduleRecurrence != null))
            {
                // A fresh recurrence list is built on each call to produce the nested definitions.
                var scheduleRecurrenceConfigurationList = new ScheduleRecurrenceConfigurationList(ConfigurationManager);
                scheduleRecurrenceConfigurationList.SearchDefinitionsIntoXmlWriter(scheduleQuerySettings.ChildQueries.ScheduleRecurrence, null, xmlWriter);
            }
        }

        internal override void StartCachingChildren(QuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property> settings)
        {
            var scheduleQuerySettings = settings as HierarchicalQuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property, ScheduleQueryChildrenSettings>;

            // This is the same gate as the XML writer, so caching starts only for queries that
            // actually wrote recurrence definitions.
            if ((scheduleQuerySettings != null) &&
                scheduleQuerySettings.PropertiesInQuery.Contains(ScheduleConfiguration.Property.ScheduleRecurrences) &&
                (scheduleQuerySettings.ChildQueries != null) && (scheduleQuerySettings.ChildQueries.ScheduleRecurrence != null))
            {
                if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
                {
                    // The cache is found by the sub-object's admin object type, not by the
                    // schedule type.
                    var cachedScheduleRecurrences = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);
                    cachedScheduleRecurrences.StartCaching(_RecurrenceListWatcher);
                }
                else
                {
                    TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
                }
            }
        }

        internal override void StopCachingChildren()
        {
            // Stopping does not depend on the settings used to start, so it can be called after a
            // start that was skipped.
            if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
            {
                var cachedScheduleRecurrences = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);

                // The IsCaching check means StopCaching is only called for a watcher that the
                // cache currently holds.
                if (cachedScheduleRecurrences.IsCaching(_RecurrenceListWatcher))
                {
                    cachedScheduleRecurrences.StopCaching(_RecurrenceListWatcher);
                }
            }
            else
            {
                TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
            }
        }

        internal override void StartWatchingChildren(QuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property> settings)
        {
            var scheduleQuerySettings = settings as HierarchicalQuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property, ScheduleQueryChildrenSettings>;
            
            if ((scheduleQuerySettings != null) &&
                scheduleQuerySettings.PropertiesInQuery.Contains(ScheduleConfiguration.Property.ScheduleRecurrences) &&
                (scheduleQuerySettings.ChildQueries != null) && (scheduleQuerySettings.ChildQueries.ScheduleRecurrence != null))
            {
                if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
                {
                    var cachedScheduleRecurrences = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);
                    // Watching covers only the properties requested in the recurrence child query.
                    cachedScheduleRecurrences.StartWatching(_RecurrenceListWatcher, scheduleQuerySettings.ChildQueries.ScheduleRecurrence.PropertiesInQuery);
                }
                else
                {
                    TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
                }
            }
        }

        internal override void StopWatchingChildren()
        {
            if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
            {
                var cachedScheduleRecurrences = ConfigurationManager.GetConfigurationListCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectAdminObjectType);

                // The IsWatching check means StopWatching is only called for a watcher that is
                // registered.
                if (cachedScheduleRecurrences.IsWatching(_RecurrenceListWatcher))
                {
                    cachedScheduleRecurrences.StopWatching(_RecurrenceListWatcher);
                }
            }
            else
            {
                TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
            }
        }

        /// <summary>
        /// Creates a new QuerySettings object for querying hierarchical properties.
        /// </summary>
        public HierarchicalQuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property, ScheduleQueryChildrenSettings> CreateQuerySettings()
        {
            // StartCachingChildren, StartWatchingChildren and the XML writer cast to this settings
            // type before acting on recurrences.
            return new HierarchicalQuerySettings<ScheduleConfiguration, ScheduleConfiguration.Property, ScheduleQueryChildrenSettings>();
        }

        /// <summary>
        /// Creates a new QuerySettings object for querying schedule recurrences.
        /// </summary>
        public QuerySettings<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> CreateRecurrenceQuerySettings()
        {
            // A temporary list is created only to produce settings typed for recurrences.
            var temp = new ScheduleRecurrenceConfigurationList(ConfigurationManager);

            return temp.CreateQuerySettings();
        }

        internal override ScheduleConfiguration CreateObjectImpl()
        {
            return Create<ScheduleConfigurationCacheData>();
        }
    }
}
