using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// A set of watched object names, or a watch on all objects (built from a null array). Names
    /// keep the order they were first added in; a name already present, under the set's comparer,
    /// is not added again.
    /// </summary>
    internal class ObjectNames<T>
    {
        private readonly IEqualityComparer<T> _Comparer;
        private readonly List<T> _Names = new List<T>();
        private readonly HashSet<T> _Set;
        private bool _WatchingAll;

        internal ObjectNames(IEqualityComparer<T> comparer)
        {
            _Comparer = comparer ?? EqualityComparer<T>.Default;
            _Set = new HashSet<T>(_Comparer);
        }

        internal ObjectNames(T[] objectNames)
            : this(objectNames, null)
        {
        }

        internal ObjectNames(T[] objectNames, IEqualityComparer<T> comparer)
            : this(comparer)
        {
            SetWatch(objectNames);
        }

        /// <summary>
        /// Gets the names (none when the set stands for all objects), in the order added.
        /// </summary>
        internal IList<T> Names
        {
            get { return _Names.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the names without duplicates, or null when the set stands for all objects.
        /// </summary>
        internal T[] ObjectSpec
        {
            get { return _WatchingAll ? null : _Names.ToArray(); }
        }

        internal ObjectNames<T> Clone()
        {
            return new ObjectNames<T>(ObjectSpec, _Comparer);
        }

        /// <summary>
        /// Replaces the names; a null array stands for all objects, an empty one for none.
        /// </summary>
        internal void SetWatch(T[] objectsToWatch)
        {
            _Names.Clear();
            _Set.Clear();
            _WatchingAll = objectsToWatch == null;
            if (objectsToWatch != null)
            {
                foreach (T name in objectsToWatch)
                {
                    Add(name);
                }
            }
        }

        internal bool Contains(T objectName)
        {
            return _WatchingAll || _Set.Contains(objectName);
        }

        /// <summary>
        /// Adds the other set's names; an all-objects flag on either side is left as it was.
        /// </summary>
        internal void Append(ObjectNames<T> names)
        {
            foreach (T name in names._Names)
            {
                Add(name);
            }
        }

        /// <summary>
        /// Set subtraction: the names in this set that are not in <paramref name="setB"/>. The
        /// result never stands for all objects.
        /// </summary>
        internal ObjectNames<T> Subtract(ObjectNames<T> setB)
        {
            var difference = new ObjectNames<T>(_Comparer);
            foreach (T name in _Names)
            {
                if (!setB._Set.Contains(name))
                {
                    difference.Add(name);
                }
            }
            return difference;
        }

        private void Add(T name)
        {
            if (_Set.Add(name))
            {
                _Names.Add(name);
            }
        }
    }
}
