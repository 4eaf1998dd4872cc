/*
 * Merges two dictionaries into a new one through a pair-level Union; identical pairs collapse, but
 * a shared key with differing values makes ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.Reporting.Internal
{
    static class DictionaryExtensions
    {
        public static Dictionary<TKey, TValue> AppendItems<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> itemsToAppend)
        {
            return dictionary
                .Union(itemsToAppend)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
