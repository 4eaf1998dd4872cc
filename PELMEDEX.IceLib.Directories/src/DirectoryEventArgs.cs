/*
 * Carries one change notification for a set of watched objects: which objects were added, which
 * were removed, which changed and which properties changed on each, plus any pending entries. The
 * constructor stores the caller's collections, putting empty ones in place of nulls, so every
 * getter returns a usable collection. The changed list is built from the keys of the property map,
 * so both always name the same objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Directories
{
    public class DirectoryEventArgs<TWatchedObject> : EventArgs where TWatchedObject : class
    {
        private readonly List<TWatchedObject> _Changed;
        private readonly List<TWatchedObject> _Added;
        private readonly List<TWatchedObject> _Removed;
        /// <summary>
        /// Maps each changed object to the enum values naming its changed properties; its keys, in
        /// the list's sorted order, also fill _Changed.
        /// </summary>
        private readonly SortedList<TWatchedObject, List<Enum>> _ChangedProperties;
        private readonly PendingEntries _PendingEntries;

        /// <summary>
        /// Passes no pending entries; the four-argument constructor then creates an empty
        /// PendingEntries.
        /// </summary>
        internal DirectoryEventArgs(SortedList<TWatchedObject, List<Enum>> changedProperties, List<TWatchedObject> added, List<TWatchedObject> removed)
            : this(changedProperties, added, removed, null)
        {
        }

        internal DirectoryEventArgs(SortedList<TWatchedObject, List<Enum>> changedProperties, List<TWatchedObject> added, List<TWatchedObject> removed, PendingEntries pendingEntries)
        {
            using (ScopeTrace traceScope = TraceTopics.Directories.scope())
            {
                try
                {
                    // The argument collections are kept by reference, not copied, so later edits
                    // by the caller show through the read-only views returned below.
                    _ChangedProperties = changedProperties;
                    _Added = added;
                    _Removed = removed;

                    if (_ChangedProperties == null)
                    {
                        _ChangedProperties = new SortedList<TWatchedObject, List<Enum>>();
                    }
                    if (_Added == null)
                    {
                        _Added = new List<TWatchedObject>();
                    }
                    if (_Removed == null)
                    {
                        _Removed = new List<TWatchedObject>();
                    }
                    if (pendingEntries == null)
                    {
                        _PendingEntries = new PendingEntries();
                    }
                    else
                    {
                        _PendingEntries = pendingEntries;
                    }

                    // Built once here, so Changed follows the sorted key order of the property
                    // map, not the order in which objects changed.
                    _Changed = new List<TWatchedObject>();
                    _Changed.AddRange(_ChangedProperties.Keys);
                }
                catch (Exception e)
                {
                    // Any failure is traced and rethrown with its original stack.
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        public ReadOnlyCollection<TWatchedObject> Changed
        {
            get { return _Changed.AsReadOnly(); }
        }

        public ReadOnlyCollection<Enum> GetChangedProperties(TWatchedObject watchedObject)
        {
            // An object with no entry in the map, such as one that was only added or removed, gets
            // an empty collection rather than null.
            List<Enum> changedProperties = null;
            if (!_ChangedProperties.TryGetValue(watchedObject, out changedProperties))
            {
                changedProperties = new List<Enum>();
            }
            return changedProperties.AsReadOnly();
        }

        public ReadOnlyCollection<TWatchedObject> Added
        {
            get { return _Added.AsReadOnly(); }
        }

        public ReadOnlyCollection<TWatchedObject> Removed
        {
            get { return _Removed.AsReadOnly(); }
        }

        public PendingEntries Pending
        {
            get { return _PendingEntries; }
        }
    }
}
