/*
 * Holds the immutable inputs for copying a report category: which category, whether to copy its
 * children, and an optional new name.
 */
using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class CopyReportCategoryParameters
    {
        /// <summary>
        /// The shorter constructors chain to the full one, which sets CopyChildren to false and
        /// Name to null when they are omitted.
        /// </summary>
        public CopyReportCategoryParameters(Guid categoryId)
            : this(categoryId, false)
        {
        }

        public CopyReportCategoryParameters(Guid categoryId, bool copyChildren)
            : this(categoryId, copyChildren, null)
        {
        }

        public CopyReportCategoryParameters(Guid categoryId, bool copyChildren, string name)
        {
            try
            {
                Guard.ArgumentNotNull(categoryId, "categoryId");
                CategoryId = categoryId;
                CopyChildren = copyChildren;
                Name = name;
            }
            catch (Exception ex)
            {
                // Logs the failure under the reporting trace topic, then rethrows it unchanged
                // with its stack trace.
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public Guid CategoryId { get; private set; }
        public bool CopyChildren { get; private set; }
        public string Name { get; private set; }

        public override string ToString()
        {
            // Name is left out of this text, so two instances that differ only by name print the
            // same.
            return string.Format("CopyReportCategoryParameters: CategoryId={0}, CopyChildren={1}", CategoryId,
                                 CopyChildren);
        }
    }
}
