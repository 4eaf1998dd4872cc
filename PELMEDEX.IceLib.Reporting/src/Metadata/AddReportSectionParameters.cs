using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains parameters used to add a <see cref="ReportSection"/> to the server.
    /// </summary>
    internal class AddReportSectionParameters
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="AddReportSectionParameters"/> instance,
        /// which specifies the parameters used to add a
        /// <see cref="ReportSection"/>.
        /// </summary>
        public AddReportSectionParameters(string id, string name, Guid reportId, bool isVisible)
        {
            // Only the name is validated; reportId and isVisible are stored as given.
            try
            {
                // The name must be non-empty and within SectionTable.NameMaxLength.
                Guard.ArgumentNotNullOrEmptyString(name, "name");
                Guard.ArgumentAtMost(name.Length, "name", ReportingDatabaseConstants.SectionTable.NameMaxLength);

                // An empty or null id yields a new Guid. Other text must parse as a Guid, or
                // FormatException is traced and rethrown.
                Id = String.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                Name = name;
                ReportId = reportId;
                IsVisible = isVisible;
            }
            catch (Exception e)
            {
                // Traces the failure, then rethrows it unchanged so callers still see it.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the 'Id' property.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the 'Name' property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the 'ReportId' property.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Gets the 'IsVisible' property.
        /// </summary>
        public bool IsVisible { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a string that represents the current <see cref="AddReportSectionParameters"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> object.</returns>
        public override string ToString()
        {
            return string.Format("AddReportSectionParameters: Id={0}, ReportId={1}, Name={2}",
                Id, ReportId, Name);
        }

        #endregion
    }
}
