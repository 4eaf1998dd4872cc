/*
 * Carries the validated values for updating one report section: its id, parent report id, name,
 * visibility and version. The constructor rejects an empty or too-long name and a negative
 * version, traces any failure and rethrows it, and the properties are read-only afterwards.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class UpdateReportSectionParameters
    {
        #region Constructors
        public UpdateReportSectionParameters(Guid id, string name, Guid reportId, bool isVisible, int version)
        {
            try
            {
                Guard.ArgumentNotNull(id, "id");
                Guard.ArgumentNotNull(reportId, "reportId");
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                // Name is checked for null or empty first, so reading its Length here is safe; the
                // limit is the section table's name column length.
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.SectionTable.NameMaxLength);
                Guard.ArgumentIsNonNegative(version, "version");

                Id = id;
                Name = name;
                ReportId = reportId;
                IsVisible = isVisible;
                Version = version;
            }
            catch (Exception e)
            {
                // The failure is logged and then rethrown unchanged, so callers see the original
                // guard exception.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion

        #region Internal properties
        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public Guid ReportId { get; private set; }
        public bool IsVisible { get; private set; }
        public int Version { get; private set; }
        #endregion

        #region Debug methods
        /// <summary>
        /// Only identifying fields appear here, for trace output.
        /// </summary>
        public override string ToString()
        {
            return String.Format("UpdateReportSectionParameters: Id={0}, ReportId={1}, Name={2}", Id, ReportId, Name);
        }
        #endregion
    }
}
