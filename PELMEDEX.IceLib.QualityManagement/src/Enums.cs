namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Member order sets the numeric values, starting with None at 0. Inserting or reordering
    /// members shifts every later value.
    /// </summary>
    internal enum RecorderDatabaseNotificationType
    {
        /// <summary>
        /// Zero, the default for an unset field of this type.
        /// </summary>
        None,
        RecordingChanged,
        CategoryChanged,
        ArchiveChanged,
        ImportRuleChanged,
        QuestionnaireGroupChanged,
        QuestionnaireChanged,
        QuestionnaireDirectoryChanged,
        QuestionChanged,
        QuestionnaireFormChanged,
        AnswerChanged,
        CategoryDeleted,
        ArchiveDeleted,
        QuestionnaireGroupDeleted,
        QuestionnaireDeleted,
        QuestionnaireDirectoryDeleted,
        QuestionDeleted,
        QuestionnaireFormDeleted,
        AnswerDeleted,
        NewRecording,
        RecordingDeleted,
        TagChanged,
        TagDeleted,
        CustomAttributeChanged,
        CustomAttributeDeleted,
        ArchiveCompleted,
        RecordingTagAdded,
        RecordingTagDeleted,
        RecordingCustomAttributeChanged,
        RecordingCustomAttributeDeleted,
        RecordingAccessControlChanged,
    }

    /// <summary>
    /// RecordingMediaType is used to determine which media type has been selected for a given recording.
    /// </summary>
    public enum RecordingMediaType
    {
        /// <summary>
        /// No media type is currently set.
        /// </summary>
        None = -1,
        /// <summary>
        /// The media type is the original Media recording.
        /// </summary>
        PrimaryMedia = 0,
        /// <summary>
        /// The media type is the Screen Recording media.
        /// </summary>
        ScreenRecording = 1,
        /// <summary>
        /// The media is the email attachment for the original Media recording.
        /// </summary>
        EmailAttachment = 2,
    }

    /// <summary>
    /// Values are implicit from declaration order, so Unknown is 0 and is the default.
    /// </summary>
    internal enum EPolicyApplyState
    {
        Unknown,
        Gathering,
        Processing,
        Complete,
        Canceled,
        Error,
    }

    /// <summary>
    /// No member is set explicitly, so Initiation is 0 and is what an unset field reads as.
    /// </summary>
    internal enum ERecorderPolicyType
    {
        Initiation,
        Retention,
        Security,
    }

    /// <summary>
    /// The importance that an e-mailed recording is sent with, written to the server as a uint.
    /// </summary>
    internal enum InternalEmailImportance
    {
        EmailImportance_Low = 0,
        EmailImportance_Normal = 1,
        EmailImportance_Important = 2,
    }
}
