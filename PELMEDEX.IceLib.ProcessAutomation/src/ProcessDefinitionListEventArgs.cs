using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Provides the <see cref="ProcessDefinitionList" /> class data for its events
    /// </summary>
    public class ProcessDefinitionListEventArgs : EventArgs
    {
        private readonly List<ProcessDefinition> _Added = new List<ProcessDefinition>();
        private readonly List<ProcessDefinition> _Updated = new List<ProcessDefinition>();
        private readonly List<ProcessDefinition> _Removed = new List<ProcessDefinition>();

        /// <summary>
        /// Every definition of the new list is reported as Added; Updated and Removed stay empty.
        /// </summary>
        internal ProcessDefinitionListEventArgs(Dictionary<string, ProcessDefinition> newList)
        {
            foreach (var processDefinition in newList)
            {
                _Added.Add(processDefinition.Value);
            }
        }

        internal ProcessDefinitionListEventArgs(List<ProcessDefinition> updatedList)
        {
            // Takes the caller's list as-is: Added and Removed are empty and Updated wraps this
            // list object.
            _Updated = updatedList;
        }

        /// <summary>
        /// With cached {A, B} and updated {B', C}: A goes to Removed, B' to Updated when B differs
        /// from B', and C to Added.
        /// </summary>
        internal ProcessDefinitionListEventArgs(IDictionary<string, ProcessDefinition> cachedList, IDictionary<string, ProcessDefinition> updatedList)
        {
            // First check to see if the cached items still exist and if the values are the same:
            ProcessDefinition updatedValue;
            foreach (var cachedEntry in cachedList)
            {
                // This key is still present in the updated list
                if (updatedList.TryGetValue(cachedEntry.Key, out updatedValue))
                {
                    // Depends on ProcessDefinition.Equals; with reference equality, every
                    // definition parsed afresh from the message would count as updated.
                    if (!cachedEntry.Value.Equals(updatedValue))
                    {
                        // This cached value is not the same as the updated value
                        _Updated.Add(updatedValue);
                    }
                }
                else
                {
                    _Removed.Add(cachedEntry.Value);
                }
            }

            // Now go through the updated list to make sure they were in the cached list
            foreach (var updatedEntry in updatedList)
            {
                // Keys found in both lists were already handled above, so only new keys are added
                // here.
                if (!cachedList.ContainsKey(updatedEntry.Key))
                {
                    _Added.Add(updatedEntry.Value);
                }
            }
        }

        /// <summary>
        /// A Collection of definitions that were added.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Added
        {
            get { return _Added.AsReadOnly(); }
        }

        /// <summary>
        /// A Collection of definitions that were updated.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Updated
        {
            get { return _Updated.AsReadOnly(); }
        }

        /// <summary>
        /// A Collection of definitions that were removed.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> Removed
        {
            get { return _Removed.AsReadOnly(); }
        }
    }
}
