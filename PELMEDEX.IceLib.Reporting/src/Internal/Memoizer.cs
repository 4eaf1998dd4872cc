/*
 * Caches delegate results in one static dictionary shared by every caller. The key is the delegate
 * itself or, for one-argument delegates, a delegate-and-argument pair. The first call for a key
 * runs the delegate and stores its result, null included. Later calls with an equal key return the
 * stored object cast back, and entries are never removed.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Reporting.Internal
{
    internal static class Memoizer
    {
        static Dictionary<object, object> _cache = new Dictionary<object, object>();

        private class Tuple<T1, T2>
        {
            private KeyValuePair<T1, T2> _kvp;

            public Tuple(T1 t1, T2 t2)
            {
                _kvp = new KeyValuePair<T1, T2>(t1, t2);
            }

            public override bool Equals(object obj)
            {
                var other = obj as Tuple<T1, T2>;
                return other != null
                       && EqualityComparer<T1>.Default.Equals(_kvp.Key, other._kvp.Key)
                       && EqualityComparer<T2>.Default.Equals(_kvp.Value, other._kvp.Value);
            }

            public override int GetHashCode()
            {
                // Equal pairs always hash equally, because each side is hashed by the same default
                // comparer that Equals uses.
                return EqualityComparer<T1>.Default.GetHashCode(_kvp.Key) ^ EqualityComparer<T2>.Default.GetHashCode(_kvp.Value);
            }
        }

        public static TOut GetCachedValue<TOut>(this Func<TOut> function)
        {
            // Delegates compare equal when their method and target match, so a fresh delegate over
            // the same method and target reuses the stored entry.
            if (_cache.ContainsKey(function))
            {
                return (TOut)_cache[function];
            }

            TOut retVal = function();

            _cache[function] = retVal;

            return retVal;
        }

        public static TOut GetCachedValue<TIn, TOut>(this Func<TIn, TOut> function, TIn input)
        {
            Tuple<Func<TIn, TOut>, TIn> tupleKey = new Tuple<Func<TIn, TOut>, TIn>(function, input);

            if (_cache.ContainsKey(tupleKey))
            {
                return (TOut)_cache[tupleKey];
            }

            TOut retVal = function(input);

            _cache[tupleKey] = retVal;

            return retVal;
        }
    }
}
