using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// The configuration object that represents the different report parameters that the end user can run the report by. 
    /// For example, to create an ACD Call Volume report, you need a date/time range from the end user. For each of these items 
    /// that ICE requires to run the report, there will exist an object of this class that represents that parameter.
    /// </summary>
    public class ReportParameterConfiguration : EditableListConfigurationObject<ReportParameterConfiguration.Property>
    {
        private ReportParameterConfigurationCacheData _CacheData;


        /// <summary>
        /// cacheData must not be null. Its ConfigurationManager and Id are read for the base
        /// constructor before the field is assigned, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        internal ReportParameterConfiguration(ReportParameterConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The id passed to the base class is fixed here. Replacing the cache data later does
            // not change it.
            _CacheData = cacheData;
        }


        internal override ICacheData CacheData
        {
            get
            {
                // Every property getter below reads through this field. After the setter swaps it,
                // all later reads reflect the new cache data.
                return _CacheData;
            }

            set
            {
                // The lock is taken on the cache data object being replaced. Other code that locks
                // on the old instance is therefore serialized with this assignment only up to the
                // moment of the swap.
                lock(_CacheData)
                {
                    // The cast throws InvalidCastException if the value is not
                    // ReportParameterConfigurationCacheData. Assigning any other ICacheData here
                    // fails before the field changes.
                    _CacheData = (ReportParameterConfigurationCacheData)value;
                }                
            }
        }

        /// <summary>
        /// Gets the ID of this report parameter config
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Id
        {
            get
            {
                // Each getter looks up the value by its Property key, and the generic type must
                // match the value type stored under that key. For example, Id is stored as a
                // string, so it is read as GeneralConfigurationProperty<Property, string>.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Id);
            }
        }


        /// <summary>
        /// Gets the report that requires this parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, string> ReportId
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ReportId);
            }
        }


        /// <summary>
        /// Gets the name for this parameter. This is the name the end user will see when the user is asked for the value.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Name
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Name);
            }
        }


        /// <summary>
        /// Gets a resource tag that corresponds to .NET resources. This is used to retrieve the localized string to present to the end user.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> NameResource
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.NameResource);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not the end user can modify the value of this parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> ReadOnly
        {
            get
            {
                // ReadOnly is stored as a Boolean. Reading it with another generic type argument
                // would not match the stored property.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ReadOnly);
            }
        }


        /// <summary>
        /// Gets the description for this parameter. This is the description the end user will see when the user is asked for the value.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Description
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description);
            }
        }


        /// <summary>
        /// Gets a resource tag that corresponds to .NET resources. This is used to retrieve the localized string to present to the end user.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> DescriptionResource
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.DescriptionResource);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not this parameter should be visible to the end user.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsVisible
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsVisible);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not this parameter should be selected by default
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> DisplayByDefault
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.DisplayByDefault);
            }
        }


        /// <summary>
        /// Gets a value indicating the sequence in which the parameters must be queried.
        /// </summary>
        public GeneralConfigurationProperty<Property, int> Sequence
        {
            get
            {
                // Sequence is stored as an Int32 and gives the order in which parameters are
                // queried.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Sequence);
            }
        }


        /// <summary>
        /// Gets the friendly key for this parameter. This is used to retrieve the previous value the user saved for this parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, string> FriendlyKey
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.FriendlyKey);
            }
        }


        /// <summary>
        /// Gets the assembly name for a .NET object that can be used to retrieve the external source of values. It is only 
        /// applicable when the value for property Source is set to ParameterSource.ExternalSource
        /// </summary>
        public GeneralConfigurationProperty<Property, string> AssemblyName
        {
            get
            {
                // AssemblyName and ClassName are meaningful only together with the ExternalSource
                // value of Source.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.AssemblyName);
            }
        }


        /// <summary>
        /// Gets the class name for a .NET object that can be used to retrieve the external source of values.  It is only 
        /// applicable when the value for property Source is set to ParameterSource.ExternalSource
        /// </summary>
        public GeneralConfigurationProperty<Property, string> ClassName
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ClassName);
            }
        }


        /// <summary>
        /// Gets the assembly name for a .NET UserControl that can be used to obtain values for this parameter. It is only applicable 
        /// when the value for property Source is set to ParameterSource.UserControl
        /// </summary>
        public GeneralConfigurationProperty<Property, string> UserControlAssemblyName
        {
            get
            {
                // UserControlAssemblyName and UserControlClassName are meaningful only together
                // with the UserControl value of Source.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.UserControlAssemblyName);
            }
        }


        /// <summary>
        /// Gets the class name for a .NET UserControl that can be used to obtain values for this parameter. It is only applicable 
        /// when the value for property Source is set to ParameterSource.UserControl
        /// </summary>
        public GeneralConfigurationProperty<Property, string> UserControlClassName
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.UserControlClassName);
            }
        }


        /// <summary>
        /// Gets a value indicating how the possible values for this property are retrieved. There are a few choices to choose from 
        /// which is in the ParameterSource enumeration.
        /// </summary>
        public GeneralConfigurationProperty<Property, ParameterSource> Source
        {
            get
            {
                // Source is stored as a ParameterSource value. It decides which of the
                // assembly/class name pairs applies.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ParameterSource>>(Property.Source);
            }
        }


        /// <summary>
        /// Gets the expected data type that will be used for this parameter.
        /// </summary>
        public GeneralConfigurationProperty<Property, ReportingParameterDataType> DataType
        {
            get
            {
                // DataType is stored as a ReportingParameterDataType value.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ReportingParameterDataType>>(Property.DataType);
            }
        }


        /// <summary>
        /// Gets a value indicating the default value to be set for this parameter.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> DefaultValue
        {
            get
            {
                // DefaultValue is kept as a string whatever the DataType is. Any conversion to the
                // parameter's data type happens where the value is used.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.DefaultValue);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or the parameter is required to run the report
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsRequired
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsRequired);
            }
        }


        /// <summary>
        /// Gets a value indicating the view column or stored procedure parameter name that will be used with this parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, string> ColumnName
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ColumnName);
            }
        }


        /// <summary>
        /// Gets a value indicating the second view column or stored procedure parameter name that will be used with this parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, string> ColumnName2
        {
            get
            {
                // ColumnName2 is the second column or stored procedure parameter name.
                // ConvertDateToGmt applies to the between-two-dates case.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ColumnName2);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not the date is to converted to Universal Time Coordinate format before being used 
        /// by the SELECT statement. This is only applicable when a record is between two dates.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> ConvertDateToGmt
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ConvertDateToGmt);
            }
        }


        /// <summary>
        /// Gets a value indicating the type of report parameter
        /// </summary>
        public GeneralConfigurationProperty<Property, ReportingParameterTypes> ParameterType
        {
            get
            {
                // ParameterType is stored as a ReportingParameterTypes value.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ReportingParameterTypes>>(Property.ParameterType);
            }
        }


        /// <summary>
        /// Gets the first of three strings that can be used in the custom report parameter implementation. 
        /// This property can be used to specify custom information about the report parameter to be read from in the IReportParameter interface.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> CustomData1
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.CustomData1);
            }
        }


        /// <summary>
        /// Gets the second of three strings that can be used in the custom report parameter implementation. 
        /// This property can be used to specify custom information about the report parameter to be read from in the IReportParameter interface.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> CustomData2
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.CustomData2);
            }
        }


        /// <summary>
        /// Gets the third of three strings that can be used in the custom report parameter implementation. 
        /// This property can be used to specify custom information about the report parameter to be read from in the IReportParameter interface.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> CustomData3
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.CustomData3);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not the AllowSample member of each <seealso cref="ReportParameter" /> for this parameter in the 
        /// <seealso cref="ReportParameterCollection" /> will be set to true.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AllowSample
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowSample);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not the AllowOr member of each <seealso cref="ReportParameter" /> for this parameter in the 
        /// <seealso cref="ReportParameterCollection" /> will be set to true.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AllowOr
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowOr);
            }
        }


        /// <summary>
        /// Gets a value indicating whether or not the AllowAnd member of each <seealso cref="ReportParameter" /> for this parameter in the
        /// <seealso cref="ReportParameterCollection" /> will be set to true.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AllowAnd
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowAnd);
            }
        }


        /// <summary>
        /// Gets a value that may be used to define which product is must be licensed in order for this parameter 
        /// to be used without issue.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> License
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.License);
            }
        }

        /// <summary>
        /// Gets the user that last modified this object
        /// </summary>
        public GeneralConfigurationProperty<Property, string> LastModifiedUser
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LastModifiedUser);                
            }
        }

        /// <summary>
        /// Gets the date and time, in Universal Time Coordinate format, that this object was last modified
        /// </summary>
        public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTimeUtc
        {
            get
            {
                // LastModifiedDateTimeUtc is read as a DateTime and is documented as UTC.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTimeUtc);                
            }
        }

        /// <summary>
        /// Gets the version of this object
        /// </summary>
        public GeneralConfigurationProperty<Property, int> Version
        {
            get
            {
                // Version is stored as an Int32.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Version);                
            }
        }

        /// <summary>
        /// Gets a read only list of properties that have been changed since this object was persisted or loaded
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // The list is returned wrapped as read-only, so callers cannot add or remove
                // entries through it. Clearing or filling the list remains the job of the cache
                // data.
                return _CacheData.PropertiesChanged.AsReadOnly();                
            }
        }

        /// <summary>
        /// Deletes this report parameter through whichever provider the current cache data carries.
        /// It reads CacheData on every step, so a concurrent swap of the cache data can change
        /// which provider is used partway through.
        /// </summary>
        internal override void DeleteImpl()
        {
            try
            {
                // The plain configuration provider takes precedence. When it is set, the
                // parameterized provider is never consulted, even if it is also set.
                if(CacheData.ConfigurationProvider != null)
                {
                    // This deletes by the admin object type and this object's configuration id. It
                    // relies on the id the base class received from the cache data in the
                    // constructor.
                    CacheData.ConfigurationProvider.DeleteObjects(CacheData.AdminObjectType, ConfigurationId);
                    return;
                }

                // This is reached only when there is no plain provider. If neither provider is
                // set, the method returns without deleting anything and without throwing.
                if(CacheData.ParameterizedConfigurationProvider != null)
                {
                    // The request bundles the manager, object type and id into a single argument
                    // object, which is what the parameterized provider's DeleteObjects expects.
                    DeleteObjectsConfigurationParameters requestArguments = new DeleteObjectsConfigurationParameters(CacheData.ConfigurationManager, CacheData.AdminObjectType, ConfigurationId);

                    // The type argument ties the request to this class's Property enumeration.
                    CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(requestArguments);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from either provider surfaces to callers as
                // ConfigurationReferenceException, with the original exception as its inner
                // exception.
                throw new ConfigurationReferenceException(CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

        /// <summary>
        /// The rights filters for this configuration object
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the filter that represents those items with the right to administer the property/entity.
            /// </summary>
            public static RightsQueryFilter<ReportParameterConfiguration> Admin { get; private set; }


            /// <summary>
            /// Gets the filter that represents those items with the right to view the property/entity.
            /// </summary>
            public static RightsQueryFilter<ReportParameterConfiguration> View { get; private set; }


            /// <summary>
            /// The static constructor runs once, before the first access to Admin or View. Both
            /// filters therefore exist for the life of the application domain.
            /// </summary>
            static Rights()
            {
                // The Xml text names the admin right for report parameters. Rights queries match
                // on this exact string, so it must not be changed independently of the rights it
                // refers to.
                Admin = new RightsQueryFilter<ReportParameterConfiguration>
                {
                    Xml = "AdminReportParameter"
                };

                // The Xml text names the view right for report parameters. As with Admin, it must
                // match the stored right name exactly.
                View = new RightsQueryFilter<ReportParameterConfiguration>
                {
                    Xml = "ViewReportParameter"
                };
            }
        }


        /// <summary>
        /// The possible property enumeration values for this configuration object
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// Identifies the Report Parameter.
            /// </summary>
            Id,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// Report that this paramter is required for.
            /// </summary>
            ReportId,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The name of this Report Parameter.
            /// </summary>
            Name,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// This is for internationalization. This string is used to look up 
            /// the localized name to display for this parameter
            /// </summary>
            NameResource,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The description of this Report Parameter.
            /// </summary>
            Description,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// This is for internationalization. This string is used to look up 
            /// the localized description to display for this parameter
            /// </summary>
            DescriptionResource,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or not this parameter should be visible to the end user.
            /// </summary>
            IsVisible,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The user that last modified this parameter
            /// </summary>
            LastModifiedUser,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.DateTime"/> values.
            /// This property is DateTime type.
            /// The date in Universal Time Coordinate format that this parameter was last modified 
            /// </summary>
            LastModifiedDateTimeUtc,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Int32"/> values.
            /// This property is Int32 type.
            /// The sequence at which this parameter must be queried.
            /// </summary>
            Sequence,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The friendly key for this parameter that is used to retrieve the previous value
            /// the user saved for this parameter
            /// </summary>
            FriendlyKey,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The assembly name for an external source of values.
            /// </summary>
            AssemblyName,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The class name for an external source of values.
            /// </summary>
            ClassName,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The assembly name for a user interface item to specify values.
            /// </summary>
            UserControlAssemblyName,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The class name for a user interface item to specify values.
            /// </summary>
            UserControlClassName,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with a
            /// <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ParameterSource"/> value.
            /// This property is <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ParameterSource"/> type.
            /// Indicates how the possible values for this parameter are retrieved.
            /// </summary>
            Source,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with a
            /// <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ReportingParameterDataType"/> value.
            /// This property is <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ReportingParameterDataType"/> type.
            /// The expected data type that will be used for this parameter.
            /// </summary>
            DataType,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The default value to be set for this parameter.
            /// </summary>
            DefaultValue,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or the parameter is required to run the report.
            /// </summary>
            IsRequired,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether to set this parameter as being selected by default.
            /// </summary>
            DisplayByDefault,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The view column name that will be used for a SELECT statement or 
            /// stored procedure parameter name that will be used when the report is executed.
            /// </summary>
            ColumnName,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// The second view column name that will be used for a SELECT statement 
            /// or stored procedure parameter name that will be used when the report is executed.
            /// </summary>
            ColumnName2,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or not the date is to converted to Universal Time Coordinate format 
            /// before being used by the SELECT statement. 
            /// This is only applicable when a record is between two dates.
            /// </summary>
            ConvertDateToGmt,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with a
            /// <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ReportingParameterTypes"/> value.
            /// This property is <seealso cref="T:PELMEDEX.IceLib.Configuration.DataTypes.ReportingParameterTypes"/> type.
            /// The type of report parameter
            /// </summary>
            ParameterType,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// This property can be used to specify custom information about the report 
            /// parameter to be read from in the IReportParameter interface.
            /// </summary>
            CustomData1,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// This property can be used to specify custom information 
            /// about the report parameter to be read from in the IReportParameter interface.
            /// </summary>
            CustomData2,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// This property can be used to specify custom information 
            /// about the report parameter to be read from in the IReportParameter interface.
            /// </summary>
            CustomData3,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or not the AllowSample flag property will be set to true for 
            /// parameters in a user's <seealso cref="ReportParameterCollection"/>. 
            /// </summary>
            AllowSample,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or not the AllowOr flag property will be set to true for 
            /// parameters in a user's <seealso cref="ReportParameterCollection"/>. 
            /// </summary>
            AllowOr,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Whether or not the AllowAnd flag property will be set to true for 
            /// parameters in a user's <seealso cref="ReportParameterCollection"/>. 
            /// </summary>
            AllowAnd,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.String"/> values.
            /// This property is String type.
            /// Defines which product needs to be licensed for this parameter to work.
            /// </summary>
            License,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Int32"/> values.
            /// This property is Int32 type.
            /// The version of this parameter
            /// </summary>
            Version,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// <seealso cref="T:System.Boolean"/> values.
            /// This property is Boolean type.
            /// Indicates whether or not the end user will be able to change 
            /// this parameter. When true, the end user cannot change this parameter.
            /// </summary>
            ReadOnly,

            /// <summary>
            /// A <seealso cref="T:PELMEDEX.IceLib.Configuration.GeneralConfigurationProperty`2"/> with
            /// String values
            /// This property is String type.
            /// </summary>
            DisplayName,
        }
    }
}
