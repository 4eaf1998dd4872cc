/*
 * Cache-data type for role configurations: the default constructor seeds the base with the
 * dictionary from LazyInitializePropertyCollection, Clone copies through the copy constructor, and
 * GetWrapperObject wraps this instance itself in a RoleConfiguration.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    internal partial class RoleConfigurationCacheData : CacheData<RoleConfiguration, RoleConfiguration.Property>
    {
        #region Constructors

        public RoleConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public RoleConfigurationCacheData(RoleConfigurationCacheData copy)
            : base(copy)
        {
        }

        #endregion

        #region Public methods

        public override RoleConfiguration GetWrapperObject()
        {
            return new RoleConfiguration(this);
        }

        public override object Clone()
        {
            return new RoleConfigurationCacheData(this);
        }

        #endregion
    }
}
