namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Commit flags passed to IStorage.Commit and IStream.Commit.
    /// </summary>
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal enum STGC
    {
        STGC_DEFAULT            = 0
    }
}
