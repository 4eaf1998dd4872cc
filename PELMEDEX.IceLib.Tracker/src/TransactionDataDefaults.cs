namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Transaction names that the tracker's searches send beside their procedure names.
    /// </summary>
    internal static class TransactionDataDefaults
    {
        /// <summary>
        /// The four-character transaction code of SearchForResolutionCandidates.
        /// </summary>
        internal const string SearchForResolutionCandidatesCode = "SFRC";
    }
}
