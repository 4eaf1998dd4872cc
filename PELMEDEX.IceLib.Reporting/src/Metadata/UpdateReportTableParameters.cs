/*
 * Carries the validated values for updating one report table entry. The id arrives as a string and
 * is turned into a Guid during construction, while the table name and data source must be
 * non-empty and fit their column limits. Any failure, whether from a guard or from the Guid
 * conversion, is traced and rethrown.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class UpdateReportTableParameters
    {
        #region Constructors
        public UpdateReportTableParameters(string id, Guid reportId, string tableName, string icDataSource, int sequence, int version)
        {
            try
            {
                // The id is only checked for non-empty here; its format is not checked until the
                // conversion below.
                Guard.ArgumentNotNullOrEmptyString(id, "id");
                Guard.ArgumentNotNullOrEmptyString(tableName, "tableName");
                Guard.ArgumentAtMost(tableName.Length, "tableName", ReportingDatabaseConstants.TableTable.TableNameMaxLength);
                Guard.ArgumentNotNullOrEmptyString(icDataSource, "icDataSource");
                Guard.ArgumentAtMost(icDataSource.Length, "icDataSource", ReportingDatabaseConstants.TableTable.IcDataSourceMaxLength);

                // Guid's string constructor throws FormatException for text that is not a valid
                // Guid; the catch below logs that and rethrows it like a guard failure.
                Id = new Guid(id);
                TableName = tableName;
                ReportId = reportId;
                IcDataSource = icDataSource;
                Sequence = sequence;
                Version = version;
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }
        #endregion

        #region Internal properties
        public Guid Id { get; private set; }
        public string TableName { get; private set; }
        public Guid ReportId { get; private set; }
        public string IcDataSource { get; private set; }
        public int Sequence { get; private set; }
        public int Version { get; private set; }
        #endregion

        #region Debug methods
        /// <summary>
        /// The label reads "Name" but shows TableName.
        /// </summary>
        public override string ToString()
        {
            return String.Format("UpdateReportTableParameters: Id={0}, ReportID={1}, Name={2}", Id, ReportId, TableName);
        }
        #endregion
    }
}
