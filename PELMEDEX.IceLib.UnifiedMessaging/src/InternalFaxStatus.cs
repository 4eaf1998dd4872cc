namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The fax state code as the server sends it in a fax status notification. FaxStatus maps it
    /// to the public FaxStatusCode; a value not listed here is reported as FaxStatusCode.None.
    /// </summary>
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal enum InternalFaxStatus : uint
    {
        Holding                 = 1,
        QueuedForSend           = 2,
        Connecting              = 3,
        Transmitting            = 4,
        Successful              = 5,
        Failed                  = 6
    }
}
