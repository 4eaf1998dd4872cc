/*
 * Packs the immutable inputs for copying a report master: the source report, the category that
 * receives the copy, a DSKey value, an optional new name and whether resources are copied too.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class CopyReportMasterParameters
    {
        /// <summary>
        /// Each shorter overload forwards to the next, so omitted arguments end up as a null name
        /// and ShouldCopyResources set to false.
        /// </summary>
        public CopyReportMasterParameters(Guid reportId, Guid newCategoryId, int dsKey)
            : this(reportId, newCategoryId, dsKey, null)
        {
        }

        public CopyReportMasterParameters(Guid reportId, Guid newCategoryId, int dsKey, string name)
            : this(reportId, newCategoryId, dsKey, name, false)
        {
        }

        public CopyReportMasterParameters(Guid reportId, Guid newCategoryId, int dsKey, string name,
                                          bool shouldCopyResources)
        {
            try
            {
                Guard.ArgumentNotNull(reportId, "reportId");
                Guard.ArgumentNotNull(newCategoryId, "newCategoryId");
                ReportId = reportId;
                NewCategoryId = newCategoryId;
                DSKey = dsKey;
                Name = name;
                ShouldCopyResources = shouldCopyResources;
            }
            catch (Exception ex)
            {
                // Any exception from validation is traced under the reporting topic and rethrown
                // as is.
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public Guid NewCategoryId { get; private set; }
        public Guid ReportId { get; private set; }
        public int DSKey { get; private set; }
        public string Name { get; private set; }
        public bool ShouldCopyResources { get; private set; }

        public override string ToString()
        {
            // Only NewCategoryId and ReportId appear here, and DSKey, Name and ShouldCopyResources
            // are not printed.
            return string.Format("CopyReportMasterParameters: NewCategoryId={0}, ReportId={1}", NewCategoryId,
                                 ReportId);
        }
    }
}
