/*
 * Holds a validated, read-only set of values for updating one report parameter record in the
 * reporting metadata store. The constructor checks every argument before it assigns anything:
 * required strings must be non-empty and within their column limits, optional strings are
 * length-checked only when present, and sequence and version must be non-negative. Any guard
 * failure is traced on the reporting topic and rethrown, so no instance is ever created from
 * invalid input. After construction the values cannot change, because every property has a private
 * setter.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class UpdateReportParameterParameters
    {
        #region Constructors
        /// <summary>
        /// The parameter order here differs from the property order below; in particular,
        /// convertToGmt lands in ConvertDateToUtc and reportingParameterTypes lands in
        /// ParameterTypes.
        /// </summary>
        public UpdateReportParameterParameters(Guid id, Guid reportId, int sequence, string name, string nameResource, string description, string descriptionResource, string friendlyKey, string assemblyName, string className, string userControlAssemblyName, string userControlClassName, ParameterSource source, ReportingParameterDataType dataType, string defaultValue, bool isVisible, bool isRequired, bool displayByDefault, string columnName, string columnName2, bool convertToGmt, ReportingParameterTypes reportingParameterTypes, string license, string customData1, string customData2, string customData3, bool allowSample, bool allowOr, bool allowAnd, int version)
        {
            try
            {
                Guard.ArgumentNotNull(id, "id");
                Guard.ArgumentNotNull(reportId, "reportId");
                // Sequence zero is accepted; only negative values are rejected.
                Guard.ArgumentIsNonNegative(sequence, "sequence");
                // Name is required: null or empty is rejected before its length is read, so the
                // Length access on the next line cannot see a null reference.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                // The limit comes from the parameter table's column definition, so a name one
                // character longer than NameMaxLength fails here rather than at the database.
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.ParameterTable.NameMaxLength);
                // Optional text fields such as nameResource may be null or empty and then skip the
                // length check entirely; they are stored exactly as passed, null included.
                if (!string.IsNullOrEmpty(nameResource))
                {
                    Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.ParameterTable.NameResourceMaxLength);
                }
                if (!string.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.ParameterTable.DescriptionMaxLength);
                }
                if (!string.IsNullOrEmpty(descriptionResource))
                {
                    Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.ParameterTable.DescriptionResourceMaxLength);
                }
                // FriendlyKey, AssemblyName and ClassName follow the same required-string rule as
                // Name: non-empty, then bounded by their own column maximums.
                Guard.ArgumentNotNullOrEmptyString(friendlyKey, "friendlyKey");
                Guard.ArgumentAtMost(friendlyKey.Length, "friendlyKey", ReportingDatabaseConstants.ParameterTable.FriendlyKeyMaxLength);
                Guard.ArgumentNotNullOrEmptyString(assemblyName, "assemblyName");
                Guard.ArgumentAtMost(assemblyName.Length, "assemblyName", ReportingDatabaseConstants.ParameterTable.AssemblyNameMaxLength);
                Guard.ArgumentNotNullOrEmptyString(className, "className");
                Guard.ArgumentAtMost(className.Length, "className", ReportingDatabaseConstants.ParameterTable.ClassNameMaxLength);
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
                // Version sits between the optional-string checks but follows the same rule as
                // sequence: zero is allowed and negatives throw.
                Guard.ArgumentIsNonNegative(version, "version");
                // Both user-control names are optional; a parameter with neither set passes
                // validation.
                if (!string.IsNullOrEmpty(userControlAssemblyName))
                {
                    Guard.ArgumentAtMost(userControlAssemblyName.Length, "userControlAssemblyName", ReportingDatabaseConstants.ParameterTable.UserControlAssemblyNameMaxLength);
                }
                if (!string.IsNullOrEmpty(userControlClassName))
                {
                    Guard.ArgumentAtMost(userControlClassName.Length, "userControlClassName", ReportingDatabaseConstants.ParameterTable.UserControlClassNameMaxLength);
                }

                // Assignment starts only after every guard has passed, so a failure on any
                // argument throws before any property is set.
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
                // The argument is named for GMT, but the stored flag is exposed as
                // ConvertDateToUtc.
                ConvertDateToUtc = convertToGmt;
                // ReportingParameterTypes is a flags enum, so this may hold a combination, for
                // example SqlFilter together with User (0x01 | 0x08 = 0x09); it is stored without
                // validation.
                ParameterTypes = reportingParameterTypes;
                License = license;
                CustomData1 = customData1;
                CustomData2 = customData2;
                CustomData3 = customData3;
                AllowSample = allowSample;
                AllowOr = allowOr;
                AllowAnd = allowAnd;
                Version = version;
                UserControlAssemblyName = userControlAssemblyName;
                UserControlClassName = userControlClassName;
            }
            catch (Exception e)
            {
                // The exception is logged on the reporting trace topic first, then rethrown with a
                // bare throw so that callers receive the original exception and stack trace.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// All properties are read-only outside the class, so callers can pass an instance around
        /// without it being altered after validation.
        /// </summary>
        public bool AllowAnd { get; private set; }
        public bool AllowOr { get; private set; }
        public bool AllowSample { get; private set; }
        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string ColumnName { get; private set; }
        public string ColumnName2 { get; private set; }
        public bool ConvertDateToUtc { get; private set; }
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
        public ReportingParameterTypes ParameterTypes { get; private set; }
        public Guid ReportId { get; private set; }
        public bool IsRequired { get; private set; }
        public int Sequence { get; private set; }
        public ParameterSource Source { get; private set; }
        public string UserControlAssemblyName { get; private set; }
        public string UserControlClassName { get; private set; }
        public bool IsVisible { get; private set; }
        public int Version { get; private set; }
        #endregion

        #region Debug methods
        /// <summary>
        /// Only Id, ReportId and Name appear in the text, which keeps trace output short; the
        /// remaining fields are left out.
        /// </summary>
        public override string ToString()
        {
            return String.Format("UpdateReportParameterParameters: Id={0}, ReportId={1}, Name={2}", Id, ReportId, Name);
        }
        #endregion
    }
}
