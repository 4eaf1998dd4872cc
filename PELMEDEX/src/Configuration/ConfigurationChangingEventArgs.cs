using System;

namespace PELMEDEX.Configuration
{
    /// <summary>
    /// Names the configuration section that is about to change.
    /// </summary>
    public class ConfigurationChangingEventArgs : EventArgs
    {
        public ConfigurationChangingEventArgs(string sectionName)
        {
            SectionName = sectionName;
        }

        public string SectionName { get; private set; }
    }
}
