using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Builds the text that trace lines show for arrays, collections and dictionaries, and splits
    /// long text into parts that fit one trace line each.
    /// </summary>
    internal static class StreamHelpers
    {
        private const string _DefaultSeparator = ", ";
        private const string _Null = "(null)";

        /// <summary>
        /// The prefix, then the items separated by <paramref name="separator"/> (", " when null).
        /// For example ("ids=", {1, 2}, "|") gives "ids=1|2"; a null array gives "ids=(null)".
        /// </summary>
        public static string TraceArray(string prefix, IEnumerable array, string separator = null)
        {
            return TraceCollection(prefix, array, separator);
        }

        /// <summary>
        /// As <see cref="TraceArray"/>, for any collection.
        /// </summary>
        public static string TraceCollection<T>(string prefix, IEnumerable<T> collection, string separator = null)
        {
            return TraceCollection(prefix, (IEnumerable)collection, separator);
        }

        /// <summary>
        /// As <see cref="TraceArray"/>, for any collection.
        /// </summary>
        public static string TraceCollection(string prefix, IEnumerable collection, string separator = null)
        {
            var text = new StringBuilder(prefix ?? string.Empty);
            if (collection == null)
            {
                return text.Append(_Null).ToString();
            }
            bool first = true;
            foreach (object item in collection)
            {
                if (!first)
                {
                    text.Append(separator ?? _DefaultSeparator);
                }
                text.Append(item ?? _Null);
                first = false;
            }
            return text.ToString();
        }

        /// <summary>
        /// The prefix, then each entry as "key=value" separated by <paramref name="separator"/>
        /// (", " when null), then the suffix. For example ("[", "]", {a:1, b:2}, "|") gives
        /// "[a=1|b=2]".
        /// </summary>
        public static string TraceDictionary<TKey, TValue>(string prefix, string suffix, IEnumerable<KeyValuePair<TKey, TValue>> dictionary, string separator)
        {
            var text = new StringBuilder(prefix ?? string.Empty);
            if (dictionary == null)
            {
                text.Append(_Null);
            }
            else
            {
                bool first = true;
                foreach (KeyValuePair<TKey, TValue> entry in dictionary)
                {
                    if (!first)
                    {
                        text.Append(separator ?? _DefaultSeparator);
                    }
                    text.Append((object)entry.Key ?? _Null).Append('=').Append((object)entry.Value ?? _Null);
                    first = false;
                }
            }
            return text.Append(suffix ?? string.Empty).ToString();
        }

        /// <summary>
        /// Hands out a long text in parts of at most <see cref="MaxPartLength"/> characters, so
        /// that no single trace line overflows. A null text gives one empty part.
        /// </summary>
        internal sealed class OverflowTracer
        {
            /// <summary>The most characters one part holds.</summary>
            public const int MaxPartLength = 4000;

            private readonly string _Text;
            private int _Position;

            public OverflowTracer(string text)
            {
                _Text = text ?? string.Empty;
            }

            /// <summary>Gets whether parts remain after the ones handed out.</summary>
            public bool AreMoreParts
            {
                get { return _Position < _Text.Length; }
            }

            /// <summary>Returns the next part, or an empty string when none remains.</summary>
            public string GetNextPart()
            {
                int length = Math.Min(MaxPartLength, _Text.Length - _Position);
                string part = _Text.Substring(_Position, length);
                _Position += length;
                return part;
            }
        }
    }
}
