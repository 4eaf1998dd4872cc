/*
 * These are memo recipient type codes 1 to 3; an int of 0 matches none of them.
 */
namespace PELMEDEX.IceLib.Internal
{
  internal static class InternalMemoMessageRecipientType
  {
    public const int MemoMessageRecipientTypeUser = 1;
    public const int MemoMessageRecipientTypeAlerts = 2;
    public const int MemoMessageRecipientTypeGeneral = 3;
  }
}
