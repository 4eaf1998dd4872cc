/*
 * Saves a configuration section under the named protection provider, so the section is stored
 * protected.
 */
using System.Configuration;

namespace PELMEDEX.Configuration
{
    public interface IProtectedConfigurationSource
    {
        void Add(IConfigurationParameter saveParameter, string sectionName, ConfigurationSection configurationSection, string protectionProviderName);
    }
}
