/*
 * These are bit flags marking which status info fields are set, so DATE | NOTES = 5, and 0 means
 * none.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalStatusInfoFieldsSet
    {
        public const int 
        FIELDS_SET_NONE = 0,
        FIELDS_SET_DATE = 1,
        FIELDS_SET_TIME = 2,
        FIELDS_SET_NOTES = 4,
        FIELDS_SET_FORWARD_NUMBER = 8,
        FIELDS_SET_STATUS_STALE = 16;
    }
}
