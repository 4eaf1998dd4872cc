using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains parameters used to add a <see cref="ReportParameter"/> to the server.
    /// </summary>
    internal class AddReportParameterParameters
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="AddReportParameterParameters"/> instance,
        /// which specifies the parameters used to add a <see cref="ReportParameter"/>.
        /// </summary>
        public AddReportParameterParameters(string id, Guid reportId, string name, string nameResource, 
            string description, string descriptionResource, string friendlyKey, string assemblyName, string className, 
            string userControlAssemblyName, string userControlClassName, ParameterSource source, 
            ReportingParameterDataType dataType, string defaultValue, bool isVisible, bool required, 
            bool displayByDefault, string columnName, string columnName2, bool convertToGmt, 
            ReportingParameterTypes reportingParameterTypes, string license, string customData1, 
            string customData2, string customData3, bool allowSample, bool allowOr, bool allowAnd)
        {
            // All checks run before any assignment, so a failing argument leaves no partly built
            // instance.
            try
            {
                // Unlike the report add, this also requires friendlyKey, assemblyName and
                // className to be non-empty.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ParameterTable.NameMaxLength);
                // Optional strings are only length-checked when non-empty; null and empty values
                // are stored as passed.
                if (!String.IsNullOrEmpty(nameResource))
                    Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.ParameterTable.NameResourceMaxLength);
                if (!String.IsNullOrEmpty(description))
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.ParameterTable.DescriptionMaxLength);
                if (!String.IsNullOrEmpty(descriptionResource))
                    Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ParameterTable.DescriptionResourceMaxLength);

                Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
                Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ParameterTable.FriendlyKeyMaxLength);
                Guard.ArgumentNotNullOrEmptyString(assemblyName, "assemblyName");
                Guard.ArgumentAtMost(assemblyName.Length, "assemblyName", ReportingDatabaseConstants.ParameterTable.AssemblyNameMaxLength);
                Guard.ArgumentNotNullOrEmptyString(className, "className");
                Guard.ArgumentAtMost(className.Length, "className", ReportingDatabaseConstants.ParameterTable.ClassNameMaxLength);
                // The default value is checked against DefaultValueNameMaxLength, whatever its
                // name suggests.
                if (!String.IsNullOrEmpty(defaultValue))
                    Guard.ArgumentAtMost(defaultValue.Length, "defaultValue", ReportingDatabaseConstants.ParameterTable.DefaultValueNameMaxLength);
                if (!String.IsNullOrEmpty(columnName))
                    Guard.ArgumentAtMost(columnName.Length, "columnName", ReportingDatabaseConstants.ParameterTable.ColumnNameMaxLength);
                if (!String.IsNullOrEmpty(columnName2))
                    Guard.ArgumentAtMost(columnName2.Length, "columnName2", ReportingDatabaseConstants.ParameterTable.ColumnName2MaxLength);
                if (!String.IsNullOrEmpty(license))
                    Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.ParameterTable.LicenseMaxLength);
                if (!String.IsNullOrEmpty(customData1))
                    Guard.ArgumentAtMost(customData1.Length, "customData1", ReportingDatabaseConstants.ParameterTable.CustomData1MaxLength);
                if (!String.IsNullOrEmpty(customData2))
                    Guard.ArgumentAtMost(customData2.Length, "customData2", ReportingDatabaseConstants.ParameterTable.CustomData2MaxLength);
                if (!String.IsNullOrEmpty(customData3))
                    Guard.ArgumentAtMost(customData3.Length, "customData3", ReportingDatabaseConstants.ParameterTable.CustomData3MaxLength);
                if (!String.IsNullOrEmpty(userControlAssemblyName))
                    Guard.ArgumentAtMost(userControlAssemblyName.Length, "userControlAssemblyName", ReportingDatabaseConstants.ParameterTable.UserControlAssemblyNameMaxLength);
                if (!String.IsNullOrEmpty(userControlClassName))
                    Guard.ArgumentAtMost(userControlClassName.Length, "userControlClassName", ReportingDatabaseConstants.ParameterTable.UserControlClassNameMaxLength);

                // An empty or null id makes a fresh Guid. Any other text must parse as a Guid, or
                // the Guid constructor throws FormatException, which is traced and rethrown.
                Id = String.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                ReportId = reportId;
                Name = name;
                NameResource = nameResource;
                Description = description;
                DescriptionResource = descriptionResource;
                FriendlyKey = friendlyKey;
                AssemblyName = assemblyName;
                ClassName = className;
                Source = source;
                DataType = dataType;
                DefaultValue = defaultValue;
                IsVisible = isVisible;
                // The required argument is stored under the name IsRequired.
                IsRequired = required;
                DisplayByDefault = displayByDefault;
                ColumnName = columnName;
                ColumnName2 = columnName2;
                // The convertToGmt argument is stored in ConvertDateToUtc.
                ConvertDateToUtc = convertToGmt;
                // The flag set is copied as passed, without checking which combinations of values
                // it holds.
                ParameterTypes = reportingParameterTypes;
                License = license;
                CustomData1 = customData1;
                CustomData2 = customData2;
                CustomData3 = customData3;
                AllowSample = allowSample;
                AllowOr = allowOr;
                AllowAnd = allowAnd;
                UserControlAssemblyName = userControlAssemblyName;
                UserControlClassName = userControlClassName;
            }
            catch (Exception e)
            {
                // Traces the failure, then rethrows it unchanged with its original stack trace.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the 'AllowAND' property.
        /// </summary>
        public bool AllowAnd { get; private set; }

        /// <summary>
        /// Gets the 'AllowOR' property.
        /// </summary>
        public bool AllowOr { get; private set; }

        /// <summary>
        /// Gets the 'AllowSample' property.
        /// </summary>
        public bool AllowSample { get; private set; }

        /// <summary>
        /// Gets the 'AssemblyName' property.
        /// </summary>
        public string AssemblyName { get; private set; }

        /// <summary>
        /// Gets the 'ClassName' property.
        /// </summary>
        public string ClassName { get; private set; }

        /// <summary>
        /// Gets the 'ColumnName' property.
        /// </summary>
        public string ColumnName { get; private set; }

        /// <summary>
        /// Gets the 'ColumnName2' property.
        /// </summary>
        public string ColumnName2 { get; private set; }
        
        /// <summary>
        /// Gets the 'ConvertDateToUtc' property.
        /// </summary>
        public bool ConvertDateToUtc { get; private set; }

        /// <summary>
        /// Gets the 'CustomData1' property.
        /// </summary>
        public string CustomData1 { get; private set; }
        
        /// <summary>
        /// Gets the 'CustomData2' property.
        /// </summary>
        public string CustomData2 { get; private set; }
        
        /// <summary>
        /// Gets the 'CustomData3' property.
        /// </summary>
        public string CustomData3 { get; private set; }
        
        /// <summary>
        /// Gets the 'DataType' property.
        /// </summary>
        public ReportingParameterDataType DataType { get; private set; }
        
        /// <summary>
        /// Gets the 'DefaultValue' property.
        /// </summary>
        public string DefaultValue { get; private set; }
        
        /// <summary>
        /// Gets the 'Description' property.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the 'DescriptionResource' property.
        /// </summary>
        public string DescriptionResource { get; private set; }
        
        /// <summary>
        /// Gets the 'DisplayByDefault' property.
        /// </summary>
        public bool DisplayByDefault { get; private set; }
        
        /// <summary>
        /// Gets the 'FriendlyKey' property.
        /// </summary>
        public string FriendlyKey { get; private set; }

        /// <summary>
        /// Gets the 'Id' property.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the 'License' property.
        /// </summary>
        public string License { get; private set; }
        
        /// <summary>
        /// Gets the 'MaxUsed' property.
        /// </summary>
        public int MaxUsed { get; private set; }

        /// <summary>
        /// Gets the 'Name' property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the 'NameResource' property.
        /// </summary>
        public string NameResource { get; private set; }

        /// <summary>
        /// Gets the 'ParameterTypes' property.
        /// </summary>
        public ReportingParameterTypes ParameterTypes { get; private set; }

        /// <summary>
        /// Gets the 'ReportId' property.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Gets the 'IsRequired' property.
        /// </summary>
        public bool IsRequired { get; private set; }

        /// <summary>
        /// Gets the 'Source' property.
        /// </summary>
        public ParameterSource Source { get; private set; }

        /// <summary>
        /// Gets the 'UserControlAssemblyName' property.
        /// </summary>
        public string UserControlAssemblyName { get; private set; }
        
        /// <summary>
        /// Gets the 'UserControlClassName' property.
        /// </summary>
        public string UserControlClassName { get; private set; }

        /// <summary>
        /// Gets the 'IsVisible' property.
        /// </summary>
        public bool IsVisible { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a string that represents the current <see cref="AddReportParameterParameters"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> object.</returns>
        public override string ToString()
        {
            // Logs identity fields only, so the many optional values stay out of traces.
            return string.Format("AddReportParameterParameters: Id={0}, ReportId={1}, Name={2}",
                Id, ReportId, Name);
        }

        #endregion
    }
}
