/*
 * Describes how a set of launchable process definitions, keyed by string, changed. One constructor
 * treats every entry of a fresh list as added. The other compares a cached list with an updated
 * one by key and sorts each entry into Added, Updated or Removed. The three properties expose
 * those lists as read-only views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Provides data for the <see cref="ProcessManager.LaunchableProcessConfigurationChangedLocally"/> and 
    /// <see cref="ProcessManager.LaunchableProcessConfigurationChanged"/> events.
    /// </summary>
    public class LaunchableProcessesEventArgs : EventArgs
    {
        #region Constructors & Destructors

        /// <summary>
        /// <see cref="LaunchableProcessesEventArgs"/> constructor.
        /// </summary>
        internal LaunchableProcessesEventArgs(Dictionary<string, ProcessDefinition> newList)
        {
            // With no earlier list to compare against, every value counts as added and Updated and
            // Removed stay empty.
            foreach(var pair in newList)
            {
                _Added.Add(pair.Value);
            }

        }

        /// <summary>
        /// <see cref="LaunchableProcessesEventArgs"/> constructor.
        /// </summary>
        internal LaunchableProcessesEventArgs(IDictionary<string, ProcessDefinition> cachedList, IDictionary<string, ProcessDefinition> updatedList)
        {
            ProcessDefinition process;
            // Example: cached {A:a1, B:b1} and updated {A:a2, C:c1} with a1 not equal to a2 give
            // Updated [a2], Removed [b1] and Added [c1]; a key whose values compare equal appears
            // in no list.
            foreach (var pair in cachedList)
            {
                if (updatedList.TryGetValue(pair.Key, out process))
                {
                    // Equality is decided by ProcessDefinition.Equals, and the updated value, not
                    // the cached one, is recorded.
                    if (!pair.Value.Equals(process))
                    {
                        _Updated.Add(process);
                    }
                }
                else
                {
                    _Removed.Add(pair.Value);
                }
            }

            // A second pass is needed because keys present only in the updated list are never seen
            // while walking the cached list.
            foreach (var pair in updatedList)
            {
                if (!cachedList.ContainsKey(pair.Key))
                {
                    _Added.Add(pair.Value);
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the added process definitions.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Added
        {
            // AsReadOnly wraps the list without copying it, so callers cannot modify it.
            get { return _Added.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the updated process definitions.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Updated
        {
            get { return _Updated.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the removed process IDs.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Removed
        {
            get { return _Removed.AsReadOnly(); }
        }

        #endregion

        #region File-Local Field Declarations

        // Added process definitions.
        private readonly List<ProcessDefinition> _Added = new List<ProcessDefinition>();
        // Updated process definitions.
        private readonly List<ProcessDefinition> _Updated = new List<ProcessDefinition>();
        // Removed process IDs.
        private readonly List<ProcessDefinition> _Removed = new List<ProcessDefinition>();

        #endregion
    }
}
