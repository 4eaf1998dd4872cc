using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Query settings class for a configuration container
    /// </summary>
    /// <typeparam name="TConfigurationObject">The type of configuration object for the container query</typeparam>
    /// <typeparam name="TPropertyEnum">Enum specifying the possible properties for the configuration object & container</typeparam>
    public class ContainerQuerySettings<TConfigurationObject, TPropertyEnum> where TConfigurationObject : ConfigurationObject
                                                                             where TPropertyEnum : struct
    {
        /// <summary>
        /// Every access to the property list and the rights filters takes this lock, so one
        /// settings object can be shared across threads.
        /// </summary>
        private readonly object _SyncRoot = new object();
        private List<TPropertyEnum> _PropertiesInQuery;
        private IEnumerable<RightsQueryFilter<TConfigurationObject>> _RightsFilters;

        /// <summary>
        /// Initializes a new instance of the ContainerQuerySettings class
        /// </summary>
        public ContainerQuerySettings()
        {
            // A new query asks for no extra properties and starts with the view rights filter, or
            // with no filter when the registry has no view right for this type.
            SetPropertiesToRetrieve(null);
            SetRightsFilterToView();
        }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">The object to copy from</param>
        internal ContainerQuerySettings(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> source)
        {
            // The source holds its own lock while copying, so the new object gets a consistent
            // pair of property list and rights filters.
            source.CopySettingsToTarget(this);
        }


        /// <summary>
        /// Method to manage the copying of settings from here to the target
        /// </summary>
        /// <param name="target">The target object to copy to</param>
        internal void CopySettingsToTarget(ContainerQuerySettings<TConfigurationObject, TPropertyEnum> target)
        {
            lock (_SyncRoot)
            {
                // Both collections are copied into new lists, so later edits to either object
                // never show up in the other.
                target._PropertiesInQuery = new List<TPropertyEnum>();
                target._PropertiesInQuery.AddRange(_PropertiesInQuery);
                target._RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(_RightsFilters);
            }
        }


        /// <summary>
        /// Virtual so derived settings types can return a copy of their own type.
        /// </summary>
        internal virtual ContainerQuerySettings<TConfigurationObject, TPropertyEnum> Clone()
        {
            return new ContainerQuerySettings<TConfigurationObject, TPropertyEnum>(this);
        }


        /// <summary>
        /// Specifies the properties that will be retrieved by the query.
        /// </summary>
        /// <param name="properties">
        /// The properties to retrieve in the query.  If properties is set to
        /// null, the query will return the Name property and no other.  To
        /// retrieve all properties, use <see cref="SetPropertiesToRetrieveToAll()"/>
        /// </param>
        /// <remarks>
        /// Specifying retrieving all properties may impact performance when there
        /// are a large number of configuration objects in the container.  Consider
        /// limiting the scope of the query by specifying only the properties that
        /// will be retrieved.
        /// </remarks>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieve(IEnumerable<TPropertyEnum> properties)
        {
            lock (_SyncRoot)
            {
                // Null and empty are treated the same. Duplicates are dropped while first-seen
                // order is kept, so [Name, Id, Name] becomes [Name, Id].
                _PropertiesInQuery = properties == null || !properties.Any() ? new List<TPropertyEnum>() : new List<TPropertyEnum>(properties.Distinct());
            }
            return this;
        }


        /// <summary>
        /// Specifies the properties needed for the query using an array instead of a collection.
        /// </summary>
        /// <param name="properties"></param>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieve(params TPropertyEnum[] properties)
        {
            lock (_SyncRoot)
            {
                // Same rules as the collection overload: null or zero-length gives an empty list,
                // and duplicates are removed.
                _PropertiesInQuery = (properties == null || properties.Length == 0) ? new List<TPropertyEnum>() : new List<TPropertyEnum>(properties.Distinct());
            }
            return this;
        }


        /// <summary>
        /// Specifies to retrieve all properties of the object requested by the query.
        /// </summary>
        /// <remarks>
        /// Specifying retrieving all properties may impact performance when there
        /// are a large number of configuration objects in the container.  Consider
        /// limiting the scope of the query by specifying only the properties that
        /// will be retrieved.
        /// </remarks>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetPropertiesToRetrieveToAll()
        {
            lock (_SyncRoot)
            {
                // Replaces any earlier selection with every value defined by the enum.
                _PropertiesInQuery = GetAllProperties();
            }

            return this;
        }


        /// <summary>
        /// Specifies the rights filter collection on the query.  Rights filters
        /// are defined by the <see cref="PELMEDEX.IceLib.Configuration.RightsQueryFilter&lt;TFilteredObjectType&gt;"/> structure.  To specify none, use an empty collection.
        /// </summary>
        /// <param name="rights">The rights collection to set in the query</param>
        /// <remarks>
        /// If rights is an empty collection, the query will not filter on rights,
        /// and, as such, may bring back objects that the user may not have rights to retrieve.
        /// If rights is null, the view rights filter is used.
        /// </remarks>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilter(IEnumerable<RightsQueryFilter<TConfigurationObject>> rights)
        {
            lock (_SyncRoot)
            {
                // An empty collection is kept as given and turns off rights filtering. Only null
                // falls back to the view filter.
                if (rights != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(rights.Distinct());
                }
                else
                {
                    // Don't allow caller to create a filter that cannot be edited later.
                    SetRightsFilterToView();
                }
            }
            return this;
        }


        /// <summary>
        /// Specifies the rights filter collection on the query.  Rights filters
        /// are defined by the <see cref="PELMEDEX.IceLib.Configuration.RightsQueryFilter&lt;TFilteredObjectType&gt;"/> structure.  To specify none, use an empty collection.
        /// </summary>
        /// <param name="rights">The rights collection to set in the query</param>
        /// <remarks>
        /// If rights is an empty collection, the query will not filter on rights,
        /// and, as such, may bring back objects that the user may not have rights to retrieve.
        /// If rights is null, the view rights filter is used.
        /// </remarks>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilter(params RightsQueryFilter<TConfigurationObject>[] rights)
        {
            lock (_SyncRoot)
            {
                // Calling with no arguments passes an empty array, not null, so it clears the
                // rights filters and does not restore the view filter.
                if (rights != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(rights.Distinct());
                }
                else
                {
                    // The lock is reentrant, so calling the view setter while holding it does not
                    // deadlock.
                    SetRightsFilterToView();
                }
            }
            return this;
        }


        /// <summary>
        /// Sets the rights filter to the admin rights for the specified object type.  For most objects, this is equivalent to using the
        /// <see cref="SetRightsFilter(RightsQueryFilter&lt;TConfigurationObject&gt;[])"/> method and specifying the Rights.Admin
        /// static class data member in the ConfigurationObject-derived class.  For example:
        /// GroupConfiguration.Rights.Admin
        /// </summary>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilterToAdmin()
        {
            lock (_SyncRoot)
            {
                RightsQueryFilter<TConfigurationObject> rights = ConfigurationMetadataRegistry.GetAdminRight<TConfigurationObject, TPropertyEnum>();
                // When no admin right is registered for this type, the filter list ends up empty
                // and the query does no rights filtering.
                if (rights != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>> { rights };
                }
                else
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>();
                }
            }
            return this;
        }


        /// <summary>
        /// Sets the rights filter to the view rights for the specified object type.  For some objects, this is identical to setting the
        /// rights filter using the <see cref="SetRightsFilter(RightsQueryFilter&lt;TConfigurationObject&gt;[])"/> method with an empty
        /// RightsQueryFilter&lt;TConfigurationObject&gt;.
        /// </summary>
        /// <returns></returns>
        public ContainerQuerySettings<TConfigurationObject, TPropertyEnum> SetRightsFilterToView()
        {
            lock (_SyncRoot)
            {
                RightsQueryFilter<TConfigurationObject> rights = ConfigurationMetadataRegistry.GetViewRight<TConfigurationObject, TPropertyEnum>();
                // When no view right is registered for this type, the list is left empty and the
                // query is not filtered on rights.
                if (rights != null)
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>> { rights };
                }
                else
                {
                    _RightsFilters = new List<RightsQueryFilter<TConfigurationObject>>();
                }
            }
            return this;
        }


        /// <summary>
        /// Gets the set of properties which will be retrieved in the query.
        /// </summary>
        public ReadOnlyCollection<TPropertyEnum> PropertiesInQuery
        {
            get
            {
                ReadOnlyCollection<TPropertyEnum> localPropertiesInQuery;
                lock (_SyncRoot)
                {
                    // AsReadOnly wraps the live list, but every setter replaces the list rather
                    // than changing it, so a caller's view does not change later.
                    localPropertiesInQuery = _PropertiesInQuery.AsReadOnly();
                }
                return localPropertiesInQuery;
            }
        }


        /// <summary>
        /// Gets the rights filter collection in the query.  If the collection is empty, the query will not apply
        /// any rights filters; the server may bring back objects the user does not have administrative rights for.
        /// </summary>
        public ReadOnlyCollection<RightsQueryFilter<TConfigurationObject>> RightsFilters
        {
            get
            {
                ReadOnlyCollection<RightsQueryFilter<TConfigurationObject>> localRightsFilters;
                lock (_SyncRoot)
                {
                    // A snapshot is copied here because the field is typed as IEnumerable and has
                    // no AsReadOnly of its own.
                    localRightsFilters = new List<RightsQueryFilter<TConfigurationObject>>(_RightsFilters).AsReadOnly();
                }
                return localRightsFilters;
            }
        }

        #region Internal implementation
        /// <summary>
        /// Enum.GetValues returns values sorted by their numeric value, so the list follows that
        /// order and not declaration order.
        /// </summary>
        private static List<TPropertyEnum> GetAllProperties()
        {
            return new List<TPropertyEnum>((TPropertyEnum[])Enum.GetValues(typeof(TPropertyEnum)));
        }


        /// <summary>
        /// Provides human readable output
        /// </summary>
        /// <returns>Composite string representing thie object</returns>
        public override string ToString()
        {
            string s;
            lock (_SyncRoot)
            {
                s = string.Format(
                    CultureInfo.InvariantCulture,
                    "[QuerySettings: ObjectType={0}, Properties=[{1}], Rights=[{2}]]",
                    typeof(TConfigurationObject).Name,
                    TraceProperties(_PropertiesInQuery, ","),
                    StreamHelpers.TraceCollection("", _RightsFilters, ","));
            }
            return s;
        }


        private static string TraceProperties(IEnumerable<TPropertyEnum> properties, string sep)
        {
            if (properties == null)
            {
                return string.Empty;
            }

            // Every property is followed by the separator, the last one included, so "A,B," comes
            // out with a trailing comma.
            string seperator = sep ?? "|";

            StringBuilder result = new StringBuilder();
            foreach (TPropertyEnum property in properties)
            {
                result.Append(property.ToString());
                result.Append(seperator);
            }
            return result.ToString();
        }
        #endregion
    }
}
