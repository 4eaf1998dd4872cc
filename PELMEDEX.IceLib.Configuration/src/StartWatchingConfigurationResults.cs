namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents the results when starting to watch a configurations.
    /// </summary>
    internal class StartWatchingConfigurationResults : ConfigurationResults
    {
        /// <summary>
        /// Initializes a new instance of the StartWatchingConfigurationResults class.
        /// </summary>
        /// <param name="responseVersionNumber">The response version number.</param>
        /// <param name="response">The response.</param>
        public StartWatchingConfigurationResults(int responseVersionNumber, PELMEDEX.ThinBridge.Message response)
            : base(responseVersionNumber, response)
        {
        }
    } // class StartWatchingConfigurationResults
}
