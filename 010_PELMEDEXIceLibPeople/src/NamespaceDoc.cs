using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Tracker")]
[assembly: InternalsVisibleTo("PELMEDEX.IceLib.Statistics")]

namespace PELMEDEX.IceLib.People
{
  /// <summary>
  /// Marked compiler-generated; it has no members.
  /// </summary>
  [CompilerGenerated]
  internal sealed class NamespaceDoc
  {
  }
}
