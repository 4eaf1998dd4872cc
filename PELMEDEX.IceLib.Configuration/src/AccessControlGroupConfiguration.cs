using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Access Control Groups are security objects that describe ACL entries that can be put on to any configuration object.
    /// </summary>
    public class AccessControlGroupConfiguration : EditableListConfigurationObject<AccessControlGroupConfiguration.Property>
    {
        #region Private Fields
        /// <summary>
        /// This field is not readonly because the CacheData setter swaps it. Every property getter
        /// depends on it not being null.
        /// </summary>
        private AccessControlGroupConfigurationCacheData _CacheData;
        /// <summary>
        /// This field is readonly, unlike the cache data field, so replacing the cache data through
        /// CacheData does not rebuild it.
        /// </summary>
        private readonly StandardProperties<AccessControlGroupConfiguration, Property> _StandardProperties;
        #endregion

        #region Constructors
        /// <summary>
        /// Both the configuration manager and the id given to the base constructor come from the
        /// cache data. A null argument therefore fails with NullReferenceException before the body
        /// runs, and no object is produced.
        /// </summary>
        internal AccessControlGroupConfiguration(AccessControlGroupConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // This is the only place the field gets its first value. Until the CacheData setter
            // runs, every property reads from this instance.
            this._CacheData = cacheData;
            // The wrapper is built once per configuration object from "this" and is readonly
            // afterwards, so StandardProperties always returns the same instance for the life of
            // this object.
            this._StandardProperties = new StandardProperties<AccessControlGroupConfiguration, Property>(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <value>The cache data.</value>
        internal override ICacheData CacheData
        {
            get
            {
                // The read takes no lock, so a caller may see either the old or the new cache data
                // while a set is running. Every property getter reads the field the same way.
                return this._CacheData;
            }
            set
            {
                // The lock is taken on the cache data object currently held, and the same
                // statement then replaces that reference. A second writer arriving after the swap
                // locks the new object, not the one the first writer held. If the field is null at
                // this point, the lock statement throws ArgumentNullException before anything is
                // assigned.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException when the value is any other ICacheData
                    // type, and the field keeps its old reference. A null value passes the cast
                    // and is stored, after which every property getter below throws
                    // NullReferenceException.
                    _CacheData = (AccessControlGroupConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Gets the children - Returns a list of the ids of the members of a group.  Only valid for groups - System Role and groups.. Setting this properties disassociates this group from the parent that it was created from.  If you want to return to the unmodified state you must also set the parent explicitly.
        /// </summary>
        /// <value>The children.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Children
        {
            // Property enum members from Children through Id take implicit values counting up from
            // 0, in declaration order (Children is 0 and Id is 25). Inserting or reordering a
            // member shifts the value of every later implicit member. The standard properties are
            // pinned explicitly at 3000 to 3003, so additions to the implicit range do not collide
            // with them unless that range grows past 2999.
            get
            {
                // Every property getter re-reads _CacheData on each call and does not cache the
                // result here. After CacheData is replaced, later reads therefore reflect the new
                // data. A reference held from an earlier read still points at whatever the old
                // cache data returned. The Property enum value is the key for the lookup, so the
                // getter and the enum member must stay paired.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Children);
            }
        }

        /// <summary>
        /// Gets the account codes - Returns a list of all of the accessible account codes.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The account codes.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> AccountCodes
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.AccountCodes);
            }
        }

        /// <summary>
        /// Gets the client configuration templates - Returns a list of all of the accessible client configuration templates.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The client configuration templates.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> ClientConfigurationTemplates
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.ClientConfigurationTemplates);
            }
        }

        /// <summary>
        /// Gets the image resources - Returns a list of all of the accessible image resources.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The image resources.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> ImageResources
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.ImageResources);
            }
        }

        /// <summary>
        /// Gets the ip phones - Returns a list of all of the accessible ip phones.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The ip phones.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> IpPhones
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.IpPhones);
            }
        }

        /// <summary>
        /// Gets the ip phone proxy groups - Returns a list of all of the accessible ip phone proxy groups.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The ip phone proxy groups.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> IpPhoneProxyGroups
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.IpPhoneProxyGroups);
            }
        }

        /// <summary>
        /// Gets the ip phone ring sets - Returns a list of all of the accessible ip phone ring sets.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The ip phone ring sets.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> IpPhoneRingSets
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.IpPhoneRingSets);
            }
        }

        /// <summary>
        /// Gets the ip phone templates - Returns a list of all of the accessible ip phone templates.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The ip phone templates.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> IpPhoneTemplates
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.IpPhoneTemplates);
            }
        }

        /// <summary>
        /// Gets the keyword sets - Returns a list of all of the accessible keyword sets.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The keyword sets.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> KeywordSets
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.KeywordSets);
            }
        }

        /// <summary>
        /// Gets the layouts - Returns a list of all of the accessible layouts.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The layouts.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Layouts
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Layouts);
            }
        }

        /// <summary>
        /// Gets the locations - Returns a list of all of the accessible locations.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The locations.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Locations
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Locations);
            }
        }

        /// <summary>
        /// Gets the password policies - Returns a list of all of the accessible password policies.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The password policies.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> PasswordPolicies
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.PasswordPolicies);
            }
        }

        /// <summary>
        /// Gets the roles - Returns a list of all of the accessible roles.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The roles.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Roles
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Roles);
            }
        }

        /// <summary>
        /// Gets the schedules - Returns a list of all of the accessible participating schedules.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The schedules.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Schedules
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Schedules);
            }
        }

        /// <summary>
        /// Gets the skills - Returns a list of all of the accessible skills.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The skills.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Skills
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Skills);
            }
        }

        /// <summary>
        /// Gets the stations - Returns a list of all of the accessible stations.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The stations.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Stations
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Stations);
            }
        }

        /// <summary>
        /// Gets the station groups - Returns a list of all of the accessible station groups.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The station groups.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> StationGroups
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.StationGroups);
            }
        }

        /// <summary>
        /// Gets the station templates - Returns a list of all of the accessible station templates.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The station templates.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> StationTemplates
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.StationTemplates);
            }
        }

        /// <summary>
        /// Gets the interaction processor tables - Returns a list of all of the accessible interaction processor tables.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The interaction processor tables.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> InteractionProcessorTables
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.InteractionProcessorTables);
            }
        }

        /// <summary>
        /// Gets the users - Returns a list of all of the users in the group.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The users.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Users
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Users);
            }
        }

        /// <summary>
        /// Gets the workgroups - Returns a list of all of the accessible workgroups.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The workgroups.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Workgroups
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.Workgroups);
            }
        }

        /// <summary>
        /// Gets the wrap up codes - Returns a list of all of the wrap up codes that can be accessed.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The wrap up codes.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> WrapUpCodes
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.WrapUpCodes);
            }
        }

        /// <summary>
        /// Gets the wrap up categories - Returns a list of all of the accessible wrap up categories.  This is for read-only purposes.  To change use the object itself.
        /// </summary>
        /// <value>The wrap up categories.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> WrapUpCategories
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(AccessControlGroupConfiguration.Property.WrapUpCategories);
            }
        }

        /// <summary>
        /// Gets the parent - Returns the group that the security group was created from.  This property is read-only.  If you want to change a group then change the original group and all of the automatically created groups will be updated.  If you wanted to break away from this group set this property to ConfigurationId.Empty.
        /// </summary>
        /// <value>The parent.</value>
        public GeneralConfigurationProperty<Property, ConfigurationId> Parent
        {
            get
            {
                // Unlike the other properties, which hold a Collection of ids, this one holds a
                // single ConfigurationId. Code that handles the properties generically must allow
                // for both value types.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(AccessControlGroupConfiguration.Property.Parent);
            }
        }
        #endregion

        #region StandardProperties
        /// <summary>
        /// Standard Properties
        /// </summary>
        /// <value>The standard properties.</value>
        public StandardProperties<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property> StandardProperties
        {
            // The instance returned here is typed to this class and its Property enum, so it reads
            // and writes the StandardProperties_ members of that enum.
            get
            {
                // This returns the instance built in the constructor rather than reading through
                // the cache data. Standard metadata such as notes and dates is reached through it,
                // not through the getters above.
                return _StandardProperties;
            }
        }
        #endregion

        #region PropertiesChanged
        /// <summary>
        /// Gets a list of the properties that have changed since the object was requested - the content of this list is cumulative since the object's creation.
        /// </summary>
        /// <value>The properties changed.</value>
        public ReadOnlyCollection<AccessControlGroupConfiguration.Property> PropertiesChanged
        {
            // The entries use the same Property enum values that the getters pass to
            // GetPropertyValue, including the StandardProperties_ members in the 3000 range.
            get
            {
                // A new read-only wrapper is created on each call, so callers cannot add or remove
                // entries through the result. The list is cumulative from creation, so an entry
                // stays in it even when a property is later set back to its first value.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region Rights
        /// <summary>
        /// Rights.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// The Admin right.
            /// </summary>
            /// <value>The admin right.</value>
            public static RightsQueryFilter<AccessControlGroupConfiguration> Admin
            {
                get;
                // The private setter allows only code inside Rights to replace the filter, and the
                // static constructor is the only such code shown. The filter object itself is
                // handed out as is, so a caller that changes its Xml changes it for every other
                // caller too.
                private set;
            }

            /// <summary>
            /// The View right.
            /// </summary>
            /// <value>The view right.</value>
            public static RightsQueryFilter<AccessControlGroupConfiguration> View
            {
                get;
                private set;
            }

            /// <summary>
            /// The static constructor runs once, before the first access to Admin or View. Both
            /// filters are therefore shared instances, the same for every caller in the AppDomain.
            /// </summary>
            static Rights()
            {
                // The Xml text is the right name that the filter carries. Changing the string
                // changes which right the filter refers to; the property name does not.
                Admin = new RightsQueryFilter<AccessControlGroupConfiguration>() { Xml = "AdminRight" };
                // The View filter is set the same way as Admin and differs only in its right name.
                View = new RightsQueryFilter<AccessControlGroupConfiguration>() { Xml = "ViewRight" };
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Configuration Properties.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Children
            /// </summary>
            Children,
            /// <summary>
            /// Account Codes
            /// </summary>
            AccountCodes,
            /// <summary>
            /// Client Configuration Templates
            /// </summary>
            ClientConfigurationTemplates,
            /// <summary>
            /// Image Resources
            /// </summary>
            ImageResources,
            /// <summary>
            /// IPPhones
            /// </summary>
            IpPhones,
            /// <summary>
            /// IPPhone Proxy Groups
            /// </summary>
            IpPhoneProxyGroups,
            /// <summary>
            /// IPPhone Ring Sets
            /// </summary>
            IpPhoneRingSets,
            /// <summary>
            /// IPPhone Templates
            /// </summary>
            IpPhoneTemplates,
            /// <summary>
            /// Keyword Sets
            /// </summary>
            KeywordSets,
            /// <summary>
            /// Layouts
            /// </summary>
            Layouts,
            /// <summary>
            /// Locations
            /// </summary>
            Locations,
            /// <summary>
            /// Password Policies
            /// </summary>
            PasswordPolicies,
            /// <summary>
            /// Roles
            /// </summary>
            Roles,
            /// <summary>
            /// Participating Schedules
            /// </summary>
            Schedules,
            /// <summary>
            /// Skills
            /// </summary>
            Skills,
            /// <summary>
            /// Stations
            /// </summary>
            Stations,
            /// <summary>
            /// Station Groups
            /// </summary>
            StationGroups,
            /// <summary>
            /// Station Templates
            /// </summary>
            StationTemplates,
            /// <summary>
            /// Interaction Processor Tables
            /// </summary>
            InteractionProcessorTables,
            /// <summary>
            /// Users
            /// </summary>
            Users,
            /// <summary>
            /// Workgroups
            /// </summary>
            Workgroups,
            /// <summary>
            /// Wrap Up Codes
            /// </summary>
            WrapUpCodes,
            /// <summary>
            /// Wrap Up Categories
            /// </summary>
            WrapUpCategories,
            /// <summary>
            /// Parent
            /// </summary>
            Parent,
            /// <summary>
            /// Display Name
            /// </summary>
            DisplayName,
            /// <summary>
            /// ID
            /// </summary>
            Id,

            /// <summary>
            /// Standard properties - DateCreated
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// Standard properties - DateLastModified
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>
            /// Standard properties - Notes
            /// </summary>
            StandardProperties_Notes = 3002,
            /// <summary>
            /// Standard properties - CustomAttributes
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }
        #endregion
    }
}
