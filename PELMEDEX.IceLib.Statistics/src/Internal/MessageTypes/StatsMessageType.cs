using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Internal.MessageTypes
{
    /// <summary>
    /// Session manager requests of the statistics part that go out as plain (non-typed) messages.
    /// </summary>
    internal enum StatsMessageType
    {
        /// <summary>
        /// Statistic key URI, drill-down id and result format; the reply is the drill-down header and its entries.
        /// </summary>
        GetDrillDownData = InternalThinManagerEventIds.eThinManagerReq_GetDrillDownData
    }
}
