using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// The event ids that the recordings manager registers for and sends: the notifications are
    /// thin session events (InternalThinSessionEventIds), the settings requests are thin manager
    /// requests (InternalThinManagerEventIds).
    /// </summary>
    internal static class EventIds
    {
        internal const uint RecorderModuleQualityManagement_RecorderDatabaseNotificationRequest = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderDBChange;
        internal const uint RecorderModuleQualityManagement_RecorderEmailSettings = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderEmailSettingsChanged;
        internal const uint RecorderModuleQualityManagement_RecorderQDRNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_QuestionnaireDirectoryRightsChange;
        internal const uint RecorderModuleQualityManagement_RecorderDataBaseNotificationSetting = (uint)InternalThinManagerEventIds.eThinManagerReq_WatchRecorderDBChange;
        internal const uint RecorderModuleQualityManagement_EmailRecorderRecordingRequest = (uint)InternalThinManagerEventIds.eThinManagerReq_SendRecordingsEmail;
        internal const uint SettingsClientRequest_RecorderQdrWatchSetting = (uint)InternalThinManagerEventIds.eThinManagerReq_WatchRecorderQuestionnaireDirectoryRightsChange;
    }

    /// <summary>
    /// The requests that start, cancel and set the recorder policy watch.
    /// </summary>
    internal enum QualityManagementMessageId
    {
        RecorderPolicyRequest = InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyStartWatch,
        RecorderPolicyCancel = InternalThinManagerEventIds.eThinManagerReq_RecorderPolicyStopWatch,
        RecorderPolicySet = InternalThinManagerEventIds.eThinManagerReq_SetRecorderPolicies,
    }

    /// <summary>
    /// The status that the recording manager puts first in its replies; any other value is
    /// followed by a block holding the server's error text.
    /// </summary>
    internal static class RecordingManager
    {
        internal enum UpdateStatus
        {
            OK = 0,
        }

        internal enum QueryStatus
        {
            OK = 0,
        }
    }
}
