using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.EFaq
{
    /// <summary>
    /// Represents an instance of an EFaqConfiguration.
    /// </summary>
    public class EFaqConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Wraps the cached FAQ list entry and takes its identity from cacheData.Id, so the cache
        /// data must not be null.
        /// </summary>
        internal EFaqConfiguration(EFaqConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private EFaqConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the instance being swapped; a setter that passes a different
                // cache data type fails with InvalidCastException.
                lock (_CacheData)
                {
                    _CacheData = (EFaqConfigurationCacheData)value;
                }
            }
        }
        
        /// <summary>
        /// Rights are strings used to describe specific types of permissons that server objects may have.
        /// </summary>
        public static class Rights
        {
            static Rights()
            {
                // Unlike the other types, View does not use ViewRight. It uses the FAQ list's own
                // right string, so a filter on View only matches objects granted that exact
                // string.
                View = new RightsQueryFilter<EFaqConfiguration> { Xml = "e-FAQsList" };
                // Admin is the type-specific administrative right for FAQ lists.
                Admin = new RightsQueryFilter<EFaqConfiguration> { Xml = "AdminRightEFaqsList" };
            }
            /// <summary>
            /// View right to view the configuration entry. This is used in
            /// the display name right.
            /// </summary>
            public static RightsQueryFilter<EFaqConfiguration> View { get; private set; }
            /// <summary>
            /// Modify right to modify the configuration entry. This is
            /// used by security components.
            /// </summary>
            public static RightsQueryFilter<EFaqConfiguration> Admin { get; private set; }
        }
        
        /// <summary>
        /// Provides the list of possible properties that are available on this configuration object.
        /// Usually these are just the properties of the object. However, there are two additional
        /// required properties - DisplayName that is required for filtering on the display name,
        /// and Id that is required for querying.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Required property used for querying and filtering on the display name so that
            /// the UI can show it in the list.
            /// </summary>
            DisplayName = 0,
            /// <summary>
            /// Required property used to query and save this configuration object. This will
            /// be a unique id based on the configuration object type. For example, interactions
            /// use a number rather than a guid.
            /// </summary>
            Id = 1,
        }
        
    }
    /// <summary>
    /// Provides a list of represent an instance of an EFaqConfiguration.
    /// </summary>
    public class EFaqConfigurationList : DynamicConfigurationList<EFaqConfiguration, EFaqConfiguration.Property>
    {
        /// <summary>
        /// Constructor for a new or existing query.
        /// </summary>
        public EFaqConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
