namespace PELMEDEX.Commands
{
    /// <summary>
    /// A simple command manager.
    /// </summary>
    public class CommandManager : ICommandManager
    {
        private IManagedCommands _Commands;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandManager"/> class.
        /// </summary>
        public CommandManager()
        {
            // Each manager builds its own registry, so a command name only has to be unique within
            // one manager.
            _Commands = new ManagedCommands();
        }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        public IManagedCommands Commands
        {
            get { return _Commands; }
        }
    }
}
