/*
 * Holds the two Guids of a move request, a report and a category. Both are set once by the
 * constructor and are read-only afterwards. ToString formats both on one line.
 */
using System;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class MoveReportMasterParameters
    {
        #region Constructors
        
        public MoveReportMasterParameters(Guid reportId, Guid categoryId)
        {
            try
            {
                Guard.ArgumentNotNull(reportId, "reportId");
                // Neither property is assigned until both guards have run.
                Guard.ArgumentNotNull(categoryId, "categoryId");
                ReportId = reportId;
                CategoryId = categoryId;
            }
            catch (Exception ex)
            {
                // Logs the exception to the reporting trace topic, then rethrows the same
                // exception.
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
        
        public Guid CategoryId
        {
            get;
            private set;
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            return string.Format("MoveReportMasterParameters: ReportId={0}, CategoryId={1}", ReportId, CategoryId);
        }

        #endregion
    }
}
