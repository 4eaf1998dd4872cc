using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Custom Data allows a greater level of configurability with reports, sub-reports, and parameters.
    /// </summary>
    internal class ReportCustomData : ICloneable
    {
        /// <summary>
        /// Builds a custom data entry after checking each argument against the CustomDataTable
        /// column limits; a failed check is traced and rethrown.
        /// </summary>
        public ReportCustomData(Guid id, String name, String description, Guid reportId, String data,
                                                bool isEncrypted, Int32 version, String lastModifiedUser, DateTime lastModifiedDateTimeUtc)
        {
            try
            {
                // Validate Arguments
                Guard.ArgumentNotNull(id, "id");
                // Name is required and limited to 50 characters; description and data are
                // optional.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.CustomDataTable.NameMaxLength);
                if (!String.IsNullOrEmpty(description))
                {
                    Guard.ArgumentAtMost(description.Length, "description", ReportingDatabaseConstants.CustomDataTable.DescriptionMaxLength);
                }
                if (!String.IsNullOrEmpty(data))
                {
                    // Data may be null or empty; when present it must be no longer than
                    // DataMaxLength (2048).
                    Guard.ArgumentAtMost(data.Length, "data", ReportingDatabaseConstants.CustomDataTable.DataMaxLength);
                }
                Guard.ArgumentIsNonNegative(version, "version");
                if (!String.IsNullOrEmpty(lastModifiedUser))
                {
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                Id = id;
                Name = name;
                Description = description;
                // The report id is stored as given; nothing here checks that it refers to an
                // existing report.
                ReportId = reportId;
                Data = data;
                // Only the flag is stored here; this class does not change Data based on it.
                IsEncrypted = isEncrypted;
                Version = version;
                LastModifiedUser = lastModifiedUser;
                LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the Data of the CustomData.
        /// </summary>
        public String Data { get; private set; }

        /// <summary>
        /// Gets the Description of the CustomData.
        /// </summary>
        public String Description { get; private set; }

        /// <summary>
        /// Gets the IsEncrypted property.
        /// </summary>
        public bool IsEncrypted { get; private set; }

        /// <summary>
        /// Gets the Id of the CustomData.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the Name of the CustomData.
        /// </summary>
        public String Name { get; private set; }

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
        /// Gets the CustomData version.
        /// </summary>
        public Int32 Version { get; private set; }

        public object Clone()
        {
            // Builds the copy through the constructor, so the same checks run again; all values
            // are strings, Guids and value types, so no state is shared beyond the immutable
            // strings.
            return new ReportCustomData(Id, Name, Description, ReportId, Data, IsEncrypted, Version, LastModifiedUser, LastModifiedDateTimeUtc);
        }
    }
}
