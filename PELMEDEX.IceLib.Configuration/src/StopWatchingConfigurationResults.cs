namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.ThinBridge;

    /// <summary>
    /// Represents the response from stopping a configuration watch on a object type.
    /// </summary>
    internal class StopWatchingConfigurationResults : ConfigurationResults
    {
        #region StopWatchingConfigurationResults constructors

        /// <summary>
        /// Creates an instance of <see cref="StopWatchingConfigurationResults"/>.
        /// </summary>
        /// <param name="responseVersionNumber">The version number of the response.</param>
        /// <param name="response">The response from the server.</param>
        public StopWatchingConfigurationResults(int responseVersionNumber, Message response)
            : base(responseVersionNumber, response)
        {
        }

        #endregion
    }
}
