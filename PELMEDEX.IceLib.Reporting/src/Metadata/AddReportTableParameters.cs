using System;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains parameters used to add a <see cref="ReportTable"/> to the server.
    /// </summary>
    internal class AddReportTableParameters
    {
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="AddReportTableParameters"/> instance,
        /// which specifies the parameters used to add a
        /// <see cref="ReportTable"/>.
        /// </summary>
        public AddReportTableParameters(string id, Guid reportId, string tableName, string icDataSource, int sequence)
        {
            // Both names are checked before any property is set, so an invalid argument leaves
            // nothing assigned.
            try
            {
                // Both the table name and the data source must be non-empty and within the
                // TableTable limits.
                Guard.ArgumentNotNullOrEmptyString(tableName, "tableName");
                Guard.ArgumentAtMost(tableName.Length, "tableName", ReportingDatabaseConstants.TableTable.TableNameMaxLength);
                Guard.ArgumentNotNullOrEmptyString(icDataSource, "icDataSource");
                Guard.ArgumentAtMost(icDataSource.Length, "icDataSource", ReportingDatabaseConstants.TableTable.IcDataSourceMaxLength);

                // An empty or null id yields a new Guid. Other text must parse as a Guid, or
                // FormatException is traced and rethrown.
                Id = String.IsNullOrEmpty(id) ? Guid.NewGuid() : new Guid(id);
                TableName = tableName;
                ReportId = reportId;
                IcDataSource = icDataSource;
                // Sequence is copied without a range check, so zero, negative and duplicate values
                // all pass.
                Sequence = sequence;
            }
            catch (Exception e)
            {
                // Traces the failure, then rethrows it unchanged to the caller.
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
        /// Gets the 'TableName' property.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Gets the 'ReportId' property.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Gets the 'IcDataSource' property.
        /// </summary>
        public string IcDataSource { get; private set; }

        /// <summary>
        /// Gets the 'Sequence' property.
        /// </summary>
        public int Sequence { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a string that represents the current <see cref="AddReportTableParameters"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> object.</returns>
        public override string ToString()
        {
            // The "Name" label in this string shows TableName, since this class has no Name
            // property.
            return string.Format("AddReportTableParameters: Id={0}, ReportID={1}, Name={2}",
                Id, ReportId, TableName);
        }

        #endregion
    }
}
