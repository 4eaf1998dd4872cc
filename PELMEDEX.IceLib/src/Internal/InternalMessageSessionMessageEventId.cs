namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The event ids of the session-level messages that <see cref="Connection.Session"/> handles
    /// itself, taken from <see cref="InternalThinSessionEventIds"/> and, for the clock skew
    /// request, <see cref="InternalThinManagerEventIds"/>.
    /// </summary>
    internal enum InternalMessageSessionMessageEventId : uint
    {
        KeepAliveNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_RequestKeepAlivePings,
        BridgeSessionForceLogoutNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_SessionForceLogout,
        CommunicationFailureNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_CommunicationFailure,
        SessionManagerRegionsUpdateNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_SessionManagerRegionUpdate,
        PublicKeyChangedNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_PublicKeyChanged,
        UserStatusStationChangedNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_UserEffectiveStationChange,
        ClientGlobalMinimumTraceLevelNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_ClientGlobalMinimumTraceLevel,
        AcquiredMediaFlagsUpdatedNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_AcquiredMediaFlagsUpdated,
        SessionManagerTooBusyChangedNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_SessionManagerTooBusy,
        SensitiveDataContextChangedNotificationSessionEventId = InternalThinSessionEventIds.eThinSessionEvt_SensitiveDataContextChanged,
        /// <summary>Asks the server for its time, from which the clock skew is worked out.</summary>
        RequestClockSkewSessionEventId = InternalThinManagerEventIds.eThinManagerReq_GetServerTime
    }
}
