using System.Configuration;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// Base of the library's configuration sections; a section is read from and saved to a
    /// configuration file through an <see cref="IConfigurationSource"/>.
    /// </summary>
    public abstract class SerializableConfigurationSection : ConfigurationSection
    {
    }
}
