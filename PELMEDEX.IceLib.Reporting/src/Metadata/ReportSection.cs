/*
 * Holds a named report section, linked to its report through ReportId, with visibility and version
 * data. Every value is fixed at construction except LastModifiedDateTimeUtc, which code in this
 * assembly may update. The constructor requires a non-empty name within the section table limit
 * and a version that passes the non-negative guard, and traces and rethrows any failure. Clone
 * rebuilds the object through the same constructor.
 */
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    using System;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Stores the ReportSection while being pulled from or written to the hdb.
    /// </summary>
    internal class ReportSection : ICloneable
    {
        #region Construction

        public ReportSection(
            Guid id,
            string name,
            Guid reportId,
            bool isVisible,
            int version,
            string lastModifiedUser,
            DateTime lastModifiedDateTimeUtc)
        {
            try
            {
                // Guard arguments
                Guard.ArgumentNotNull(id, "id");
                Guard.ArgumentNotNull(reportId, "reportId");
                // name is the only required string. lastModifiedUser may be null or empty, which
                // skips its length check.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.SectionTable.NameMaxLength);

                Guard.ArgumentIsNonNegative(version, "version");

                if (!string.IsNullOrEmpty(lastModifiedUser))
                {
                    Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
                }

                Id = id;
                Name = name;
                ReportId = reportId;
                IsVisible = isVisible;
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
        #endregion Construction

        #region Properties

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public Guid ReportId { get; private set; }
        public bool IsVisible { get; private set; }
        public DateTime LastModifiedDateTimeUtc { get; internal set; }
        public string LastModifiedUser { get; private set; }
        public int Version { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The values go back through the constructor in their original order and are re-checked
        /// there. Since all of them are value types or immutable strings, the copy is independent
        /// of the source.
        /// </summary>
        public object Clone()
        {
            return new ReportSection(Id, Name, ReportId, IsVisible, Version, LastModifiedUser, LastModifiedDateTimeUtc);
        }
        #endregion Methods
    }
}
