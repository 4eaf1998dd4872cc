/*
 * Holds the arguments of a request for the sections of one report: the report's Guid and whether
 * the cache should be refreshed. Both values are set once in a constructor and read through public
 * properties with private setters. ToString formats them as a single line of text.
 */
using System;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class GetReportSectionsByReportIdParameters
    {
        #region Constructors
        
        /// <summary>
        /// This overload leaves RefreshCache at its default of false.
        /// </summary>
        public GetReportSectionsByReportIdParameters(Guid reportId)
        {
            try
            {
                Guard.ArgumentNotNull(reportId, "reportId");
                ReportId = reportId;
            }
            catch (Exception ex)
            {
                // Any exception is passed to the reporting trace topic, then rethrown with throw;
                // so the original stack trace is kept.
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        public GetReportSectionsByReportIdParameters(Guid reportId, bool refreshCache)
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
            return string.Format("GetReportSectionsByReportIdParameters: ReportId={0}, RefreshCache={1}", ReportId, RefreshCache);
        }

        #endregion
    }
}
