/*
 * Holds one flexible column record that points at a report through ReportId. The constructor
 * checks every argument against the FlexibleColumnTable limits before it sets any property. All
 * setters are private except LastModifiedDateTimeUtc, which is internal, so the constructor is the
 * main way values get in. Clone builds the copy through that same constructor, so the copy is
 * checked again. Every value is a Guid, string, Int32 or DateTime, so the copy shares nothing
 * mutable with its source.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Flexible Column as defined in WebReports.
    /// </summary>
    internal class ReportFlexibleColumn : ICloneable
    {
        /// <summary>
        /// Name and columnName are required and must not be empty. NameResource, description,
        /// descriptionResource and lastModifiedUser may be null or empty, and then their length
        /// checks are skipped. Version must be zero or more.
        /// </summary>
        public ReportFlexibleColumn(Guid id, Guid reportId, String name, String nameResource, String description,
                                    String descriptionResource, String columnName, Int32 version, String lastModifiedUser, DateTime lastModifiedDateTimeUtc)
        {
            try
            {
                // Validate Arguments
                Guard.ArgumentNotNull(id, "id");
                Guard.ArgumentNotNull(reportId, "reportId");
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                // Length is counted in UTF-16 chars against a limit of 50, so a 51-character name
                // fails and a 50-character name passes.
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.FlexibleColumnTable.NameMaxLength);
                // Each optional field is checked only when it holds text, so null and empty both
                // reach their property unchanged.
                if (!String.IsNullOrEmpty(nameResource))
                {
                    Guard.ArgumentAtMost(nameResource.Length, "nameResource", ReportingDatabaseConstants.FlexibleColumnTable.NameResourceMaxLength);
                }
                if (!String.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.FlexibleColumnTable.DescriptionMaxLength);
                }
                if (!String.IsNullOrEmpty(descriptionResource))
                {
                    Guard.ArgumentAtMost(descriptionResource.Length, "descriptionResource", ReportingDatabaseConstants.FlexibleColumnTable.DescriptionResourceMaxLength);
                }
                // ColumnName is the only text argument besides name that must be present. Its
                // limit is FlexibleColumnNameMaxLength, which is 50.
                Guard.ArgumentNotNullOrEmptyString(columnName, "columnName");
                Guard.ArgumentAtMost(columnName.Length, "columnName", ReportingDatabaseConstants.FlexibleColumnTable.FlexibleColumnNameMaxLength);
                Guard.ArgumentIsNonNegative(version, "version");
                if (!String.IsNullOrEmpty(lastModifiedUser))
                {
                    // The user limit comes from BaseTable, which the other metadata constructors
                    // share, not from FlexibleColumnTable.
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                // Values are stored exactly as given, with no trimming or case change.
                Id = id;
                ReportId = reportId;
                Name = name;
                NameResource = nameResource;
                Description = description;
                DescriptionResource = descriptionResource;
                ColumnName = columnName;
                Version = version;
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
            }
            catch (Exception e)
            {
                // The failure is written to the Reporting trace topic and then rethrown with a
                // bare throw, which keeps the original exception type and stack trace for the
                // caller.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the column name of the FlexibleColumn.
        /// </summary>
        public String ColumnName { get; private set; }

        /// <summary>
        /// Gets the Description of the FlexibleColumn.
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Gets the DescriptionResource.
        /// </summary>
        public String DescriptionResource { get; private set; }

        /// <summary>
        /// Gets the Id of the FlexibleColumn.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the Name of the FlexibleColumn.
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Gets the NameResource.
        /// </summary>
        public String NameResource { get; private set; }

        /// <summary>
        /// Gets the ReportId.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Gets the LastModifiedDateTimeUtc.
        /// </summary>
        public DateTime LastModifiedDateTimeUtc { get; internal set; }

        /// <summary>
        /// Gets the LastModifiedUser.
        /// </summary>
        public String LastModifiedUser { get; private set; }

        /// <summary>
        /// Gets the FlexibleColumn version.
        /// </summary>
        public Int32 Version { get; private set; }

        /// <summary>
        /// A copy of an object that was already built passes the same checks, so Clone fails only
        /// if the constructor's limits change between construction and copy.
        /// </summary>
        public object Clone()
        {
            return new ReportFlexibleColumn(Id, ReportId, Name, NameResource, Description, DescriptionResource, ColumnName, Version, LastModifiedUser, LastModifiedDateTimeUtc);
        }
    }
}
