/*
 * Exposes internal types to the two named assemblies; the empty class declares nothing.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.UnifiedMessaging
{
    internal sealed class NamespaceDoc
    {
    }
}
