namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Type of the prompt
    /// </summary>
    internal enum InternalPromptType
    {
        /// <summary>
        /// None specified.
        /// </summary>
        ePromptType_None = 0,
        /// <summary>
        /// The prompt is personal.
        /// </summary>
        ePromptType_Personal = 1,
        /// <summary>
        /// The prompt is a CSat Survey.
        /// </summary>
        ePromptType_CSatSurvey = 2
    }
}
