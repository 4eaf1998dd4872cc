/*
 * Grants the listed assemblies access to this assembly's internal members and declares an empty
 * class for the namespace.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Tracker")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Statistics")]
[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.People
{
  [CompilerGenerated]
  internal sealed class NamespaceDoc
  {
  }
}
