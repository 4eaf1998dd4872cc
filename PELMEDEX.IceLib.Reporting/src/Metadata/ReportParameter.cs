/*
 * Holds one report parameter's settings, linked to its report by ReportId. Every value is fixed at
 * construction except LastModifiedDateTimeUtc. The constructor checks the identifiers, sequence,
 * required strings and optional string lengths against ReportingDatabaseConstants.ParameterTable
 * and BaseTable limits, and traces and rethrows any failure. Clone rebuilds an equal instance by
 * passing every property back through the constructor, so the copy is checked the same way.
 * ReportMaster keeps these objects in its parameter list and shares them between its clones.
 */
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    using System;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Stores the ReportParameter while being pulled from or written to the hdb.
    /// </summary>
    internal class ReportParameter : ICloneable
    {
        #region Construction

        /// <summary>
        /// Four strings are required and must be non-empty: name, friendlyKey, assemblyName and
        /// className. Each of these is also bounded by its ParameterTable limit. Every other string
        /// may be null or empty, which skips its check, and the enum and bool arguments are stored
        /// without checks.
        /// </summary>
        public ReportParameter(
            Guid id,
            Guid reportId,
            int sequence,
            string name,
            string nameResource,
            string description,
            string descriptionResource,
            string friendlyKey,
            string assemblyName,
            string className,
            string userControlAssemblyName,
            string userControlClassName,
            ParameterSource source,
            ReportingParameterDataType dataType,
            string defaultValue,
            bool isVisible,
            bool isRequired,
            bool displayByDefault,
            string columnName,
            string columnName2,
            bool convertToGmt,
            ReportingParameterTypes reportingParameterType,
            string license,
            string customData1,
            string customData2,
            string customData3,
            bool allowSample,
            bool allowOr,
            bool allowAnd,
            int version,
            string lastModifiedUser,
            DateTime lastModifiedDateTimeUtc)
        {
            try
            {
                // Guard arguments
                Guard.ArgumentNotNull(id, "id");
                Guard.ArgumentNotNull(reportId, "reportId");
                // sequence is range-checked here, unlike in ReportMaster and ReportTable, where it
                // is stored as given.
                Guard.ArgumentIsNonNegative(sequence, "sequence");
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ParameterTable.NameMaxLength);

                if (!string.IsNullOrEmpty(nameResource))
                {
                    Guard.ArgumentAtMost(
                        nameResource.Length, "nameResource", ReportingDatabaseConstants.ParameterTable.NameResourceMaxLength);
                }

                if (!string.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(
                        description.Length, "description", ReportingDatabaseConstants.ParameterTable.DescriptionMaxLength);
                }

                if (!string.IsNullOrEmpty(descriptionResource))
                {
                    Guard.ArgumentAtMost(
                        descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ParameterTable.DescriptionResourceMaxLength);
                }

                // friendlyKey, assemblyName and className are mandatory here. ReportMaster, by
                // contrast, accepts an empty friendlyKey and empty assembly and class names.
                Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
                Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ParameterTable.FriendlyKeyMaxLength);

                Guard.ArgumentNotNullOrEmptyString(assemblyName, "assemblyName");
                Guard.ArgumentAtMost(assemblyName.Length, "assemblyName", ReportingDatabaseConstants.ParameterTable.AssemblyNameMaxLength);

                Guard.ArgumentNotNullOrEmptyString(className, "className");
                Guard.ArgumentAtMost(className.Length, "className", ReportingDatabaseConstants.ParameterTable.ClassNameMaxLength);

                // Each optional string is measured only when it has at least one character. Both
                // null and "" pass and are stored unchanged, so readers must handle either.
                if (!string.IsNullOrEmpty(defaultValue))
                {
                    Guard.ArgumentAtMost(defaultValue.Length, "defaultValue", ReportingDatabaseConstants.ParameterTable.DefaultValueNameMaxLength);
                }

                if (!string.IsNullOrEmpty(columnName))
                {
                    Guard.ArgumentAtMost(columnName.Length, "columnName", ReportingDatabaseConstants.ParameterTable.ColumnNameMaxLength);
                }

                if (!string.IsNullOrEmpty(columnName2))
                {
                    Guard.ArgumentAtMost(columnName2.Length, "columnName2", ReportingDatabaseConstants.ParameterTable.ColumnName2MaxLength);
                }

                if (!string.IsNullOrEmpty(license))
                {
                    Guard.ArgumentAtMost(license.Length, "license", ReportingDatabaseConstants.ParameterTable.LicenseMaxLength);
                }

                if (!string.IsNullOrEmpty(customData1))
                {
                    Guard.ArgumentAtMost(customData1.Length, "customData1", ReportingDatabaseConstants.ParameterTable.CustomData1MaxLength);
                }

                if (!string.IsNullOrEmpty(customData2))
                {
                    Guard.ArgumentAtMost(customData2.Length, "customData2", ReportingDatabaseConstants.ParameterTable.CustomData2MaxLength);
                }

                if (!string.IsNullOrEmpty(customData3))
                {
                    Guard.ArgumentAtMost(customData3.Length, "customData3", ReportingDatabaseConstants.ParameterTable.CustomData3MaxLength);
                }

                // version must pass the non-negative guard. The last-modified-user limit is the
                // shared BaseTable constant, not a ParameterTable one.
                Guard.ArgumentIsNonNegative(version, "version");
                if (!string.IsNullOrEmpty(lastModifiedUser))
                {
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                // The user control names are checked last, even though they come earlier in the
                // argument list. When several arguments are invalid, the exception from the
                // earlier check is the one raised.
                if (!string.IsNullOrEmpty(userControlAssemblyName))
                {
                    Guard.ArgumentAtMost(userControlAssemblyName.Length, "userControlAssemblyName", ReportingDatabaseConstants.ParameterTable.UserControlAssemblyNameMaxLength);
                }

                if (!string.IsNullOrEmpty(userControlClassName))
                {
                    Guard.ArgumentAtMost(userControlClassName.Length, "userControlClassName", ReportingDatabaseConstants.ParameterTable.UserControlClassNameMaxLength);
                }

                // Assignments run only after every check has passed, so no property is set on a
                // rejected argument.
                Id = id;
                ReportId = reportId;
                Sequence = sequence;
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
                IsRequired = isRequired;
                DisplayByDefault = displayByDefault;
                ColumnName = columnName;
                ColumnName2 = columnName2;
                // Two values are stored under different names: convertToGmt becomes
                // ConvertDateToGmt, and reportingParameterType becomes ParameterType.
                ConvertDateToGmt = convertToGmt;
                ParameterType = reportingParameterType;
                License = license;
                CustomData1 = customData1;
                CustomData2 = customData2;
                CustomData3 = customData3;
                AllowSample = allowSample;
                AllowOr = allowOr;
                AllowAnd = allowAnd;
                Version = version;
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
                UserControlAssemblyName = userControlAssemblyName;
                UserControlClassName = userControlClassName;
            }
            catch (Exception e)
            {
                // Failures are traced under the Reporting topic and rethrown unchanged, so the
                // caller sees the original exception.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion Construction

        #region Properties

        public bool AllowAnd { get; private set; }
        public bool AllowOr { get; private set; }
        public bool AllowSample { get; private set; }
        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string ColumnName { get; private set; }
        public string ColumnName2 { get; private set; }
        public bool ConvertDateToGmt { get; private set; }
        public string CustomData1 { get; private set; }
        public string CustomData2 { get; private set; }
        public string CustomData3 { get; private set; }
        public ReportingParameterDataType DataType { get; private set; }
        public string DefaultValue { get; private set; }
        public string Description { get; private set; }
        public string DescriptionResource { get; private set; }
        public bool DisplayByDefault { get; private set; }
        public string FriendlyKey { get; private set; }
        public Guid Id { get; private set; }
        public string License { get; private set; }
        public string Name { get; private set; }
        public string NameResource { get; private set; }
        public ReportingParameterTypes ParameterType { get; private set; }
        public Guid ReportId { get; private set; }
        public bool IsRequired { get; private set; }
        public int Sequence { get; private set; }
        public ParameterSource Source { get; private set; }
        public string UserControlAssemblyName { get; private set; }
        public string UserControlClassName { get; private set; }
        public bool IsVisible { get; private set; }
        /// <summary>
        /// This is the only setter reachable outside the constructor, and only from within this
        /// assembly. Every other property is fixed once construction finishes.
        /// </summary>
        public DateTime LastModifiedDateTimeUtc { get; internal set; }
        public string LastModifiedUser { get; private set; }
        public int Version { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The argument order must match the constructor exactly. UserControlAssemblyName and
        /// UserControlClassName come right after ClassName, and many neighbouring arguments share
        /// the string or bool type, so a swap would compile but store values in the wrong
        /// properties. All values are value types or immutable strings, so the copy shares nothing
        /// that can change.
        /// </summary>
        public object Clone()
        {
            return new ReportParameter(
                        Id,
                        ReportId,
                        Sequence,
                        Name,
                        NameResource,
                        Description,
                        DescriptionResource,
                        FriendlyKey,
                        AssemblyName,
                        ClassName, 
                        UserControlAssemblyName,
                        UserControlClassName,
                        Source,
                        DataType,
                        DefaultValue,
                        IsVisible,
                        IsRequired,
                        DisplayByDefault,
                        ColumnName,
                        ColumnName2,
                        ConvertDateToGmt,
                        ParameterType,
                        License,
                        CustomData1,
                        CustomData2,
                        CustomData3,
                        AllowSample,
                        AllowOr,
                        AllowAnd,
                        Version,
                        LastModifiedUser,
                        LastModifiedDateTimeUtc);
        }
        #endregion Methods
    }
}
