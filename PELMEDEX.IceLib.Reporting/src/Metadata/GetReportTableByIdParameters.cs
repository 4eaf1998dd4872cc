/*
 * Packages the arguments for fetching one report table: its Guid and a cache-refresh flag. The
 * values are set in a constructor and cannot change afterwards, because the property setters are
 * private. ToString renders both as one line of text.
 */
using System;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class GetReportTableByIdParameters
    {
        #region Constructors
        
        /// <summary>
        /// RefreshCache keeps its default value, false.
        /// </summary>
        public GetReportTableByIdParameters(Guid id)
        {
            try
            {
                Guard.ArgumentNotNull(id, "id");
                Id = id;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public GetReportTableByIdParameters(Guid id, bool refreshCache)
        {
            try
            {
                Guard.ArgumentNotNull(id, "id");
                Id = id;
                RefreshCache = refreshCache;
            }
            catch (Exception ex)
            {
                // Exceptions from the guard or the assignments are sent to the reporting trace
                // topic, then rethrown as the same exception.
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties

        public Guid Id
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
            // A true flag prints as "True", because bool.ToString capitalises its result.
            return string.Format("GetReportTableByIdParameters: Id={0}, RefreshCache={1}", Id, RefreshCache);
        }

        #endregion
    }
}
