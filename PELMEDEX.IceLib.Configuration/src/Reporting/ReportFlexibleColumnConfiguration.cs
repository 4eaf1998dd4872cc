/*
 * Represents one report flexible column as an editable list configuration object whose values live
 * in a separate cache data object. Each typed accessor looks up its property in that cache by enum
 * member, so the wrapper holds no values of its own, and replacing the cache through the CacheData
 * setter swaps every value at once. DeleteImpl sends the deletion through whichever provider the
 * cache offers, and Rights supplies fixed query filters for admin and view rights.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    public class ReportFlexibleColumnConfiguration : EditableListConfigurationObject<ReportFlexibleColumnConfiguration.Property>
    {
        /// <summary>
        /// Holds every property value, and all accessors and PropertiesChanged read through it.
        /// </summary>
        private ReportFlexibleColumnConfigurationCacheData _CacheData;

        /// <summary>
        /// The manager and id come from the cache data, so a null cache fails here instead of at
        /// the first property read.
        /// </summary>
        internal ReportFlexibleColumnConfiguration(ReportFlexibleColumnConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the instance being replaced, so it only excludes other code
                // that locks that same instance.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException when given cache data of another type.
                    _CacheData = (ReportFlexibleColumnConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Keys into the cache's property table, and each accessor below passes one of them to
        /// GetPropertyValue.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Id
            /// </summary>
            Id,
            /// <summary>
            /// ReportId
            /// </summary>
            ReportId,
            /// <summary>
            /// Name
            /// </summary>
            Name,
            /// <summary>
            /// NameResource
            /// </summary>
            NameResource,
            /// <summary>
            /// Description
            /// </summary>
            Description,
            /// <summary>
            /// DescriptionResource
            /// </summary>
            DescriptionResource,
            /// <summary>
            /// ColumnName
            /// </summary>
            ColumnName,
            /// <summary>
            /// LastModifiedUser
            /// </summary>
            LastModifiedUser,
            /// <summary>
            /// LastModifiedDateTimeUtc
            /// </summary>
            LastModifiedDateTimeUtc,
            /// <summary>
            /// Version
            /// </summary>
            Version,
            /// <summary>
            /// ReadOnly
            /// </summary>
            ReadOnly,
            /// <summary>
            /// DisplayName
            /// </summary>
            DisplayName
        }

        /// <summary>
        /// Returns the property object rather than a bare value, so callers read the value through
        /// that object, and the requested type has to match the value type the property holds.
        /// </summary>
        public GeneralConfigurationProperty<Property, String> Id
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.Id); }
        }
        public GeneralConfigurationProperty<Property, String> ReportId
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.ReportId); }
        }
        public GeneralConfigurationProperty<Property, String> Name
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.Name); }
        }
        public GeneralConfigurationProperty<Property, String> NameResource
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.NameResource); }
        }
        public GeneralConfigurationProperty<Property, String> Description
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.Description); }
        }
        public GeneralConfigurationProperty<Property, String> DescriptionResource
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.DescriptionResource); }
        }
        public GeneralConfigurationProperty<Property, String> ColumnName
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.ColumnName); }
        }
        public GeneralConfigurationProperty<Property, String> LastModifiedUser
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.LastModifiedUser); }
        }
        /// <summary>
        /// Typed as DateTime, unlike the string-typed accessors above it.
        /// </summary>
        public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTimeUtc
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTimeUtc); }
        }
        /// <summary>
        /// Typed as Int32, and ReadOnly below is typed as bool.
        /// </summary>
        public GeneralConfigurationProperty<Property, Int32> Version
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Int32>>(Property.Version); }
        }
        public GeneralConfigurationProperty<Property, bool> ReadOnly
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ReadOnly); }
        }

        /// <summary>
        /// Properties that have unsaved changes.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            // The read-only wrapper stops callers from changing the cache's list of pending
            // changes through this property.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
        
        /// <summary>
        /// The cache's plain provider is used first, and the parameterized provider only when the
        /// plain one is null. When both are null, the delete does nothing.
        /// </summary>
        internal override void DeleteImpl()
        {
            // Use the configuration provider if available
            try
            {
                if (CacheData.ConfigurationProvider != null)
                {
                    // Passes this object's admin type and id, and any message the provider returns
                    // is discarded.
                    CacheData.ConfigurationProvider.DeleteObjects(CacheData.AdminObjectType, ConfigurationId);
                }
                // Use generic configuration manager provider instead
                else if (CacheData.ParameterizedConfigurationProvider != null)
                {
                    // The parameterized provider takes one parameter object that bundles the
                    // manager, the admin type and the id.
                    CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(
                        new DeleteObjectsConfigurationParameters(
                            CacheData.ConfigurationManager, 
                            CacheData.AdminObjectType, 
                            ConfigurationId));
                }
            }
            catch (Exception ex)
            {
                // Any failure from either provider is rethrown as ConfigurationReferenceException
                // in the session's culture, and the original exception is kept as the inner
                // exception.
                throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

        #region Inner Classes

        #region Rights

        /// <summary>
        /// Static holders for this type's rights filters, each carrying a fixed Xml key.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Administration Rights.
            /// </summary>
            public static RightsQueryFilter<ReportFlexibleColumnConfiguration> Admin { get; private set; }

            /// <summary>
            /// View Rights.
            /// </summary>
            public static RightsQueryFilter<ReportFlexibleColumnConfiguration> View { get; private set; }

            static Rights()
            {
                // Assigned once in the static constructor, and the private setters keep other code
                // from replacing them.
                Admin = new RightsQueryFilter<ReportFlexibleColumnConfiguration>() { Xml = "AdminReportFlexibleColumn" };
                View = new RightsQueryFilter<ReportFlexibleColumnConfiguration>() { Xml = "ViewReportFlexibleColumn" };
            }
        }

        #endregion

        #endregion
    }
}
