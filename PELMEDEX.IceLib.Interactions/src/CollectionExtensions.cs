using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Helpers for the collections that this assembly hands out.
    /// </summary>
    internal static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items to the end of the collection, in their order. A null items adds nothing.
        /// </summary>
        internal static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            Guard.ArgumentNotNull(collection, "collection");
            if (items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
