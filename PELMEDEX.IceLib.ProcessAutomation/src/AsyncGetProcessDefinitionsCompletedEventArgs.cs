using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Provides data for the <see cref="ProcessManager.GetProcessDefinitionsCompleted"/> event.
    /// </summary>
    public class AsyncGetProcessDefinitionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Constructors & Destructors
        /// <summary>
        /// <see cref="AsyncGetProcessDefinitionsCompletedEventArgs"/> constructors
        /// </summary>
        /// <param name="processDefinitions">The process definitions that were returned.</param>
        /// <param name="error">Any error that occurred (can be null).</param>
        /// <param name="cancelled">Whether the task was cancelled.</param>
        /// <param name="userState">The user state object.</param>
        internal AsyncGetProcessDefinitionsCompletedEventArgs(ReadOnlyCollection<ProcessDefinition> processDefinitions, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The definitions are only required when the operation succeeded; on error or cancel a
            // null list is accepted.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(processDefinitions, "processDefinitions");
            }
            _ProcessDefinitions = processDefinitions;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the process definition configuration.
        /// </summary>
        public ReadOnlyCollection<ProcessDefinition> ProcessDefinitions
        {
            get
            {
                // Throws the stored error, or an InvalidOperationException if cancelled, before
                // handing out the list, so a failed result cannot be read as empty.
                RaiseExceptionIfNecessary();
                return _ProcessDefinitions;
            }
        }

        #endregion
        
        // The returned process definitions.
        private readonly ReadOnlyCollection<ProcessDefinition> _ProcessDefinitions;
    }

}
