namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The STATSTG.type values of a compound-file element, as IEnumSTATSTG reports them. They use
    /// the same numbering as StgElementType.
    /// </summary>
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal enum OBJ_Type
    {
        STGTY_STORAGE           = 1,
        STGTY_STREAM            = 2,
        STGTY_LOCKBYTES         = 3,
        STGTY_PROPERTY          = 4
    }
}
