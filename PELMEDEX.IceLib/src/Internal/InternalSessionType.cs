/*
 * These are session types; eSessionTypeFullLogin is 0, so it is the enum's default value.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalSessionType
    {
        eSessionTypeFullLogin = 0,
        eSessionTypeRestricted = 1,
        eSessionTypeStationless = 2
    }
}
