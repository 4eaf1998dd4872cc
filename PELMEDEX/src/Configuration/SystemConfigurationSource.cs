using System;
using System.Collections.Generic;
using System.Configuration;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// An <see cref="IConfigurationSource"/> over the application's configuration file, read and
    /// written through System.Configuration.
    /// </summary>
    public class SystemConfigurationSource : IConfigurationSource
    {
        private readonly Dictionary<string, ConfigurationChangedEventHandler> _SectionChangeHandlers = new Dictionary<string, ConfigurationChangedEventHandler>();
        private readonly object _HandlersLock = new object();

        /// <summary>
        /// Returns the named section, or null when the file has none of that name.
        /// </summary>
        public ConfigurationSection GetSection(string sectionName)
        {
            // Under Mono, once System.Web's HttpRuntime has started (InMemoryCacheManager),
            // GetSection reads the web configuration; the exe configuration file still holds the section.
            return (ConfigurationManager.GetSection(sectionName) ?? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).GetSection(sectionName)) as ConfigurationSection;
        }

        /// <summary>
        /// Saves the section into the application's configuration file, in place of any section of
        /// that name, and tells the section's change handlers.
        /// </summary>
        public void Add(IConfigurationParameter saveParameter, string sectionName, ConfigurationSection configurationSection)
        {
            Guard.ArgumentNotNullOrEmptyString(sectionName, "sectionName");
            Guard.ArgumentNotNull(configurationSection, "configurationSection");

            System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.Sections.Remove(sectionName);
            configuration.Sections.Add(sectionName, configurationSection);
            configuration.Save();

            OnSectionChanged(sectionName);
        }

        /// <summary>
        /// Removes the section from the application's configuration file and tells the section's
        /// change handlers.
        /// </summary>
        public void Remove(IConfigurationParameter removeParameter, string sectionName)
        {
            Guard.ArgumentNotNullOrEmptyString(sectionName, "sectionName");

            System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (configuration.Sections.Get(sectionName) != null)
            {
                configuration.Sections.Remove(sectionName);
                configuration.Save();
            }

            OnSectionChanged(sectionName);
        }

        public void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {
            lock (_HandlersLock)
            {
                ConfigurationChangedEventHandler handlers;
                _SectionChangeHandlers.TryGetValue(sectionName, out handlers);
                _SectionChangeHandlers[sectionName] = (ConfigurationChangedEventHandler)Delegate.Combine(handlers, handler);
            }
        }

        public void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {
            lock (_HandlersLock)
            {
                ConfigurationChangedEventHandler handlers;
                if (_SectionChangeHandlers.TryGetValue(sectionName, out handlers))
                {
                    handlers = (ConfigurationChangedEventHandler)Delegate.Remove(handlers, handler);
                    if (handlers == null)
                        _SectionChangeHandlers.Remove(sectionName);
                    else
                        _SectionChangeHandlers[sectionName] = handlers;
                }
            }
        }

        private void OnSectionChanged(string sectionName)
        {
            // The cached copy is dropped so that the next GetSection reads the saved file.
            ConfigurationManager.RefreshSection(sectionName);

            ConfigurationChangedEventHandler handlers;
            lock (_HandlersLock)
            {
                _SectionChangeHandlers.TryGetValue(sectionName, out handlers);
            }

            if (handlers != null)
                handlers(this, new ConfigurationChangedEventArgs(sectionName));
        }
    }
}
