#region ***   Using   ***

using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

#endregion

namespace PELMEDEX.Collections
{
  /// <summary>
  /// Represents a collection of items that correspond to keys that can be found in the collection.
  /// </summary>
  /// <typeparam name="TKey">The type of the keys.</typeparam>
  /// <typeparam name="TItem">The type of the items.</typeparam>
  /// <inheritdoc />
  public interface INotifyingKeyedCollection<TKey, TItem> :
    ICollection<TItem>,
    ICollection,
    INotifyCollectionChanged,
    INotifyPropertyChanged
  {
    #region ***   Properties / Indexer   ***
    #region   Indexer

    TItem this[TKey key] { get; }

    #endregion
    #endregion
    #region ***   Methods   ***
    #region   Remove

    /// <summary>
    /// Overloads ICollection&lt;TItem&gt;.Remove; if TKey and TItem are the same type, calls become
    /// ambiguous.
    /// </summary>
    bool Remove(TKey key);

    #endregion
    #region   ContainsKey

    bool ContainsKey(TKey key);

    #endregion
    #region   TryGetValue

    bool TryGetValue(TKey key, out TItem foundItem);

    #endregion
    #region   GetKey

    /// <summary>
    /// Maps an item back to its key, the one used by the indexer.
    /// </summary>
    TKey GetKey(TItem item);

    #endregion
    #endregion
  }
}
