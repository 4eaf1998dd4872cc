/*
 * Adapts ContactEntry to the watched-object helper interface by keying each entry on its EntryId
 * and by computing the changes between two entries through their implementation objects.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class ContactEntryHelper : IWatchedObjectHelper<ContactEntry>
    {
        #region IWatchedObjectHelper<ContactEntry> Implementation

        public List<Enum> HelperMergeDiff(ContactEntry origEntry, ContactEntry newEntry)
        {
            using (ScopeTrace scope = TraceTopics.Directories.scope())                                                       // There shouldn't be a way to call the method directly, but if we  do, we need to trace it.
            {
                try
                {
                    // Hands the new entry's Impl to the original entry's Impl; the enum list it
                    // returns is passed back unchanged.
                    List<Enum> changes = origEntry.Impl.DoMergeDiff(newEntry.Impl);
                    return changes;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    // A bare throw keeps the original stack trace after tracing.
                    throw;
                }
            }
        }

        public string ObjectKey(ContactEntry objEntry)
        {
            // Same key that ContactEntryHash uses.
            return objEntry.EntryId;
        }

        #endregion
    }
}
