/*
 * Carries one kind of process instance change to event handlers: a task list, an action list,
 * initial data, data updates or a data definition. Each constructor sets only its own field. A
 * handler should read the property that matches the constructor used, because the other fields
 * stay at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    internal class ProcessInstanceEventArgs : EventArgs
    {

        readonly ProcessDataDefinition _DataDefinition;
        readonly ProcessData _InitialData;
        readonly List<ProcessData> _DataUpdates;
        /// <summary>
        /// Both lists start empty, so ProcessTasks and ProcessActions return an empty collection
        /// when the args carry a different kind of change.
        /// </summary>
        readonly List<ProcessTask> _ProcessTasks = new List<ProcessTask>();
        readonly List<ProcessAction> _ProcessActions = new List<ProcessAction>();


        internal ProcessInstanceEventArgs(List<ProcessTask> updatedItems)
        {
            _ProcessTasks = updatedItems;
        }

        internal ProcessInstanceEventArgs(List<ProcessAction> updatedItems)
        {
            _ProcessActions = updatedItems;
        }

        internal ProcessInstanceEventArgs(ProcessData data)
        {
            _InitialData = data;
        }

        internal ProcessInstanceEventArgs(List<ProcessData> dataUpdates)
        {
            _DataUpdates = dataUpdates;
        }

        internal ProcessInstanceEventArgs(ProcessDataDefinition dataDefinition)
        {
            _DataDefinition = dataDefinition;
        }

        /// <summary>
        /// Array of actions that are running or pending for the process instance.
        /// </summary>
        public ReadOnlyCollection<ProcessAction> ProcessActions
        {
            // AsReadOnly wraps the stored list rather than copying it, so later changes to the
            // list that was passed in still show through.
            get { return _ProcessActions.AsReadOnly(); }
        }

        /// <summary>
        /// List of the tasks waiting for interactions to the associated with the running process instance.
        /// </summary>
        public ReadOnlyCollection<ProcessTask> ProcessTasks
        {
            get { return _ProcessTasks.AsReadOnly(); }
        }

        internal ProcessDataDefinition ProcessDataDefinition
        {
            get { return _DataDefinition; }
        }

        internal ProcessData InitialData
        {
            get { return _InitialData; }
        }

        internal ReadOnlyCollection<ProcessData> DataUpdates
        {
            // Only the constructor taking a ProcessData list sets _DataUpdates; for any other args
            // the field stays null, so read this only on data-update events.
            get { return _DataUpdates.AsReadOnly(); }
        }
    }
}
