using System;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// Names the configuration section that has changed.
    /// </summary>
    public class ConfigurationChangedEventArgs : EventArgs
    {
        public ConfigurationChangedEventArgs(string sectionName)
        {
            SectionName = sectionName;
        }

        public string SectionName { get; private set; }
    }
}
