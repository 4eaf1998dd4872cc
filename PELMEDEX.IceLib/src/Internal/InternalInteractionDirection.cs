/*
 * These are direction codes that start at 1, so a default value of 0 names no member.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalInteractionDirection
    {
        eInteractionDirectionIncoming = 1,
        eInteractionDirectionOutgoing = 2
    }
}
