/*
 * Declares an empty, sealed internal class in the Validators namespace.
 */
namespace PELMEDEX.IceLib.Configuration.Validators
{
    internal sealed class NamespaceDoc
    {
    }
}
