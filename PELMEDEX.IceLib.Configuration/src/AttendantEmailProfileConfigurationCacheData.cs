using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="AttendantEmailProfileConfiguration"/> objects.
    /// </summary>
    class AttendantEmailProfileConfigurationCacheData : CacheData<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property>
    {
        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>
        internal static Dictionary<String, ConfigurationPropertyDefinition<AttendantEmailProfileConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // No fields are defined, so nothing on this type can be looked up by name until
            // entries are added. A fresh dictionary is returned per call.
            var result = new Dictionary<String, ConfigurationPropertyDefinition<AttendantEmailProfileConfiguration.Property>> {
            };

            // The base constructor receives this empty dictionary.
            return result;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AttendantEmailProfileConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AttendantEmailProfileConfigurationCacheData(AttendantEmailProfileConfigurationCacheData copy)
            : base(copy)
            {
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override AttendantEmailProfileConfiguration GetWrapperObject()
        {
            // The wrapper uses this instance as its data.
            return new AttendantEmailProfileConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // The clone is a separate instance made through the copy constructor.
            return new AttendantEmailProfileConfigurationCacheData(this);
        }

        #endregion
    }
}
