namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Error type values of this assembly's exceptions, stored in IceLibException.ErrorType. They
    /// follow the values of PELMEDEX.IceLib.Connection.ErrorType (0 to 3).
    /// </summary>
    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal static class ERRORTYPE
    {
        /// <summary>
        /// The request was refused because too many were sent; see RateLimitedException.
        /// </summary>
        internal const int ERRORTYPE_MaxRetriesReceived = 4;
    }
}
