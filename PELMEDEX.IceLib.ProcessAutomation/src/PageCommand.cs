using System;

using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Represents a workflow command that the application host should take.
    /// </summary>
    internal class PageCommand
    {
        // Type of page command
        private readonly PageCommandType _CommandType;
        // Identifier for command
        private readonly string _CommandId = string.Empty;
        // Interaction Id for command
        private readonly InteractionId _InteractionId;
        //Name of command
        private readonly string _CommandName = string.Empty;
        // Data for command
        private readonly string _CommandData = string.Empty;
        // Error Id
        private long _ErrorId;
        // Error Data
        private string _ErrorData = string.Empty;
        // Data Values Version
        private string _DataValuesVersion = string.Empty;
 
        /// <summary>
        /// Constructor for <see cref="PageCommand"/>. Internal use only.
        /// </summary>
        /// <param name="scriptInteraction">The <see cref="WorkItemInteraction"/> associated with the command.</param>
        /// <param name="type">The type of command.</param>
        /// <param name="commandId">The command identifier.</param>
        /// <param name="commandName">The command name.</param>
        /// <param name="commandData">The command data.</param>
        /// <param name="dataValuesVersion">Data Values Version</param>
        internal PageCommand(WorkItemInteraction scriptInteraction, PageCommandType type, string commandId, string commandName, string commandData, string dataValuesVersion)
        {
            // All arguments are checked up front; the type must not be None and no string may be
            // null.
            Guard.ArgumentNotNull(scriptInteraction, "scriptInteraction");
            if (type == PageCommandType.None)
            {
                // The error text is localised through the interaction's session.
                throw new ArgumentException(Localization.LoadString(scriptInteraction.InteractionsManager.Session, "EMPTY_VALUE_ERROR"), "type");
            }
            Guard.ArgumentNotNull(commandId, "commandId");
            Guard.ArgumentNotNull(commandName, "commandName");
            Guard.ArgumentNotNull(commandData, "commandData");
            Guard.ArgumentNotNull(dataValuesVersion, "dataValuesVersion");
            // Only the interaction id is kept, not the interaction itself.
            _InteractionId = scriptInteraction.InteractionId;
            _CommandType = type;
            _CommandId = commandId;
            _CommandName = commandName;
            _CommandData = commandData;
            _DataValuesVersion = dataValuesVersion; 
        }

        /// <summary>
        /// Gets the <see cref="PageCommandType"/> for this type of command.
        /// </summary>
        public PageCommandType CommandType
        {
            get { return _CommandType; }
        }

        /// <summary>
        /// Gets the command identifier
        /// </summary>
        public string CommandId
        {
            get { return _CommandId; }
        }

        /// <summary>
        /// Gets the interactionId
        /// </summary>
        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }

        /// <summary>
        /// Gets the command name. (for example, "Foo()")
        /// </summary>
        public string CommandName
        {
            get { return _CommandName; }
        }

        /// <summary>
        /// Gets the command data.
        /// </summary>
        public string CommandData
        {
            get { return _CommandData; }
        }

        /// <summary>
        /// Gets or sets the error identifer.
        /// </summary>
        public long ErrorId
        {
            get { return _ErrorId; }
            set
            {
                // The error id is held as a long but must fit in an unsigned 32-bit range, 0 to
                // 4294967295.
                if (value < 0 || value > uint.MaxValue)
                {
                    throw new ArgumentException("value");
                }
                _ErrorId = value;
            }
        }

        /// <summary>
        /// Gets or sets the server provided data associated with the error.
        /// </summary>
        public string ErrorData
        {
            get { return _ErrorData; }
            // Null is stored as an empty string, so ErrorData never returns null.
            set { _ErrorData = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the identifier that the client will provide with the DataValuesChanged method so the server will know 
        /// what data was received from the client.   The client can provide any identifier that it desires.
        /// </summary>
        public string DataValuesVersion
        {
            get { return _DataValuesVersion; }
            // Unlike the constructor, this setter accepts null.
            set { _DataValuesVersion = value; }
        }

        /// <summary>
        /// Outputs Page properties as a string.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PageCommand::Type={0}, ID: '{1}', Name='{2}', Data={3}, ErrorId={4}, DataValuesVersion={5}", _CommandType, _CommandId, CommandName, _CommandData, _ErrorId, _DataValuesVersion);
        }
    }
}
