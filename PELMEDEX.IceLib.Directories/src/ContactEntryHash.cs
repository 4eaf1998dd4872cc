using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// KeyedCollection of ContactEntry objects keyed on their EntryId string.
    /// </summary>
    /// <remarks>
    /// This is not thread-safe, care must be taken to ensure that any
    /// code accessing the collection is not meddling with it
    /// concurrently from multiple threads.
    /// That's the job of the code utilizing the container
    /// to do (by means of locking etc).
    /// </remarks>
    internal class ContactEntryHash : KeyedCollection<string, ContactEntry>
    {
        /// <summary>
        /// Keys are matched without regard to case using the current culture, so ids that differ
        /// only in case collide as duplicates.
        /// </summary>
        public ContactEntryHash() :
        base(StringComparer.CurrentCultureIgnoreCase)
        {
        }

        #region Required overriden parts for KeyedCollection

        protected override string GetKeyForItem(ContactEntry item)
        {
            return item.EntryId;
        }

        #endregion

        public bool TryGetValue(string key, out ContactEntry entry)
        {
            try
            {
                // A missing key is detected by catching KeyNotFoundException; a null key throws
                // ArgumentNullException, which this method does not catch.
                entry = base[key];
                return true;
            }

            catch(KeyNotFoundException)
            {
                entry = null;
                return false;
            }
        }
    }
}
