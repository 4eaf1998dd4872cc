
/*
 * Base for filters tested by ContactEntryImpl.MatchesFilter; this default logs a warning and
 * rejects every entry.
 */
namespace PELMEDEX.IceLib.Directories
{
    public abstract class ContactFilterItem
    {
        protected ContactFilterItem()
        {
        }

        internal virtual bool MatchesFilterItem(ContactEntryImpl contactEntryImpl)
        {
            PELMEDEX.IceLib.Internal.TraceTopics.Directories.warning("Unknown type");
            return false;
        }
    }
}
