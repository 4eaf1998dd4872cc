using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Phone Number Classification objects are configuration objects which are selectable objects in the Phone Number classifications tab on the User form for a user. Configuration options for a Phone Number Classification include defining a specific set of Phone Number patterns used for restricting which Phone Numbers will match the Phone Number Classification. 
    /// </summary>
    /// <seealso cref="PhoneNumberClassificationConfigurationList"/>
    public partial class PhoneNumberClassificationConfiguration : EditableListConfigurationObject<PhoneNumberClassificationConfiguration.Property>
    {
        #region Fields

        /// <summary>
        /// Not readonly, because the CacheData setter replaces the instance. Readers always see the
        /// current one.
        /// </summary>
        PhoneNumberClassificationConfigurationCacheData _CacheData;

        #endregion

        #region Constructors

        /// <summary>
        /// The id and manager come from the cache data, so cacheData must be non-null.
        /// </summary>
        internal PhoneNumberClassificationConfiguration(PhoneNumberClassificationConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }


        #endregion

        #region Internal Properties

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the outgoing instance, so it only orders setters that hold
                // the same old cache. The getters take no lock, and assigning another cache type
                // throws an invalid cast.
                lock (_CacheData)
                    _CacheData = (PhoneNumberClassificationConfigurationCacheData) value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Properties that have changed since the object was created.  The returned collection
        /// is read-only, so you cannot remove properties from it.  Use the RevertToServerValue()
        /// call on a property to remove it from the list of changed properties.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #endregion

        /// <summary>
        /// Rights related to the PhoneNumberClassificationConfiguration class.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin rights on the PhoneNumberClassificationConfiguration object.
            /// </summary>
            public static RightsQueryFilter<PhoneNumberClassificationConfiguration> Admin { get; private set; }

            /// <summary>
            /// Follow Me phone number classification rights.
            /// </summary>
            public static RightsQueryFilter<PhoneNumberClassificationConfiguration> FollowMe { get; private set; }

            /// <summary>
            /// Forward phone number classification rights.
            /// </summary>
            public static RightsQueryFilter<PhoneNumberClassificationConfiguration> Forward { get; private set; }

            /// <summary>
            /// Telephony user interface (TUI) phone number classification rights.
            /// </summary>
            public static RightsQueryFilter<PhoneNumberClassificationConfiguration> Tui { get; private set; }
            
            /// <summary>
            /// View rights on the PhoneNumberClassificationConfiguration object.
            /// </summary>
            public static RightsQueryFilter<PhoneNumberClassificationConfiguration> View { get; private set; }

            /// <summary>
            /// Besides admin and view, separate rights cover the Follow Me, forward and telephony
            /// user interface classification lists. A user may hold a classification in one list
            /// and not in another.
            /// </summary>
            static Rights()
            {
                // The strings are right names sent as query XML and must match the server's
                // spelling exactly.
                Admin = new RightsQueryFilter<PhoneNumberClassificationConfiguration> { Xml = "AdminRight" };
                FollowMe = new RightsQueryFilter<PhoneNumberClassificationConfiguration> { Xml = "FollowMeClassificationList" };
                Forward = new RightsQueryFilter<PhoneNumberClassificationConfiguration> { Xml = "ForwardClassificationList" };
                Tui = new RightsQueryFilter<PhoneNumberClassificationConfiguration> { Xml = "TuiClassificationList" };
                // View maps to the general classification list, while the other three lists have
                // their own names.
                View = new RightsQueryFilter<PhoneNumberClassificationConfiguration> { Xml = "ClassificationList" };
            }
        }
    }
}
