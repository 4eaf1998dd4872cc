/*
 * These are media support bit flags, each a distinct power of two, so CALL | EMAIL = 5. The value
 * 512 has no name here.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalMediaSupport
    {
        public const int 
        MEDIA_NONE = 0,
        MEDIA_CALL = 1,
        MEDIA_CHAT = 2,
        MEDIA_EMAIL = 4,
        MEDIA_GENERIC = 8,
        MEDIA_BROWSER_SYNC = 16,
        MEDIA_CALLBACK = 32,
        MEDIA_DUAL_FORM = 64,
        MEDIA_INSTANT_QUESTION = 128,
        MEDIA_SMS_MESSAGE = 256,
        MEDIA_WORK_ITEM = 1024; //!< Work Item media type.
    }
}
