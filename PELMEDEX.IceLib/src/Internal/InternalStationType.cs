/*
 * These are station types; Unknown is -1, so a default value of 0 reads as Local rather than
 * Unknown.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalStationType
    {
        eStationTypeUnknown = -1,
        eStationTypeLocal = 0,
        eStationTypeRemote = 1,
        eStationTypeSIP = 2,
        eStationTypeTAPI = 3
    }
}
