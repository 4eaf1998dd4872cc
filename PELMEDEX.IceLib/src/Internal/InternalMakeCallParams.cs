/*
 * These are make-call mode codes 33 to 35, so the default enum value 0 names none of them.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalMakeCallParams
    {
        eModeSyncCallAllocd = 33,
        eModeSyncCallStarted = 34,
        eModeSyncCallCompleted = 35
    }
}
