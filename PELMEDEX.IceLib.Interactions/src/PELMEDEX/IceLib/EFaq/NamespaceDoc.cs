 
/*
 * Declares an empty internal class in the EFaq namespace, with warning 1591 suppressed.
 */
#pragma warning disable 1591 // Suppress warning until all public members are documented
namespace PELMEDEX.IceLib.EFaq
{
    internal sealed class NamespaceDoc
    {
    }
}
#pragma warning restore 1591 // Suppress warning until all public members are documented
