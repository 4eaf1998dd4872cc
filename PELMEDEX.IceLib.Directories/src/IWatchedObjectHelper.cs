using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// IWatchedObjectHelper interface for WatchedObjectHelper class.
    /// </summary>
    /// <typeparam name="TObjectEntry">The type of entry for this watch.</typeparam>
    internal interface IWatchedObjectHelper<TObjectEntry> where TObjectEntry: class
    {
        /// <summary>
        /// Let the implementation determine if an object was changed or it was added or removed.
        /// </summary>
        /// <param name="origObject">The original object.</param>
        /// <param name="newObject">The updated object.</param>
        /// <returns>A list of enums describing what has changed.</returns>
        List<Enum> HelperMergeDiff(TObjectEntry origObject, TObjectEntry newObject);

        /// <summary>
        /// Allow the implementation determine key for this object so SharedCacheHelper can find it.
        /// </summary>
        /// <param name="entry">The entry object to get the key from.</param>
        /// <returns>The key of the entry object, which should be a unique identifier.</returns>
        string ObjectKey(TObjectEntry entry);
    }
}
