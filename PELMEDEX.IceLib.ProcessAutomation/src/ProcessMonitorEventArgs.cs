using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    class ProcessMonitorEventArgs : EventArgs
    {
        private readonly List<ProcessInstance> _ProcessInstances = new List<ProcessInstance>();
        internal bool Immediate { get; private set; }

        /// <summary>
        /// Constructs the event from an updated item in the monitor.
        /// </summary>
        /// <param name="immediate">Parameter used when raising the ProcessInstanceRemoved event.</param>
        internal ProcessMonitorEventArgs(List<ProcessInstance> updatedItems, bool immediate)
        {
            // The caller's list is kept by reference, not copied, so later changes to it show
            // through ProcessInstances.
            _ProcessInstances = updatedItems;
            Immediate = immediate;
        }

        /// <summary>
        /// Gets the list of updated items.
        /// </summary>
        public ReadOnlyCollection<ProcessInstance> ProcessInstances
        {
            get { return _ProcessInstances.AsReadOnly(); }
        }
    }
}
