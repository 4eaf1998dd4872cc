/*
 * These are media-type bit flags held as long constants, each with its own bit, so a mask combines
 * types: CALL | CHAT = 5. ALL is long.MaxValue, which sets bits 0 to 62, so it covers every type
 * defined here.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalInteractionMediaType
    {
        public const long
    	INTERACTION_MEDIA_TYPE_NONE					= 0,
    	INTERACTION_MEDIA_TYPE_CALL					= 1,
    	INTERACTION_MEDIA_TYPE_CALLBACK				= 2,
    	INTERACTION_MEDIA_TYPE_CHAT					= 4,
    	INTERACTION_MEDIA_TYPE_EMAIL				= 8,
    	INTERACTION_MEDIA_TYPE_GENERIC				= 16,
    	INTERACTION_MEDIA_TYPE_MONITOR				= 32,
    	INTERACTION_MEDIA_TYPE_RECORDER				= 64,
        INTERACTION_MEDIA_TYPE_WORK_ITEM = 128, //!< Work Item media type.
    	INTERACTION_MEDIA_TYPE_ALL					= 9223372036854775807
      ;
    }
}
