using System;
using System.Xml;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Wraps the parameters that describe a process instance launch.
    /// </summary>
    public class ProcessLaunchParameters
    {
        #region Private Member Variables
        /// <summary>
        /// No default is set; a null document or interaction means none is supplied.
        /// </summary>
        private XmlDocument _InputDocument;
        private InteractionId _AssociatedInteractionId;
        private Version _Version;

        private string _ProcessDefinitionId = string.Empty;
        private string _ProcessName = string.Empty;
        /// <summary>
        /// Launches are Regular unless the library overrides this.
        /// </summary>
        private ProcessLaunchMode _ProcessLaunchMode = ProcessLaunchMode.Regular;

        #endregion Private Member Variables

        #region Public Properties
        /// <summary>
        /// Gets or sets xml data that was provided to the server by PAS to launch 
        /// the process, describing to Interactions Processor the process that was launched 
        /// and its environment (i.e. input parameters and associated interaction).
        /// </summary>
        public XmlDocument InputDocument
        {
            get { return _InputDocument; }
            set { _InputDocument = value; }
        }

        /// <summary>
        /// Gets or sets the interaction associated with the process instance, if any.
        /// </summary>
        public InteractionId AssociatedInteraction
        {
            get { return _AssociatedInteractionId; }
            set { _AssociatedInteractionId = value; }
        }

        /// <summary>
        /// Left at the enum's default value unless set.
        /// </summary>
        private PasOverloadedAtLaunchOption _PasOverloadedAtLaunchOption;

        /// <summary>
        /// Gets or sets an indicator whether to start the requested process if the server process 
        /// automation system is overloaded.
        /// </summary>
        public PasOverloadedAtLaunchOption PasOverloadedAtlaunchOption
        {
            get { return _PasOverloadedAtLaunchOption; }
            set { _PasOverloadedAtLaunchOption = value; }
        }
        #endregion
        /// <summary>
        /// A null Version is the default.
        /// </summary>
        internal Version Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        internal ProcessLaunchMode ProcessLaunchMode
        {
            get { return _ProcessLaunchMode; }
            set { _ProcessLaunchMode = value; }
        }

        /// <summary>
        /// Gets/sets the process definition ID to execute.
        /// </summary>
        internal string ProcessDefinitionId
        {
            // Empty string is the default for both ids; a setter can still store null.
            get { return _ProcessDefinitionId; }
            set { _ProcessDefinitionId = value; }
        }

        /// <summary>
        /// Gets/sets the name of the process to execute.
        /// </summary>
        internal string ProcessName
        {
            get { return _ProcessName; }
            set { _ProcessName = value; }
        }

    }
}
