using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="AttendantConfigurationConfiguration"/> objects.
    /// </summary>
    class AttendantConfigurationConfigurationCacheData : CacheData<AttendantConfigurationConfiguration, AttendantConfigurationConfiguration.Property>
    {
        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>
        internal static Dictionary<String, ConfigurationPropertyDefinition<AttendantConfigurationConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The collection is empty, so no field is defined for this type; a field must be added
            // here before it can be read or changed by name. A fresh dictionary is still returned
            // per call.
            var result = new Dictionary<String, ConfigurationPropertyDefinition<AttendantConfigurationConfiguration.Property>> {
            };

            // The base constructor receives this empty dictionary.
            return result;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AttendantConfigurationConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AttendantConfigurationConfigurationCacheData(AttendantConfigurationConfigurationCacheData copy)
            : base(copy)
            {
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override AttendantConfigurationConfiguration GetWrapperObject()
        {
            // The wrapper uses this instance as its data.
            return new AttendantConfigurationConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // The clone is a separate instance made through the copy constructor.
            return new AttendantConfigurationConfigurationCacheData(this);
        }

        #endregion
    }
}
