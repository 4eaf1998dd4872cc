/*
 * Gives access to the managed set of commands through a single property.
 */
namespace PELMEDEX.Commands
{
    public interface ICommandManager
    {
        IManagedCommands Commands { get; }
    }
}
