/*
 * Lists flag values for the grfMode argument of the Ole32 storage calls, combined with bitwise OR.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [Flags]
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired", Justification = "Not a public interface.")]
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1100:EnumValuesOnNewlines", Justification = "Specific formatting requirements for this enum.")]
    internal enum StgAccessMode
    {
        /// <summary>
        /// Read and Direct are both zero, so they apply whenever no other access or transaction
        /// flag is set and can't be detected with a bitwise AND. For example, ReadWrite |
        /// ShareExclusive | Create gives 0x1012.
        /// </summary>
        Read                = 0x00000000,
        ReadWrite           = 0x00000002,

        ShareExclusive      = 0x00000010,
        ShareDenyWrite      = 0x00000020,
        ShareDenyNone       = 0x00000040,

        Create              = 0x00001000,

        Direct              = 0x00000000,

        /// <summary>
        /// Makes the file be deleted once its root storage is released.
        /// </summary>
        DeleteOnRelease     = 0x04000000
    }
}
