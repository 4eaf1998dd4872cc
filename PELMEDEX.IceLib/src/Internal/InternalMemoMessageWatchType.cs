/*
 * These are memo watch type codes 1 to 3; a zero value matches no watch type.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal static class InternalMemoMessageWatchType
  {
    public const int MemoMessageWatchTypeMyMemos = 1;
    public const int MemoMessageWatchTypeAlerts = 2;
    public const int MemoMessageWatchTypeGeneral = 3;
  }
}
