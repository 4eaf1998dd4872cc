/*
 * These are importance bit flags: eImportanceAny, 7, is Normal 1, Low 2 and High 4 ORed together.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalImportance
    {
        eImportanceUnknown = 0,
        eImportanceNormal = 1,
        eImportanceLow = 2,
        eImportanceHigh = 4,
        eImportanceAny = 7
    }
}
