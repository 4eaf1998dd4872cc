/*
 * Numbers the kinds of element a structured storage can hold.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal enum StgElementType
    {
        /// <summary>
        /// Values start at 1, so a default (zero) value names no element type.
        /// </summary>
        Storage                 = 1,
        Stream                  = 2,
        LockBytes               = 3,
        Property                = 4
    }
}
