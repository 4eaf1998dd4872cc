/*
 * These are server feature codes numbered implicitly in declaration order, from 0 for
 * SupportedServerFeature_None to 25 for DirectoriesPerRecordPrivileges. Each member's number comes
 * from its position, so moving or inserting one shifts every later value.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal enum InternalSupportedServerFeature
  {
    SupportedServerFeature_None,
    SupportedServerFeature_ConfigurationResults,
    SupportedServerFeature_ConfigurationDefaults,
    SupportedServerFeature_ConfigurationDeletes,
    SupportedServerFeature_ConfigurationValueListFiltering, // New value list filtering behavior.
    SupportedServerFeature_CallbackRetries,
    SupportedServerFeature_EmailUploads,
    SupportedServerFeature_QueueChangeColumns,
    SupportedServerFeature_StatusMessages,
    SupportedServerFeature_UserWorkgroupActivations,
    SupportedServerFeature_EmailAttachmentDownloads,
    SupportedServerFeature_ChangeWorkgroupMembership,
    SupportedServerFeature_WorkgroupDetailsStopWatch,
    SupportedServerFeature_InteractionCapabilities,
    SupportedServerFeature_SingleStatusMessageApi,
    SupportedServerFeature_DirectoryAccess,
    /// <summary>
    /// Tracker is 16, and the appended UserStatusChangeListener takes 17.
    /// </summary>
    SupportedServerFeature_Tracker,
    // The features below are the ones callers ask about, appended so the values above keep theirs.
    SupportedServerFeature_UserStatusChangeListener,
    /// <summary>
    /// From this member on, names drop the SupportedServerFeature_ prefix; Reporting is 18.
    /// </summary>
    Reporting,
    HttpFileTransfers,
    HttpOutOfBandTransfers,
    TransferToVoicemail,
    CallbackImprovements,
    CallbackMakeCallVersion,
    CategorizedQueueContentsChangedMessaging,
    /// <summary>
    /// This is the last member, 25; the next member added gets 26.
    /// </summary>
    DirectoriesPerRecordPrivileges
  }
}
