/*
 * Grants the listed assemblies access to this assembly's internal types and members, and declares
 * an empty internal class.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.ProcessAutomation")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.UnifiedMessaging")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Tracker")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.People")]
[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.Interactions
{
#pragma warning disable 1591 // Suppress warning until all public members are documented

    /// <summary>
    /// Empty and sealed; warning 1591 for missing XML comments is switched off around it.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
#pragma warning restore 1591 // Suppress warning until all public members are documented
}
