/*
 * These are int constants for login expiration levels; SessionDeletion is 0, so an unset int reads
 * as that level.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalLoginExpirationLevel
    {
        public const int LoginExpirationLevel_SessionDeletion = 0;
        public const int LoginExpirationLevel_Never = 1;
        public const int LoginExpirationLevel_SessionDeletion_ClearAllOrphans = 2;
    }
}
