using System;
using System.Collections.Generic;
using System.Xml;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a Layout
    /// IceLib will be provided a <see cref="PELMEDEX.IceLib.Internal.Session"/> by <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> during the constructor.
    /// Access to the <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager"/> or <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager.Session"/> can be done by accessing the public properties of this class.
    /// </summary>
    public class LayoutConfiguration : EditableListConfigurationObject<LayoutConfiguration.Property>
    {
        private LayoutConfigurationCacheData _CacheData;
        /// <summary>
        /// Created once per object with a reference to this instance, so it lives as long as the
        /// layout does, unaffected by CacheData swaps.
        /// </summary>
        private readonly StandardProperties<LayoutConfiguration, Property> _StandardProperties;

        #region Constructor(s)

        /// <summary>
        /// Both the manager and the Id are read from the cache data at construction; later swaps do
        /// not change either.
        /// </summary>
        internal LayoutConfiguration(LayoutConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<LayoutConfiguration, Property>(this);
        }
        #endregion

        #region Helper Methods & Properties

        #region CacheData
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // Locks the outgoing instance, not this object; concurrent setters after a swap
                // may hold different locks, and getters do not lock.
                lock (_CacheData)
                {
                    // An InvalidCastException here leaves the previous cache data in place.
                    _CacheData = (LayoutConfigurationCacheData)value;
                }
            }
        }
        #endregion

        #endregion
        #region Properties

        #region AccessControlGroupAssignment
        /// <summary>
        /// AccessControlGroupAssignment
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId> AccessControlGroupAssignment
        {
            // Each property getter below reads from the current cache data, so values can change
            // between calls after the server refreshes the object.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }
        #endregion

        #region Description
        /// <summary>
        /// Description
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, string> Description
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, string>>(Property.Description); }
        }
        #endregion

        #region ImageResource
        /// <summary>
        /// ImageResource
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId> ImageResource
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>>(Property.ImageResource); }
        }
        #endregion

        #region Location
        /// <summary>
        /// Location
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId> Location
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, ConfigurationId>>(Property.Location); }
        }
        #endregion

        #region PositionDefaultHeight
        /// <summary>
        /// PositionDefaultHeight
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, int> PositionDefaultHeight
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, int>>(Property.PositionDefaultHeight); }
        }
        #endregion

        #region PositionDefaultWidth
        /// <summary>
        /// PositionDefaultWidth
        /// </summary>
        public GeneralConfigurationProperty<LayoutConfiguration.Property, int> PositionDefaultWidth
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<LayoutConfiguration.Property, int>>(Property.PositionDefaultWidth); }
        }
        #endregion

        #region StandardProperties
        /// <summary>
        /// StandardProperties
        /// </summary>
        public StandardProperties<LayoutConfiguration, LayoutConfiguration.Property> StandardProperties
        {
           get { return _StandardProperties; }
        }
        #endregion

        #region PropertiesChanged
        /// <summary>
        /// defines properties changed
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Property> PropertiesChanged
        {
            // Wraps the cache data's live list; the wrapper reflects later changes to that list,
            // and after a CacheData swap it still points to the old list.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
        #endregion


        #endregion
        #region Rights

        /// <summary>
        /// This class contains all rights used to filter the contents of a query.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin rights are required to get, set, add and delete Layout objects.
            /// </summary>
            public static RightsQueryFilter<LayoutConfiguration> Admin { get; private set; }

            /// <summary>
            /// View rights only allow getting the items from the current configuration.
            /// </summary>
            public static RightsQueryFilter<LayoutConfiguration> View { get; private set; }


            static Rights()
            {
                Admin = new RightsQueryFilter<LayoutConfiguration>()
                {
                    Xml = "AdminRightLayoutList"
                };

                View = new RightsQueryFilter<LayoutConfiguration>()
                {
                    Xml = "ViewLayoutList"
                };
            }
        }
        #endregion

        #region Property Enum
        /// <summary>
        /// This enum contains those properties which can have their Value retrieved/set from the <see cref="PELMEDEX.IceLib.Configuration.DataFilter.ConfigurationProperty<T>" />.
        /// More properties are available in <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject"/>
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Members up to Id take implicit values 0 onward, so adding a member before
            /// DisplayName shifts DisplayName and Id.
            /// </summary>
            AccessControlGroupAssignment,
            Description,
            ImageResource,
            Location,
            PositionDefaultHeight,
            PositionDefaultWidth,

            #region Default Properties
            /// <summary>
            /// Abstraction of the property DisplayName from the base class <see cref="PELMEDEX.IceLib.Configuration.ListConfigurationObject"/>
            /// </summary>
            DisplayName,
            /// <summary>
            /// Abstraction of the property Id from the base class <see cref="PELMEDEX.IceLib.Configuration.ListConfigurationObject"/>
            /// </summary>
            Id,
            //StandardProperties

            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// The standard-property members use fixed values starting at 3000 so they stay apart
            /// from the implicitly numbered members above.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            StandardProperties_Notes = 3002,

            StandardProperties_CustomAttributes = 3003,
            #endregion
        }
        #endregion
    }
}
