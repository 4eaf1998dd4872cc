/*
 * Handler for notice that configuration is changing, given ConfigurationChangingEventArgs.
 */
namespace PELMEDEX.Configuration
{
    public delegate void ConfigurationChangingEventHandler(object sender, ConfigurationChangingEventArgs e);
}
