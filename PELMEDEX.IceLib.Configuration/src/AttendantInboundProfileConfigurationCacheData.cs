using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Cache data for attendant inbound profiles. It has no property definitions of its own, so
    /// only what CacheData handles itself is parsed.
    /// </summary>
    internal class AttendantInboundProfileConfigurationCacheData : CacheData<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// A new dictionary is built on every call, so each instance owns its collection. It is
        /// empty here, and no named property is mapped.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<AttendantInboundProfileConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<AttendantInboundProfileConfiguration.Property>>();

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AttendantInboundProfileConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The AttendantInboundProfileConfigurationCacheData from which to copy.</param>
        public AttendantInboundProfileConfigurationCacheData(AttendantInboundProfileConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override AttendantInboundProfileConfiguration GetWrapperObject()
        {
            // The wrapper is built on this instance itself, not on a copy.
            return new AttendantInboundProfileConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so any copying rules live in the base
            // class.
            return new AttendantInboundProfileConfigurationCacheData(this);
        }
    }
}
