/*
 * Describes the attribute set of a data source configuration object and produces its wrapper and
 * its clone. A table of 24 definitions maps each attribute name to a property identifier, a value
 * type, an edit restriction and a factory for the property object. The default constructor gives
 * each new instance its own freshly built table through the CacheData base. The copy constructor
 * passes an existing instance to the base instead. The first twenty entries are specific to data
 * sources. The last four match the standard entries used by the fax group and handler data
 * classes.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Data for ICDataSourceConfiguration object.
    /// </summary>
    internal class ICDataSourceConfigurationCacheData : CacheData<ICDataSourceConfiguration, ICDataSourceConfiguration.Property>
    {
        /// <summary>
        /// Lazy initialize property collection.
        /// </summary>
        /// <returns>Dictionary of all properties and attributes.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Every call returns a new dictionary holding new definition objects, so default-built
            // instances share none of them. In each entry the key, the name argument and the name
            // inside the factory are the same string, though several differ from the enum member
            // ("BindDN" with BindDn, "Subtype" with DataSourceSubType, "IsManualConnectionString"
            // with HasManualConnectionString). Renaming only one of those strings would leave key
            // and stored name disagreeing. Keys compare case-sensitively, and a repeated key makes
            // Add throw ArgumentException. Port holds a string while ReportClientProxyPort holds
            // an int. Only IsManualConnectionString, DateCreated and DateLastModified are
            // ReadOnly. The IsReadOnly attribute itself stays modifiable.
            return new Dictionary<string, ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>>()
            {

                { "AdditionalInformation", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.AdditionalInformation, "AdditionalInformation", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.AdditionalInformation, "AdditionalInformation"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "BindDN", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.BindDn, "BindDN", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.BindDn, "BindDN"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "ConnectionString", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.ConnectionString, "ConnectionString", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.ConnectionString, "ConnectionString"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Subtype", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.DataSourceSubType, "Subtype", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,DataTypes.ICDataSourceSubType>(ICDataSourceConfiguration.Property.DataSourceSubType, "Subtype"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Type", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.DataSourceType, "Type", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,DataTypes.ICDataSourceType>(ICDataSourceConfiguration.Property.DataSourceType, "Type"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Driver", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Driver, "Driver", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Driver, "Driver"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Folder", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Folder, "Folder", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Folder, "Folder"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "IsManualConnectionString", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.HasManualConnectionString, "IsManualConnectionString", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,bool>(ICDataSourceConfiguration.Property.HasManualConnectionString, "IsManualConnectionString"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "HostName", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.HostName, "HostName", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.HostName, "HostName"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "IsFileDSN", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.IsFileDsn, "IsFileDSN", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,bool>(ICDataSourceConfiguration.Property.IsFileDsn, "IsFileDSN"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "IsReadOnly", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.IsReadOnly, "IsReadOnly", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,bool>(ICDataSourceConfiguration.Property.IsReadOnly, "IsReadOnly"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "ODBCDSN", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.OdbcDsn, "ODBCDSN", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.OdbcDsn, "ODBCDSN"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Password", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Password, "Password", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Password, "Password"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Port", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Port, "Port", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Port, "Port"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "Qualifier", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Qualifier, "Qualifier", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Qualifier, "Qualifier"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "SearchDN", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.SearchDn, "SearchDN", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.SearchDn, "SearchDN"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "URL", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.Url, "URL", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.Url, "URL"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "UserId", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.UserId, "UserId", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.UserId, "UserId"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "UseInternetEnabledReporting", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.UseInternetEnabledReporting, "UseInternetEnabledReporting", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,bool>(ICDataSourceConfiguration.Property.UseInternetEnabledReporting, "UseInternetEnabledReporting"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "ReportClientProxyPort", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.ReportClientProxyPort, "ReportClientProxyPort", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,int>(ICDataSourceConfiguration.Property.ReportClientProxyPort, "ReportClientProxyPort"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "DateCreated", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,DateTime>(ICDataSourceConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "DateLastModified", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,DateTime>(ICDataSourceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); },
                                            PropertyModifyRestrictionType.ReadOnly)
                },

                { "Notes", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.StandardProperties_Notes, "Notes", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,string>(ICDataSourceConfiguration.Property.StandardProperties_Notes, "Notes"); },
                                            PropertyModifyRestrictionType.None)
                },

                { "custom", new ConfigurationPropertyDefinition<ICDataSourceConfiguration.Property>(
                                            ICDataSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom", 
                                            () => { return new GeneralConfigurationProperty<ICDataSourceConfiguration.Property,IDictionary<string,string>>(ICDataSourceConfiguration.Property.StandardProperties_CustomAttributes, "custom"); },
                                            PropertyModifyRestrictionType.None)
                }, 

            };
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ICDataSourceConfigurationCacheData() : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">CacheData to copy from.</param>
        public ICDataSourceConfigurationCacheData(ICDataSourceConfigurationCacheData copy) : base(copy)
        {
        }

        /// <summary>
        /// Gets the wrapper object that uses this data.
        /// </summary>
        /// <returns>The wrapper object using this data.</returns>
        public override ICDataSourceConfiguration GetWrapperObject()
        {
            // Overrides the base wrapper factory with a new ICDataSourceConfiguration built around
            // this instance rather than a clone. Each call therefore yields a distinct wrapper
            // object over the same data, so callers comparing wrappers by reference will see two
            // calls as different objects.
            return new ICDataSourceConfiguration(this);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>Cloned version of this object.</returns>
        public override object Clone()
        {
            // Delegates to the copy constructor so the clone is an
            // ICDataSourceConfigurationCacheData rather than a bare CacheData. The copy
            // constructor does not rebuild the 24-entry table; it relies on the base to carry
            // state over from the source. The object return type means callers must cast the
            // result back.
            return new ICDataSourceConfigurationCacheData(this);
        }
                
    }
}
