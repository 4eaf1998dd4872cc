/*
 * Wraps cached ACL data for one dialer call list as a ListConfigurationObject and exposes the
 * rights filters used to query it. The id is taken from the cache data at construction, and the
 * cache data can later be swapped through CacheData.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    internal class DialerCallListAclConfiguration : ListConfigurationObject
    {
        internal DialerCallListAclConfiguration(DialerCallListAclConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _cacheData = cacheData;
        }

        private DialerCallListAclConfigurationCacheData _cacheData;
        /// <summary>
        /// The setter casts the new value to this class's cache-data type, so any other ICacheData
        /// type throws InvalidCastException; the getter takes no lock.
        /// </summary>
        internal override ICacheData CacheData
        {
            get { return _cacheData; }
            set { lock (_cacheData) { _cacheData = (DialerCallListAclConfigurationCacheData)value; } }
        }

        public enum Property
        {
            DisplayName,
            Id,
        }

        public static class Rights
        {
            static Rights()
            {
                View = new RightsQueryFilter<DialerCallListAclConfiguration>()
                {
                    Xml = "ViewRight"
                };

                Admin = new RightsQueryFilter<DialerCallListAclConfiguration>()
                {
                    Xml = "AdminRightDialerCallLists"
                };
            }

            public static RightsQueryFilter<DialerCallListAclConfiguration> View { get; private set; }
            public static RightsQueryFilter<DialerCallListAclConfiguration> Admin { get; private set; }
        }
    }
}
