/*
 * These are sensitivity bit flags; eSensitivityAny, 15, is None 1, Personal 2, Private 4 and
 * Confidential 8 combined.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalSensitivity
    {
        eSensitivityUnknown = 0,
        eSensitivityNone = 1,
        eSensitivityPersonal = 2,
        eSensitivityPrivate = 4,
        eSensitivityConfidential = 8,
        eSensitivityAny = 15
    }
}
