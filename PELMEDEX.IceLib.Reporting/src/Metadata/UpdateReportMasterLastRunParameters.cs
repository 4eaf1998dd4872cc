/*
 * Holds a report id plus an optional last-run user and UTC time, used to record when a report was
 * last run. One constructor sets only the id. The other also length-checks the user id against the
 * report table limit, and traces and rethrows any failure.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportMasterLastRunParameters
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReportMasterLastRunParameters"/> class.
        /// </summary>
        public UpdateReportMasterLastRunParameters(Guid id)
        {
            // This overload does no validation or tracing. LastRunUserId and LastRunDateTimeUtc
            // stay null.
            Id = id;
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportMasterLastRunParameters"/> class.
		/// </summary>
		public UpdateReportMasterLastRunParameters(Guid id, string lastRunUserId, DateTime? lastRunDateTimeUtc)
		{
			try
			{
				if (!string.IsNullOrEmpty(lastRunUserId))
				{
					Guard.ArgumentAtMost(lastRunUserId.Length, "lastRunUserId", ReportingDatabaseConstants.ReportTable.LastRunUserIdMaxLength);
				}

				Id = id;
				LastRunUserId = lastRunUserId;
				LastRunDateTimeUtc = lastRunDateTimeUtc;
			}
			catch (Exception e)
			{
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		#region Public Properties

		public Guid Id
		{
			get; private set;
		}
		
		public string LastRunUserId
		{
			get; private set; 
		}

		public DateTime? LastRunDateTimeUtc
		{
			get; private set; 
		}

		public override string ToString()
		{
			// A missing time is written as the text "null". A null user id formats as empty, so
			// with both null the output ends "LastRunUserId=, LastRunDateTimeUtc=null".
			return string.Format("UpdateReportMasterLastRunParameters: Id={0}, LastRunUserId={1}, LastRunDateTimeUtc={2}",
				Id, LastRunUserId, LastRunDateTimeUtc.HasValue ? LastRunDateTimeUtc.Value.ToString() : "null");
		}

		#endregion
	}
}
