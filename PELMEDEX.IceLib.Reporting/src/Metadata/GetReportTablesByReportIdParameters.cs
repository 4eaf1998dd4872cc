/*
 * Holds the inputs for requesting the tables of one report: the report's Guid and whether to
 * refresh the cache. Both are fixed at construction through private setters. ToString writes them
 * on one line that names the class and each value.
 */
using System;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class GetReportTablesByReportIdParameters
    {
        #region Constructors
        
        /// <summary>
        /// This overload takes no flag, so RefreshCache stays false.
        /// </summary>
        public GetReportTablesByReportIdParameters(Guid reportId)
        {
            try
            {
                Guard.ArgumentNotNull(reportId, "reportId");
                ReportId = reportId;
            }
            catch (Exception ex)
            {
                // Logs the exception to the reporting trace topic before rethrowing it, keeping
                // its stack trace.
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public GetReportTablesByReportIdParameters(Guid reportId, bool refreshCache)
        {
            try
            {
                Guard.ArgumentNotNull(reportId, "reportId");
                ReportId = reportId;
                RefreshCache = refreshCache;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties

        public Guid ReportId
        {
            get;
            private set;
        }

        public bool RefreshCache
        {
            get;
            private set;
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            // An instance built with the single-argument constructor prints RefreshCache=False.
            return string.Format("GetReportTablesByReportIdParameters: ReportId={0}, RefreshCache={1}", ReportId, RefreshCache);
        }

        #endregion
    }
}
