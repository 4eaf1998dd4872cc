using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Cache data for attendant operator profiles. There are no property definitions, so only what
    /// CacheData handles itself is parsed.
    /// </summary>
    internal class AttendantOperatorProfileConfigurationCacheData : CacheData<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property>
    {
        #region Lazy initialization of static property collection

        /// <summary>
        /// Returns a new, empty dictionary on each call, so no instance shares its collection with
        /// another.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<AttendantOperatorProfileConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var configurationPropertyDefinitions = new Dictionary<string, ConfigurationPropertyDefinition<AttendantOperatorProfileConfiguration.Property>>();

            return configurationPropertyDefinitions;
        }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AttendantOperatorProfileConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">The AttendantOperatorProfileConfigurationCacheData from which to copy.</param>
        public AttendantOperatorProfileConfigurationCacheData(AttendantOperatorProfileConfigurationCacheData copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Returns the wrapper object that is based on this cache data wrapper object.
        /// </summary>
        /// <returns>The wrapper object that is based on this cache data wrapper object.</returns>
        public override AttendantOperatorProfileConfiguration GetWrapperObject()
        {
            // The wrapper holds this cache data instance directly.
            return new AttendantOperatorProfileConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // Delegates to the copy constructor, so the clone follows the base class copy rules.
            return new AttendantOperatorProfileConfigurationCacheData(this);
        }
    }
}
