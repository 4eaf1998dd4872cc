using System;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes editable analyzer keyword configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    /// <remarks><para>This serves as the container for editable analyzer keyword configuration in 3.0 and 3.1 and 3.5 and 4.0.</para></remarks>
    /// <threadsafety static="true" instance="true"/>
    internal class AnalyzerKeywordConfigurationList :
                            EditableConfigurationList <AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>
    {

        /// <summary>
        /// Initializes an instance of the <see cref="AnalyzerKeywordConfigurationList"/> class.
        /// </summary>
        /// <param name="configurationManager">A <see cref="ConfigurationManager"/> object.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="configurationManager"/> is <c>null</c>.</exception>
        public AnalyzerKeywordConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Called by the editable base to make a new keyword; its cache data is new, so SetLanguage
        /// is allowed until it is saved.
        /// </summary>
        internal override AnalyzerKeywordConfiguration CreateObjectImpl()
        {
            // Fresh cache data has no language attribute, so Language reports en-US until one is
            // set.
            return Create <AnalyzerKeywordConfigurationCacheData>();
        }
    } // class AnalyzerKeywordConfigurationList
} // namespace PELMEDEX.IceLib.Configuration
