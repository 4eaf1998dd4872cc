/*
 * Links one table name and its data source to a report through ReportId, together with sequence
 * and version data. None of these can change after construction. The constructor checks its
 * arguments without the try/catch tracing the other metadata classes use, so a failed check
 * reaches the caller with no Reporting trace entry. Clone rebuilds an equal object through the
 * same constructor.
 */
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    using System;

    /// <summary>
    /// Stores the ReportTable while being pulled from or written to the hdb.
    /// </summary>
    internal class ReportTable : ICloneable
    {
        #region Construction

        public ReportTable(
            Guid id,
            Guid reportId,
            string tableName,
            string icDataSource,
            int sequence,
            int version,
            string lastModifiedUser,
            DateTime lastModifiedDateTimeUtc)
        {
            // Guard arguments
            Guard.ArgumentNotNull(id, "id");
            Guard.ArgumentNotNull(reportId, "reportid");
            // tableName and icDataSource must be non-empty but have no length limit here. sequence
            // is not checked at all.
            Guard.ArgumentNotNullOrEmptyString(tableName, "tablename");
            Guard.ArgumentNotNullOrEmptyString(icDataSource, "ic_datasource");

            Guard.ArgumentIsNonNegative(version, "version");
            if (!string.IsNullOrEmpty(lastModifiedUser))
            {
                Guard.ArgumentAtMost(lastModifiedUser.Length, "lastModifiedUser", ReportingDatabaseConstants.BaseTable.LastModifiedUserMaxLength);
            }

            Id = id;
            ReportId = reportId;
            TableName = tableName;
            ICDataSource = icDataSource;
            Sequence = sequence;
            Version = version;
            LastModifiedUser = lastModifiedUser;
            LastModifiedDateTimeUtc = lastModifiedDateTimeUtc;
        }

        #endregion Construction

        #region Properties

        public string ICDataSource { get; private set; }
        public Guid Id { get; private set; }
        /// <summary>
        /// Unlike in the other metadata classes, the timestamp here has a private setter, so only
        /// the constructor can set it.
        /// </summary>
        public DateTime LastModifiedDateTimeUtc { get; private set; }
        public string LastModifiedUser { get; private set; }
        public Guid ReportId { get; private set; }
        public int Sequence { get; private set; }
        public string TableName { get; private set; }
        public int Version { get; private set; }

        #endregion Properties

        public object Clone()
        {
            // All copied values are immutable, so the clone and the source share no changeable
            // state.
            return new ReportTable(Id, ReportId, TableName, ICDataSource, Sequence, Version, LastModifiedUser, LastModifiedDateTimeUtc);
        }
    }
}
