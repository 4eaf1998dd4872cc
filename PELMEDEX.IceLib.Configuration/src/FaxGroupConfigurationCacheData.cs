/*
 * Holds the per-object data for a fax group configuration. It describes which named attributes the
 * object carries, the value type and edit restriction of each, and how each property object is
 * built on demand. The default constructor builds a fresh table of four definitions and passes it
 * to the CacheData base. The copy constructor passes an existing instance to the base instead.
 * GetWrapperObject and Clone both create new objects from this instance. How much state is copied
 * is left to the base copy constructor.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Data for FaxGroupConfiguration object.
    /// </summary>
    internal class FaxGroupConfigurationCacheData : CacheData<FaxGroupConfiguration, FaxGroupConfiguration.Property>
    {
        /// <summary>
        /// Lazy initialize property collection.
        /// </summary>
        /// <returns>Dictionary of all properties and attributes.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Each call builds a new dictionary, and the default constructor calls it once per
            // instance, so no two default-built instances share a table. Keys use the default
            // case-sensitive comparison, so lookups must match exactly, including the lowercase
            // "custom". The collection initializer calls Add, so a repeated key would throw
            // ArgumentException on every construction. The lambdas defer creating each
            // GeneralConfigurationProperty until something invokes them. DateCreated and
            // DateLastModified are ReadOnly DateTime values. Notes (string) and custom
            // (string-to-string dictionary) can be modified.
            return new Dictionary<string, ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>>()
            {

                { "DateCreated", new ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>(
                                            FaxGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated", 
                                            () => { return new GeneralConfigurationProperty<FaxGroupConfiguration.Property,DateTime>(FaxGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "DateLastModified", new ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>(
                                            FaxGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", 
                                            () => { return new GeneralConfigurationProperty<FaxGroupConfiguration.Property,DateTime>(FaxGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "Notes", new ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>(
                                            FaxGroupConfiguration.Property.StandardProperties_Notes, "Notes", 
                                            () => { return new GeneralConfigurationProperty<FaxGroupConfiguration.Property,string>(FaxGroupConfiguration.Property.StandardProperties_Notes, "Notes"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "custom", new ConfigurationPropertyDefinition<FaxGroupConfiguration.Property>(
                                            FaxGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom", 
                                            () => { return new GeneralConfigurationProperty<FaxGroupConfiguration.Property,IDictionary<string,string>>(FaxGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom"); },
                                            PropertyModifyRestrictionType.None)
                }, 

            };
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FaxGroupConfigurationCacheData() : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">CacheData to copy from.</param>
        public FaxGroupConfigurationCacheData(FaxGroupConfigurationCacheData copy) : base(copy)
        {
        }

        /// <summary>
        /// Gets the wrapper object that uses this data.
        /// </summary>
        /// <returns>The wrapper object using this data.</returns>
        public override FaxGroupConfiguration GetWrapperObject()
        {
            // Each call constructs a new FaxGroupConfiguration and hands it this instance, not a
            // clone, so two calls yield distinct wrapper references over the same data object.
            return new FaxGroupConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Cloned version of this object.</returns>
        public override object Clone()
        {
            // Goes through the copy constructor so the result is still a
            // FaxGroupConfigurationCacheData. The return type is object, so callers must cast it
            // back.
            return new FaxGroupConfigurationCacheData(this);
        }
                
    }
}
