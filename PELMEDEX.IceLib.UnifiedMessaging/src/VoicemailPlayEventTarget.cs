/*
 * Lists where the result of a voicemail play operation is reported.
 */
namespace PELMEDEX.IceLib.UnifiedMessaging
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("pelmedexGuidelines", "PELMEDEX1005:EnumValueDocumentationRequired",
        Justification = "Not a public interface.")]
    internal enum VoicemailPlayEventTarget
    {
        /// <summary>
        /// None takes the implicit value 0, which is also what an unset field of this type holds.
        /// </summary>
        None,
        VoicemailMessagePlaybackComplete        = 1,
        VoiceMessageServerPlayResult            = 2
    }
}
