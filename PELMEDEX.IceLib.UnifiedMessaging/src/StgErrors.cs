/*
 * Names HRESULT codes returned by the Ole32 storage calls.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Types are not currently part of the public API.")]
    internal enum StgErrors : uint
    {
        None                    = 0x00000000,
        /// <summary>
        /// The enum is typed uint because these codes exceed int.MaxValue, so comparing them with
        /// an int result needs an unchecked conversion.
        /// </summary>
        FileNotFound            = 0x80030002,
        InvalidName             = 0x800300FC
    }
}
