/*
 * Lets the listed assemblies, including the test assembly and StandInServer, use this assembly's
 * internal types and members; the namespace holds only an empty class.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Data")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Interactions")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Directories")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.People")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.ProcessAutomation")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.UnifiedMessaging")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.QualityManagement")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Reporting")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Statistics")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Tracker")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Configuration")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]
[assembly: InternalsVisibleTo("StandInServer")]

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Sealed and empty; it declares no members and nothing here creates it.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
