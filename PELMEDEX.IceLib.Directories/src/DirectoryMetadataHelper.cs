/*
 * Fits DirectoryMetadata to the watched-object helper contract: merging calls the wrapped
 * DoMergeDiff, and each object is keyed by its directory id.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    internal class DirectoryMetadataHelper : IWatchedObjectHelper<DirectoryMetadata>
    {
        public List<Enum> HelperMergeDiff(DirectoryMetadata origEntry, DirectoryMetadata newEntry)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Updates origEntry's data in place and returns the changed properties, or
                    // null.
                    return origEntry.Impl.DoMergeDiff(newEntry.Impl);
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        public string ObjectKey(DirectoryMetadata objEntry)
        {
            return objEntry.Id;
        }
    }
}
