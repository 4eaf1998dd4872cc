/*
 * Flag options for a read-only dictionary; None is zero, so MakeCopy is the only bit that can be
 * set.
 */
using System;

namespace PELMEDEX.Collections
{
    [Flags]
    public enum ReadOnlyDictionaryOptions
    {
        None = 0,
        MakeCopy = 0x0001
    }
}
