namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Request ids of the prompt requests that Prompt and PromptList send.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Records, plays, commits, cancels or deletes a prompt, as the PromptRecordMode says.
        /// </summary>
        internal const long kRecordPromptAudio = PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ExecutePromptAction;

        /// <summary>
        /// Gets the name of a prompt's audio file on the server.
        /// </summary>
        internal const long kGetPromptAudioFilename = PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_FetchPromptFiles;

        /// <summary>
        /// Sets a prompt's audio from a file uploaded to the server.
        /// </summary>
        internal const long kSetPromptAudioFilename = PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_UploadPromptFiles;
    }

    /// <summary>
    /// What a kRecordPromptAudio request asks for; the prompt action completed event reports the
    /// same value.
    /// </summary>
    internal enum PromptRecordMode : uint
    {
        Create = 0,
        Play = 1,
        CommitChanges = 2,
        Cancel = 3,
        Delete = 4,
        PlayAnswer = 5
    }

    /// <summary>
    /// The database service a prompt request acts through.
    /// </summary>
    internal enum AcdDbService
    {
        Change = 1
    }
}

namespace PELMEDEX.IceLib.Configuration.Access.Platform
{
    /// <summary>
    /// Internal prompt types on the wire.
    /// </summary>
    internal enum GreetingType : uint
    {
        POI_UNKNOWN = 0,
        POI_PROMPT = 1,
        POI_FEEDBACK_SURVEY = 2
    }
}
