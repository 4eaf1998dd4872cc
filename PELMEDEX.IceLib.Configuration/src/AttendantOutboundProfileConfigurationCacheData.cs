using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Cache data for attendant outbound profiles. Its property set is empty, so only what
    /// CacheData handles itself is parsed.
    /// </summary>
    internal class AttendantOutboundProfileConfigurationCacheData : CacheData<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// A new, empty dictionary is made on each call, so instances never share one.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<AttendantOutboundProfileConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<AttendantOutboundProfileConfiguration.Property>>();

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AttendantOutboundProfileConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The AttendantOutboundProfileConfigurationCacheData from which to copy.</param>
        public AttendantOutboundProfileConfigurationCacheData(AttendantOutboundProfileConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override AttendantOutboundProfileConfiguration GetWrapperObject()
        {
            // The wrapper is built directly on this instance.
            return new AttendantOutboundProfileConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Copies through the copy constructor, so the base class decides what is duplicated.
            return new AttendantOutboundProfileConfigurationCacheData(this);
        }
    }
}
