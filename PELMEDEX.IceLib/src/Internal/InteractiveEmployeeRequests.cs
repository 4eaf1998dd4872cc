namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The request ids of the library's typed session requests, taken from
    /// <see cref="InternalThinManagerEventIds"/>.
    /// </summary>
    internal enum InteractiveEmployeeRequests
    {
        /// <summary>
        /// Each member takes its number from the matching event id, so the two enums must change
        /// together.
        /// </summary>
        ChangePassword = InternalThinManagerEventIds.eThinManagerReq_ChangePassword,
        GetServerParameters = InternalThinManagerEventIds.eThinManagerReq_GetServerParameters,
        WatchServerParameters = InternalThinManagerEventIds.eThinManagerReq_WatchServerParameters,
        SendCustomNotification = InternalThinManagerEventIds.eThinManagerReq_SendCustomNotification,
        GetPasswordPolicy = InternalThinManagerEventIds.eThinManagerReq_GetPasswordPolicy,
        DownloadComponentBlock = InternalThinManagerEventIds.eThinManagerReq_DownloadComponentBlock,
        GetUserFile = InternalThinManagerEventIds.eThinManagerReq_GetUserFile,
        PutUserFile = InternalThinManagerEventIds.eThinManagerReq_PutUserFile
    }
}
