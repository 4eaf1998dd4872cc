namespace PELMEDEX.Configuration
{
    /// <summary>
    /// Gives the configuration source that the library's settings are read from.
    /// </summary>
    public static class ConfigurationSourceFactory
    {
        /// <summary>
        /// Returns a source over the application's configuration file (app.config).
        /// </summary>
        public static IConfigurationSource Create()
        {
            return new SystemConfigurationSource();
        }
    }
}
