using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Session events that the statistics manager registers for and dispatches.
    /// </summary>
    internal enum GeneralMessageType
    {
        /// <summary>
        /// A memo was sent.
        /// </summary>
        Memo = InternalThinSessionEventIds.eThinSessionEvt_GeneralMessage,

        /// <summary>
        /// A memo was deleted.
        /// </summary>
        MemoDeleted = InternalThinSessionEventIds.eThinSessionEvt_GeneralMessageDelete,

        /// <summary>
        /// Watched statistic values changed.
        /// </summary>
        StatisticValueUpdated = InternalThinSessionEventIds.eThinSessionEvt_StatisticWatchUpdate,

        /// <summary>
        /// Watched alert statistic values changed.
        /// </summary>
        StatisticAlertValueUpdated = InternalThinSessionEventIds.eThinSessionEvt_StatisticAlertWatchUpdate,

        /// <summary>
        /// Results of a watched parameter query changed.
        /// </summary>
        ParameterQueryResultsChanged = InternalThinSessionEventIds.eThinSessionEvt_ParameterQueryResultsChange,

        /// <summary>
        /// Alert sets were added to the catalog.
        /// </summary>
        AlertSetsAdded = InternalThinSessionEventIds.eThinSessionEvt_AlertSetsAdded,

        /// <summary>
        /// Alert sets of the catalog were updated.
        /// </summary>
        AlertSetsUpdated = InternalThinSessionEventIds.eThinSessionEvt_AlertSetsUpdated,

        /// <summary>
        /// Alert sets were removed from the catalog.
        /// </summary>
        AlertSetsRemoved = InternalThinSessionEventIds.eThinSessionEvt_AlertSetsRemoved,

        /// <summary>
        /// An alert set was approved; registered but not handled. The event id table holds none, so this one is picked here.
        /// </summary>
        AlertSetApproved = 900,

        /// <summary>
        /// An alert set was rejected; registered but not handled. Picked here, like AlertSetApproved.
        /// </summary>
        AlertSetRejected = 901,

        /// <summary>
        /// Several alert sets were approved; registered but not handled. Picked here, like AlertSetApproved.
        /// </summary>
        AlertSetsApproved = 902
    }
}
