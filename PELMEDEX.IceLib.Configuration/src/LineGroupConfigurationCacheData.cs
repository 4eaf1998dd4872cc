/*
 * Defines the cache data for a line group configuration. It holds a fixed table of four properties
 * with their value types and edit restrictions, plus the hooks that let the cache copy an entry
 * and wrap it for callers. The default constructor builds the table and hands it to the CacheData
 * base. The copy constructor and Clone go through the base copy path instead, and GetWrapperObject
 * exposes the entry through LineGroupConfiguration.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    internal class LineGroupConfigurationCacheData : CacheData<LineGroupConfiguration, LineGroupConfiguration.Property>
    {
        /// <summary>
        /// Despite its name, each call builds and returns a new dictionary, so every instance made
        /// by the default constructor gets its own set of definitions. Each key equals the name
        /// passed to its definition, and a repeated key would make the collection initializer throw
        /// ArgumentException. DateCreated and DateLastModified are passed ReadOnly, while Notes and
        /// custom omit the restriction argument. Each definition holds a factory lambda, so no
        /// property object exists until that lambda is called.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<LineGroupConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<LineGroupConfiguration.Property>>
            {
                {
                    "DateCreated",
                    new ConfigurationPropertyDefinition<LineGroupConfiguration.Property>(
                        LineGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
                        () => new GeneralConfigurationProperty<LineGroupConfiguration.Property, System.DateTime>(
                            LineGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "DateLastModified",
                    new ConfigurationPropertyDefinition<LineGroupConfiguration.Property>(
                        LineGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified",
                        () => new GeneralConfigurationProperty<LineGroupConfiguration.Property, System.DateTime>(
                            LineGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "Notes",
                    new ConfigurationPropertyDefinition<LineGroupConfiguration.Property>(
                        LineGroupConfiguration.Property.StandardProperties_Notes, "Notes",
                        () => new GeneralConfigurationProperty<LineGroupConfiguration.Property, string>(
                            LineGroupConfiguration.Property.StandardProperties_Notes, "Notes"))
                    },
                {
                    "custom",
                    new ConfigurationPropertyDefinition<LineGroupConfiguration.Property>(
                        LineGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom",
                        () =>
                            new GeneralConfigurationProperty<LineGroupConfiguration.Property,
                                                                System.Collections.Generic.IDictionary<string, string>>(
                                LineGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom"))
                    }
            };
        }

        public LineGroupConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public LineGroupConfigurationCacheData(LineGroupConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override LineGroupConfiguration GetWrapperObject()
        {
            return new LineGroupConfiguration(this);
        }

        /// <summary>
        /// Returns object, so callers must cast. The copy comes from the copy constructor above,
        /// not from a fresh property table.
        /// </summary>
        public override object Clone()
        {
            return new LineGroupConfigurationCacheData(this);
        }
    }
}
