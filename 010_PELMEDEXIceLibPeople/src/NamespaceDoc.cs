using System.Runtime.CompilerServices;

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
