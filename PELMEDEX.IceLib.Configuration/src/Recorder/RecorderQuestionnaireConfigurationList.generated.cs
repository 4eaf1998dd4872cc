using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
    /// <summary>
    /// Contains all the <see cref="RecorderQuestionnaireConfiguration" /> objects in the Interaction Center configuration database.
    /// </summary>
    public class RecorderQuestionnaireConfigurationList : DynamicConfigurationList<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property>
    {
        /// <summary>
        /// Constructs an object that contains a dynamic list of configuration objects
        /// that are contained in a dynamic list.
        /// </summary>
        /// <param name="configurationManager">The <see cref="PELMEDEX.IceLib.Configuration.ConfigurationManager" /> that is used to load more configuration objects.</param>
        public RecorderQuestionnaireConfigurationList(ConfigurationManager configurationManager) 
            : base(configurationManager)
        {
        }
    }
}
