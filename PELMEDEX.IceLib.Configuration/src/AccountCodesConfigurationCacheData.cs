/*
 * Holds the cached data behind an account-codes configuration object and describes the properties
 * it can carry. A fresh table of property definitions, keyed by the name each property is looked
 * up by, is built per call and handed to the base class by the standard constructor, so no two
 * instances share one dictionary. The copy constructor passes the source instance to the base
 * class, and Clone builds a new instance through it. GetWrapperObject puts a new configuration
 * object around this very instance rather than around a copy.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="AccountCodesConfiguration"/> objects.
    /// </summary>
    class AccountCodesConfigurationCacheData : CacheData<AccountCodesConfiguration,
                                                             AccountCodesConfiguration.Property>
    {
        /// <summary>
        /// Part of lazily initializing the <see cref="CacheData{TConfigObject, TProp}.PropertyCollection"/>. This is done so
        /// that changing things here doesn't impact other objects.
        /// </summary>  
        internal static Dictionary<String, ConfigurationPropertyDefinition<AccountCodesConfiguration.Property>>
            LazyInitializePropertyCollection()
        {
            // Each entry ties a string key to an enum value, the same name, a factory delegate
            // that makes a new typed property holder each time it is invoked, and a modify
            // restriction. The two date entries are ReadOnly and the rest are None. Lookups use
            // the key, and the default comparer is case-sensitive, so "custom" must stay lower
            // case. A repeated key would make the initializer throw ArgumentException when this
            // method runs. Adding a property means adding an entry here with a matching key, name
            // and value type.
            return new Dictionary<String, ConfigurationPropertyDefinition<AccountCodesConfiguration.Property>> {
                        {"AccountCodesEnabled" , new ConfigurationPropertyDefinition<AccountCodesConfiguration.Property> (
                                AccountCodesConfiguration.Property.AccountCodesEnabled,
                                "AccountCodesEnabled",
                                delegate { return ( new GeneralConfigurationProperty<AccountCodesConfiguration.Property, Boolean> (
                                AccountCodesConfiguration.Property.AccountCodesEnabled,
                                "AccountCodesEnabled") ); },
                                PropertyModifyRestrictionType.None ) },
                        {"DateCreated" , new ConfigurationPropertyDefinition<AccountCodesConfiguration.Property> (
                                AccountCodesConfiguration.Property.StandardProperties_DateCreated,
                                "DateCreated",
                                delegate { return ( new GeneralConfigurationProperty<AccountCodesConfiguration.Property, DateTime> (
                                AccountCodesConfiguration.Property.StandardProperties_DateCreated,
                                "DateCreated") ); },
                                PropertyModifyRestrictionType.ReadOnly ) },
                        {"DateLastModified" , new ConfigurationPropertyDefinition<AccountCodesConfiguration.Property> (
                                AccountCodesConfiguration.Property.StandardProperties_DateLastModified,
                                "DateLastModified",
                                delegate { return ( new GeneralConfigurationProperty<AccountCodesConfiguration.Property, DateTime> (
                                AccountCodesConfiguration.Property.StandardProperties_DateLastModified,
                                "DateLastModified") ); },
                                PropertyModifyRestrictionType.ReadOnly ) },
                        {"Notes" , new ConfigurationPropertyDefinition<AccountCodesConfiguration.Property> (
                                AccountCodesConfiguration.Property.StandardProperties_Notes,
                                "Notes",
                                delegate { return ( new GeneralConfigurationProperty<AccountCodesConfiguration.Property, String> (
                                AccountCodesConfiguration.Property.StandardProperties_Notes,
                                "Notes") ); },
                                PropertyModifyRestrictionType.None ) },
                        {"custom" , new ConfigurationPropertyDefinition<AccountCodesConfiguration.Property> (
                                AccountCodesConfiguration.Property.StandardProperties_CustomAttributes,
                                "custom",
                                delegate { return ( new GeneralConfigurationProperty<AccountCodesConfiguration.Property, IDictionary<string, string>> (
                                AccountCodesConfiguration.Property.StandardProperties_CustomAttributes,
                                "custom") ); },
                                PropertyModifyRestrictionType.None ) }
            };
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AccountCodesConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
            {
            }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public AccountCodesConfigurationCacheData(AccountCodesConfigurationCacheData copy)
            : base(copy)
            {
            }

        #region Implementation of ICacheData

        /// <summary>
        /// Returns a new wrapping object that contains this instance as its own data.
        /// </summary>
        public override AccountCodesConfiguration GetWrapperObject()
        {
            // The new wrapper receives this instance itself, not a clone, and each call makes a
            // separate wrapper over the same data; call Clone first when the wrapper must not
            // share it.
            return new AccountCodesConfiguration(this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        public override Object Clone()
        {
            // Going through the copy constructor keeps the runtime type as this class, so a caller
            // that casts the Object result back gets the concrete cache data; how deeply fields
            // are copied is up to the base copy constructor.
            return new AccountCodesConfigurationCacheData(this);
        }

        #endregion
    }
}
