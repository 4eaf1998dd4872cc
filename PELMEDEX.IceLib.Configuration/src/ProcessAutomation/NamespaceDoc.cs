/*
 * Declares an empty internal sealed class with no members here.
 */
namespace PELMEDEX.IceLib.Configuration.ProcessAutomation
{
    internal sealed class NamespaceDoc
    {
    }
}
