using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Tracker")]
[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Contains individual external presence providers (IceLib.Directories.ExternalPresenceProvider),
    /// available directory objects (IceLib.Directories.ClientObject) as well as supporting
    /// types.
    /// </summary>
    /// <remarks>
    /// Use IceLib.Directories.ExternalPresenceProviders to retrieve all external presence providers
    /// in the system.
    /// </remarks>
    internal sealed class NamespaceDoc
    {}
}
