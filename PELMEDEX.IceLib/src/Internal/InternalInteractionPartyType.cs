/*
 * These are party type codes that start at 1, so a default value of 0 names neither member.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalInteractionPartyType
    {
        eInteractionPartyTypeInternal = 1,
        eInteractionPartyTypeExternal = 2
    }
}
