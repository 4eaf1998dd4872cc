using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Holds one search response: the matches plus whether the server truncated them at the
    /// requested maximum.
    /// </summary>
    internal class ProcessInstanceSearchResults
    {
        readonly ReadOnlyCollection<ProcessInstance> _ProcessInstancesFound;
        readonly bool _MaxResultsLimitReached;

        /// <summary>
        /// The collection is stored as given; a null argument makes ProcessInstancesFound return
        /// null.
        /// </summary>
        internal ProcessInstanceSearchResults(ReadOnlyCollection<ProcessInstance> processInstancesFound, bool maxResultsLimitReached)
        {
            _ProcessInstancesFound = processInstancesFound;
            _MaxResultsLimitReached = maxResultsLimitReached;            
        }

        /// <summary>
        /// List of ProcessInstances that matched the ProcessInstanceSearch criteria
        /// </summary>
        public ReadOnlyCollection<ProcessInstance> ProcessInstancesFound
        {
            get { return _ProcessInstancesFound; }
        }

        /// <summary>
        /// Indicates whether the server had more ProcessInstances that matched the ProcessInstanceSearch criteria, but it was not returned because it hit the maximum number of requested ProcessInstances.
        /// </summary>
        public bool MaxResultsLimitReached
        {
            get { return _MaxResultsLimitReached; }
        }
    }
}
