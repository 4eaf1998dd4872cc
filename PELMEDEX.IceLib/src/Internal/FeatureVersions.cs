namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Store feature verion string constants.
    /// </summary>
    internal static class FeatureVersions
    {
        /// <summary>
        /// 64 bit support
        /// </summary>
        internal static readonly string IceLibPacked64Support = "4.3";
    }
}
