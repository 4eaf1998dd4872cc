/*
 * Declares an internal value type made of two 32-bit integer fields, laid out sequentially in
 * declaration order.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal struct ITS_Control_Data
    {
        int cdwControlData;
        int adwControlData;
    }
}
