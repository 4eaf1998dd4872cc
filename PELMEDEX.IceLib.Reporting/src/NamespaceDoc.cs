using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Configuration")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]
[assembly: InternalsVisibleTo("StandInServer")]

namespace PELMEDEX.IceLib.Reporting
{
    /// <summary>
    /// This class is used to provide documentation on
    /// the PELMEDEX.IceLib.Reporting namespace.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed class NamespaceDoc { }
}
