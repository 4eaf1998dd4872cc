/*
 * Handler for notice that a configuration section has changed.
 */
namespace PELMEDEX.Configuration
{
    public delegate void ConfigurationChangedEventHandler(object sender, ConfigurationChangedEventArgs e);
}
