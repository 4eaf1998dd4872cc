using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// The mutable store behind one entry of a <see cref="WatchedObjectsCache{TObjectEntry,TObjectHelper,TPropertyEnum}"/>.
    /// TObjectEntry is the wrapper handed to callers; TPropertyEnum names the properties that can change.
    /// </summary>
    internal interface IWatchedObjectHelper<TObjectEntry, TPropertyEnum>
    {
        /// <summary>
        /// Merges newObject into this entry and returns the properties that differ. An empty
        /// collection means nothing changed; null means the merge was refused.
        /// </summary>
        Collection<TPropertyEnum> HelperMergeDiff(object newObject);

        /// <summary>
        /// Returns a wrapper over this entry.
        /// </summary>
        TObjectEntry GetWrapperObject();
    }
}
