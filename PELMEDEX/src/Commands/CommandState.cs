/*
 * Whether a command can run: enabled, disabled, or unavailable altogether.
 */
namespace PELMEDEX.Commands
{
    public enum CommandState
    {
        Enabled = 0,
        Disabled = 1,
        Unavailable = 2
    }
}
