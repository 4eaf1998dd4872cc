using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    // The ids that the directory code sends and listens for, under the names it uses. Request ids
    // come from InternalThinManagerEventIds, event ids from InternalThinSessionEventIds.

    /// <summary>
    /// Requests of the server-side filtered (paged) directory view.
    /// </summary>
    internal static class eThinManagerRequestMessages
    {
        internal const int eThinManagerReq_CreateDirectoryFilter = InternalThinManagerEventIds.eThinManagerReq_CreateDirectoryFilter;
        internal const int eThinManagerReq_EraseDirectoryFilter = InternalThinManagerEventIds.eThinManagerReq_EraseDirectoryFilter;
        internal const int eThinManagerReq_WatchDirectoryFilter = InternalThinManagerEventIds.eThinManagerReq_WatchDirectoryFilter;
        internal const int eThinManagerReq_GetFilteredDirectoryRows = InternalThinManagerEventIds.eThinManagerReq_GetFilteredDirectoryRows;
        internal const int eThinManagerReq_ChangeDirectoryFilterSort = InternalThinManagerEventIds.eThinManagerReq_ChangeDirectoryFilterSort;
    }

    /// <summary>
    /// Rows added to, changed in or deleted from a watched filter; DirectoriesManager hands these
    /// to the paged watches as NotificationData.
    /// </summary>
    internal static class eThinManagerPushEvents
    {
        internal const int eThinManagerEvt_PagedWatchAdded = InternalThinSessionEventIds.eThinManagerEvt_FilteredContactAdded;
        internal const int eThinManagerEvt_PagedWatchChanged = InternalThinSessionEventIds.eThinManagerEvt_FilteredContactUpdated;
        internal const int eThinManagerEvt_PagedWatchDeleted = InternalThinSessionEventIds.eThinManagerEvt_FilteredContactDeleted;
    }

    /// <summary>
    /// Contact field ids of the directory rows (one bit each), as ContactDirectoryCacheImpl maps
    /// them: the index field (which carries the special index), external presence providers,
    /// external contact entries and skills.
    /// </summary>
    internal static class ING
    {
        internal enum ContactGet : long
        {
            NicknameField = 274877906944L,
            ExternalPresenceProvidersField = 1099511627776L,
            ExternalContactEntriesField = 8796093022208L,
            SkillsField = 17592186044416L
        }
    }

    /// <summary>
    /// Kind of directory data that a directory notification request starts or stops.
    /// </summary>
    internal enum NotifyType
    {
        Contact = 1
    }
}
