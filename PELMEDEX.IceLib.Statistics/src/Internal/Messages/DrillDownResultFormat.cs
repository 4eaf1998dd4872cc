namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
    /// <summary>
    /// Form in which a drill-down request asks for its values.
    /// </summary>
    internal enum DrillDownResultFormat
    {
        /// <summary>
        /// Each value comes back as a string.
        /// </summary>
        Strings = 0
    }
}
