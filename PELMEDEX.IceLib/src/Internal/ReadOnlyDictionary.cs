using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// A read-only view of a dictionary, handed out where callers may read results but not
    /// change them. Changes to the wrapped dictionary show through the view.
    /// </summary>
    internal class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }
    }
}
