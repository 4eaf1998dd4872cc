/*
 * Reads, saves and removes named configuration sections, with saving and removing taking an
 * IConfigurationParameter. Change handlers are added and removed per section name.
 */
using System.Configuration;

namespace PELMEDEX.Configuration
{
    public interface IConfigurationSource
    {
        ConfigurationSection GetSection(string sectionName);

        void Add(IConfigurationParameter saveParameter, string sectionName, ConfigurationSection configurationSection);

        void Remove(IConfigurationParameter removeParameter, string sectionName);

        void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);

        void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);
    }
}
