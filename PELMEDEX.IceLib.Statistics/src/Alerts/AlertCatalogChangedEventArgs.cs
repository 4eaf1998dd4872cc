using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Event args class for alert catalog changed events. Returns information about the
    /// watched objects that were added, removed or changed.
    /// </summary>
    public class AlertCatalogChangedEventArgs<TWatchedObject, TWatchedObjectPropertiesEnum> : EventArgs
        where TWatchedObject : class
        where TWatchedObjectPropertiesEnum : struct
    {
        private readonly List<TWatchedObject> _Changed;
        private readonly List<TWatchedObject> _Added;
        private readonly List<TWatchedObject> _Removed;
        /// <summary>
        /// SortedList needs a comparer for TWatchedObject; with the default comparer each key type
        /// must be comparable or lookups throw.
        /// </summary>
        private readonly SortedList<TWatchedObject, List<TWatchedObjectPropertiesEnum>> _ChangedProperties;
        private readonly SortedList<TWatchedObject, List<AlertRuleDelta>> _ChangedRules;

        internal AlertCatalogChangedEventArgs(
            SortedList<TWatchedObject, List<TWatchedObjectPropertiesEnum>> changedProperties,
            List<TWatchedObject> added,
            List<TWatchedObject> removed,
            SortedList<TWatchedObject, List<AlertRuleDelta>> changedRules) :
            base()
        {
            using (TraceTopics.Statistics.scope())
            {
                // The exception is traced and then rethrown with its original stack, so
                // construction failures still reach the caller.
                try
                {

                    // Null arguments become empty collections, so every getter and lookup below
                    // can assume non-null fields and an empty event reports nothing changed.
                    _ChangedProperties = changedProperties ?? new SortedList<TWatchedObject, List<TWatchedObjectPropertiesEnum>>();
                    _Added = added ?? new List<TWatchedObject>();
                    _Removed = removed ?? new List<TWatchedObject>();
                    _Changed = new List<TWatchedObject>();
                    // Changed is a snapshot of the keys of _ChangedProperties taken here, so it
                    // lists items in the SortedList's key order. Entries added to the dictionary
                    // later would not appear in it.
                    _Changed.AddRange(_ChangedProperties.Keys);
                    _ChangedRules = changedRules ?? new SortedList<TWatchedObject, List<AlertRuleDelta>>();
                }
                catch (Exception e) { TraceTopics.Statistics.exception(e); throw; }
            }
        }

        /// <summary>
        /// Gets a read-only collection of <typeparamref name="TWatchedObject"/> objects that changed.
        /// </summary>
        public ReadOnlyCollection<TWatchedObject> Changed
        {
            // AsReadOnly wraps the same list, so callers see the event's data but cannot modify
            // it.
            get { return _Changed.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a read-only collection of enumerations indexing "changed" properties on "watchedObject".
        /// </summary>
        /// <param name="watchedObject">The watchedObject in question.</param>
        /// <returns>A read-only collection of enumerations.</returns>
        public ReadOnlyCollection<TWatchedObjectPropertiesEnum> GetChangedProperties(TWatchedObject watchedObject)
        {
            List<TWatchedObjectPropertiesEnum> changedProperties;

            // An item with no recorded property changes, including an added or removed one, gets
            // an empty collection rather than null.
            if (!_ChangedProperties.TryGetValue(watchedObject, out changedProperties))
            {
                changedProperties = new List<TWatchedObjectPropertiesEnum>();
            }

            return changedProperties.AsReadOnly();
        }

        /// <summary>
        /// Gets a read-only collection of <typeparamref name="TWatchedObject"/> objects that were added.
        /// </summary>
        public ReadOnlyCollection<TWatchedObject> Added
        {
            get { return _Added.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a read-only collection of <typeparamref name="TWatchedObject"/> objects that were removed.
        /// </summary>
        public ReadOnlyCollection<TWatchedObject> Removed
        {
            get { return _Removed.AsReadOnly(); }
        }

        internal ReadOnlyCollection<AlertRuleDelta> GetChangedRuleDeltas(TWatchedObject watchedObject)
        {
            List<AlertRuleDelta> changedRules;

            // Items without rule changes yield an empty collection, as with GetChangedProperties.
            if (!_ChangedRules.TryGetValue(watchedObject, out changedRules))
            {
                changedRules = new List<AlertRuleDelta>();
            }

            return changedRules.AsReadOnly();
        }
    }
}
