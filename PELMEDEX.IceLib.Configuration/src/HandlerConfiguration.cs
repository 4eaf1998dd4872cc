/*
 * Represents one handler entry as a list configuration object. It is built from a cache data
 * record, whose Id goes to the base class, and keeps that record as replaceable state. It also
 * exposes a standard-properties helper, a Property enum of numbered fields, and two shared rights
 * filters for queries.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    public class HandlerConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Set by the constructor, which reads cacheData.Id before storing it, and later replaced
        /// only through the CacheData setter.
        /// </summary>
        private HandlerConfigurationCacheData _CacheData;
        private readonly StandardProperties<HandlerConfiguration, Property> _StandardProperties;

        internal HandlerConfiguration(HandlerConfigurationCacheData cacheData) :
            base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Passes this so the helper is bound to this instance; the field is readonly, so one
            // helper serves the object's whole life.
            _StandardProperties = new StandardProperties<HandlerConfiguration, Property>(this);
        }

        #region IConfigurationObject Code

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks on the record currently held before swapping in the new one; the getter
                // reads the field without taking this lock.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException if a non-null value of another
                    // ICacheData type is assigned.
                    _CacheData = (HandlerConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Standard Properties Code

        /// <summary>
        /// Standard properties that any configuration object may contain.
        /// </summary>
        public StandardProperties<HandlerConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Enums for Metadata

        [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification = "These are not flag values")]
        public enum Property
        {
            // Basic properties
            DisplayName = 0,
            /// <summary>
            /// Values are explicit and leave a gap before 3000, where the standard-property members
            /// begin.
            /// </summary>
            Id = 1,

            // Standard properteis
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        }
        #endregion

        #region Rights definitions

        public static class Rights
        {
            public static RightsQueryFilter<HandlerConfiguration> Admin { get; private set; }
            public static RightsQueryFilter<HandlerConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once, before Rights is first used, so both filters are created a single time
            /// and shared by all callers; each Xml string names the right that filter queries on.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<HandlerConfiguration> { Xml = "AdminRightHandlerList" };
                View = new RightsQueryFilter<HandlerConfiguration> { Xml = "ViewRight" };
            }
        }
        #endregion
    }
}
