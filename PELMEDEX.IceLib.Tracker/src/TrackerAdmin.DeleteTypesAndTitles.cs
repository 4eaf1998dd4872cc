/*
 * Deletes three kinds of record by numeric id, namely individual types, organization types and
 * titles, each through a blocking method and a task-tracker method. Each kind has a private Impl
 * method that builds a TransactionData with a single integer input parameter holding the id and
 * executes it through TransactionClient. On failure, Impl copies the warning message to LastError
 * and throws IceLibException. The public blocking method wraps Impl in trace scopes, then logs and
 * rethrows any exception. The Async method packs the id, a new task id, the callback and userState
 * into an AsyncTrackerAdminState, then hands it to _AsyncTaskTracker with a perform method that
 * calls Impl and a completed method that raises the caller's callback.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Data.TransactionBuilder;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerAdmin
    {
        ///<summary>Async operation completion callback for DeleteInteractionAddressType.</summary>
        private void DeleteInteractionAddressTypeAsyncCompleted(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            // Both using blocks keep the session and task trace contexts open only while the
            // callback is raised. The task id is read from the state, not created anew, so these
            // log lines carry the id the operation was started with.
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event args pass on whatever exception and cancellation flag the state holds
                // at this point, plus the caller's own userState object, so a handler can tell its
                // calls apart.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The handler comes from the state, where the Async method stored
                // completedCallback. Raising goes through SafeRaise with the Tracker trace topic
                // instead of invoking the delegate directly.
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }

        ///<summary>Deletes the IndividualType.</summary>
        private void DeleteIndividualTypeImpl(long id)
        {
            // The transaction describes one delete call, named by the procedure and transaction
            // names set next, with the id as its only parameter.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteIndividualType";
            transactionData.TransactionName = "spintx_delete_IndividualType";
            TransactionParameter transactionParam;
            transactionParam = new TransactionParameter();
            transactionParam.Type = ParameterType.In;
            // The id travels as its decimal text while DataType marks it as an integer. For
            // example, id 42 is sent as "42" and -7 as "-7"; no range or sign check is made here.
            transactionParam.Value = id.ToString();
            transactionParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParam);

            // The whole transaction data, id included, is written at verbose level before
            // execution, so a failing call can be matched to its input in the log.
            PELMEDEX.IceLib.Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName, transactionData.ToString());

            // Execute takes the data by ref. WarningMessage is therefore read from whatever object
            // the variable holds after the call, not necessarily the one built above.
            if (TransactionClient.Execute(ref transactionData) == false)
            {
                // Reset is called on the failure path before throwing and on the success path in
                // the else branch, so neither outcome leaves the transaction scope without a
                // reset.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // The exception message is the client's general execution error string. The
                // specific warning text goes only to the error log and to
                // TransactionClient.LastError, so a caller wanting detail must read LastError
                // after catching.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
            else
            {
                // On success nothing is returned; the only visible effect besides the executed
                // delete is this reset.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
        }

        ///<summary>Deletes the specified IndividualType.</summary>
        public void DeleteIndividualType(long id)
        {
            // Returns only after the transaction has run. A failed delete surfaces here as the
            // IceLibException thrown by the Impl method.
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    this.DeleteIndividualTypeImpl(id);
                }
                catch (Exception exc)
                {
                    // The exception is logged under the Tracker topic and then rethrown with a
                    // bare throw, which keeps its original stack trace for the caller.
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Asynchronously deletes the specified IndividualType.</summary>
        public void DeleteIndividualTypeAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace context so the same value tags these log
            // lines and is stored in the state for the perform and completed steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskCtx = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The id goes into the state's long value, which the perform method reads back
                    // as _LongValue.
                    TrackerAdmin.AsyncTrackerAdminState asyncState = new TrackerAdmin.AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                    // The tracker receives the one state object plus two delegates: the perform
                    // method, which runs the delete, and the completed method, which reports to
                    // completedCallback.
                    _AsyncTaskTracker.PerformTask(asyncState, this.DeleteIndividualTypeAsyncPerformTask, this.DeleteIndividualTypeAsyncCompleted);
                }
                catch (Exception exc)
                {
                    // Only exceptions thrown while building the state or calling PerformTask reach
                    // this catch; they are logged and rethrown to the caller of the Async method.
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Async operation perform task for DeleteIndividualType.</summary>
        private void DeleteIndividualTypeAsyncPerformTask(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            // Three scopes are opened here, unlike the completed method: session id, the task id
            // carried in the state, and a Tracker trace scope around the delete.
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The id comes from the state, not from a parameter, so it is the value passed
                    // to DeleteIndividualTypeAsync.
                    this.DeleteIndividualTypeImpl(asyncState._LongValue);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    // The rethrown exception is left for _AsyncTaskTracker to handle; the
                    // completed method reads the outcome only from the state's Exception and
                    // Cancelled values.
                    throw;
                }
            }
        }

        ///<summary>Async operation completion callback for DeleteIndividualType.</summary>
        private void DeleteIndividualTypeAsyncCompleted(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The same pattern as the first completion method: error, cancellation flag and
                // userState come from the state, and the sender is this TrackerAdmin.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }

        ///<summary>Deletes the OrganizationType.</summary>
        private void DeleteOrganizationTypeImpl(long id)
        {
            // Built the same way as the individual-type delete: one integer input parameter with
            // the id, differing only in the procedure and transaction names.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteOrganizationType";
            transactionData.TransactionName = "spintx_delete_OrganizationType";
            TransactionParameter transactionParam;
            transactionParam = new TransactionParameter();
            transactionParam.Type = ParameterType.In;
            // The id is sent as text with an integer data type, for example 1001 becomes "1001".
            transactionParam.Value = id.ToString();
            transactionParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParam);

            PELMEDEX.IceLib.Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName, transactionData.ToString());

            // A false result takes the failure branch; the transaction data read there is whatever
            // Execute left in the by-ref variable.
            if (TransactionClient.Execute(ref transactionData) == false)
            {
                // The scope is reset before the exception is built, so a caller catching it starts
                // from a reset scope.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                // LastError keeps the warning message of this failed call until something else
                // overwrites it.
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
            else
            {
                // The success path ends with the same reset and returns nothing.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
        }

        ///<summary>Deletes the specified OrganizationType.</summary>
        public void DeleteOrganizationType(long id)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A failed delete reaches the caller as IceLibException after being logged
                    // below.
                    this.DeleteOrganizationTypeImpl(id);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Asynchronously deletes the specified OrganizationType.</summary>
        public void DeleteOrganizationTypeAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is shared by the trace context, the state and the later perform and
            // completed steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskCtx = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The state holds the organization type id as its long value for the perform
                    // method.
                    TrackerAdmin.AsyncTrackerAdminState asyncState = new TrackerAdmin.AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                    // The perform and completed methods passed here are the organization-type
                    // pair, both receiving this same state object.
                    _AsyncTaskTracker.PerformTask(asyncState, this.DeleteOrganizationTypeAsyncPerformTask, this.DeleteOrganizationTypeAsyncCompleted);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Async operation perform task for DeleteOrganizationType.</summary>
        private void DeleteOrganizationTypeAsyncPerformTask(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The id is read from _LongValue, the value stored when
                    // DeleteOrganizationTypeAsync built the state.
                    this.DeleteOrganizationTypeImpl(asyncState._LongValue);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    // Rethrowing after logging leaves the failure for _AsyncTaskTracker to handle.
                    throw;
                }
            }
        }

        ///<summary>Async operation completion callback for DeleteOrganizationType.</summary>
        private void DeleteOrganizationTypeAsyncCompleted(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The completion args pass on the state's exception, cancellation flag and
                // userState unchanged.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }

        ///<summary>Deletes the Title.</summary>
        private void DeleteTitleImpl(long id)
        {
            // Title deletion uses the same one-parameter transaction shape as the two type
            // deletes, with its own procedure and transaction names.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "DeleteTitle";
            transactionData.TransactionName = "spintx_delete_Title";
            TransactionParameter transactionParam;
            transactionParam = new TransactionParameter();
            transactionParam.Type = ParameterType.In;
            // The title id is sent as decimal text, for example 5 becomes "5", with an integer
            // data type.
            transactionParam.Value = id.ToString();
            transactionParam.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParam);

            PELMEDEX.IceLib.Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}",
                transactionData.TransactionName, transactionData.ToString());

            // On false, the warning message is taken from the data as Execute left it.
            if (TransactionClient.Execute(ref transactionData) == false)
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                // Callers see the general error string; the specific warning is logged and kept in
                // LastError.
                IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iceLibException;
            }
            else
            {
                // The reset happens on success too, so neither path skips it.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
            }
        }

        ///<summary>Deletes the specified Title.</summary>
        public void DeleteTitle(long id)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Exceptions from the title delete are logged below and rethrown unchanged.
                    this.DeleteTitleImpl(id);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Asynchronously deletes the specified Title.</summary>
        public void DeleteTitleAsync(long id, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskCtx = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The title id is stored as the state's long value together with the task id,
                    // callback and userState.
                    TrackerAdmin.AsyncTrackerAdminState asyncState = new TrackerAdmin.AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                    // The tracker gets the title perform and completed methods with this state.
                    _AsyncTaskTracker.PerformTask(asyncState, this.DeleteTitleAsyncPerformTask, this.DeleteTitleAsyncCompleted);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Async operation perform task for DeleteTitle.</summary>
        private void DeleteTitleAsyncPerformTask(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var trace = PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The id comes from the state's _LongValue, matching the value given to
                    // DeleteTitleAsync.
                    this.DeleteTitleImpl(asyncState._LongValue);
                }
                catch (Exception exc)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exc);
                    throw;
                }
            }
        }

        ///<summary>Async operation completion callback for DeleteTitle.</summary>
        private void DeleteTitleAsyncCompleted(TrackerAdmin.AsyncTrackerAdminState asyncState)
        {
            using (var sessionId = PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            using (var taskId = PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The args built here are what the title caller's handler receives: exception,
                // cancellation flag and userState, all taken from the state.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }
    }
}
