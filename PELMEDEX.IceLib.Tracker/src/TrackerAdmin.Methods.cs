/*
 * Inserts individual types, organization types and titles. Each insert builds a transaction of
 * four input parameters and one integer output parameter, runs it with TransactionClient.Execute,
 * and reads the new id from row 4 of the first result table. The public synchronous methods set up
 * tracing, reject a null argument and call the matching Impl method. The async variants take a
 * task id, pack the argument into an AsyncTrackerAdminState and give a perform method and a
 * completion method to _AsyncTaskTracker; the perform method stores the id in _LongReturn and the
 * completion method passes it to the caller's callback. Titles have only the synchronous path.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerAdmin
	{
        #region Methods

        #region AddIndividualType

        /// <summary>
        /// Adds an IndividualType to the database.
        /// </summary>
        /// <param name="individualType">The new individualType to add.</param>
        /// <returns>Returns the new individual type generated id.</returns>
        /// <seealso cref="AddIndividualTypeAsync"/>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public long AddIndividualType(IndividualType individualType)
        {
            // Both using blocks dispose their tracers when the call leaves, including when the
            // catch rethrows, so the session and scope tracing ends with this call.
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace entryScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The guard runs inside the try, so the exception for a null argument is
                    // logged by the catch below before it reaches the caller.
                    Guard.ArgumentNotNull(individualType, "individualType");

                    // Runs the whole transaction on the caller's thread and returns its id. The id
                    // is 0 when the procedure reports a null or empty output value.
                    return AddIndividualTypeImpl(individualType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    // A bare throw keeps the original stack trace after the exception has been
                    // logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds an IndividualType to the database.
        /// </summary>
        /// <param name="individualType">The new individualType to add.</param>
        /// <param name="completedCallback">An <see cref="System.EventHandler{T}"/> to be called when the operation completes.</param>
        /// <param name="userState">A user-defined state object that is passed unchanged to the callback.</param>
        /// <seealso cref="AddIndividualType"/>
        [CallbackCompletedEvent("NewIdCompletedEventArgs")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public void AddIndividualTypeAsync(IndividualType individualType, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, Object userState)
        {
            // The task id is created before the trace contexts so it can tag this call's trace
            // entries. It is also stored in the state, which lets the perform and completion
            // methods trace under the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerAdminState asyncState;

            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // Validation happens before anything is queued, so a null argument throws here
                    // to the caller and never reaches the callback.
                    Guard.ArgumentNotNull(individualType, "individualType");

                    // The state object is the only link between the two later steps. It carries
                    // the input, the task id, the callback and the user state; the perform method
                    // writes _LongReturn into it and the completion method reads it back.
                    asyncState = new AsyncTrackerAdminState(individualType, taskId, completedCallback, userState);

                    // The work and completion delegates are passed together with the same state,
                    // so the completion method sees whatever the perform method left in it.
                    _AsyncTaskTracker.PerformTask(asyncState, AddIndividualTypeAsyncPerformTask, AddIndividualTypeAsyncCompleted);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Rebuilds the session and task-id trace context, because the context opened in
        /// AddIndividualTypeAsync was disposed when that method returned.
        /// </summary>
        private void AddIndividualTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace entryScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The id is stored in the state instead of being returned. If the Impl throws,
                    // the exception is logged and rethrown, and _LongReturn keeps the value it
                    // already had.
                    asyncState._LongReturn = AddIndividualTypeImpl(asyncState._IndividualType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the finished state into NewIdCompletedEventArgs and raises the caller's callback
        /// under the same task id.
        /// </summary>
        private void AddIndividualTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // _LongReturn is passed along with Exception and Cancelled in every case, so on
                // failure the id in the event arguments is not a real new id.
                NewIdCompletedEventArgs<long> e = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The trace topic is passed to SafeRaise together with the callback, the sender
                // and the arguments.
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, e, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// The order in which parameters are added matters. The output id is read from row 4, which
        /// matches the position of tp5, the fifth parameter added, so inserting or reordering
        /// parameters would move that row.
        /// </summary>
        private long AddIndividualTypeImpl(IndividualType individualType)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "AddIndividualType";
            transactionData.TransactionName = "spintx_insert_IndividualType";

            // Setup parameters.
            TransactionParameter tp1 = new TransactionParameter();
            tp1.Type = ParameterType.In;
            // A null Id is sent as StringNull with no value. Otherwise it is sent as Integer with
            // its string form; for example, an Id of 12 becomes the value "12".
            if (individualType.Id == null)
            {
                tp1.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp1.DataType = ParameterDataType.Integer;
                tp1.Value = individualType.Id.ToString();
            }
            transactionData.Parameters.Add(tp1);

            // Individual Type Name
            var tp2 = new TransactionParameter();
            tp2.Type = ParameterType.In;
            // A null name is sent with the String data type and no value, not as
            // ParameterDataType.StringNull like the other inputs.
            if (individualType.Name == null)
                tp2.DataType = ParameterDataType.String;
            else
            {
                tp2.DataType = ParameterDataType.String;
                tp2.Value = individualType.Name.ToString();
            }
            transactionData.Parameters.Add(tp2);

            // Admin Editable
            var tp3 = new TransactionParameter();
            tp3.Type = ParameterType.In;
            // AdminEditable follows the same null rule as Id: StringNull with no value when null,
            // otherwise Integer carrying the ToString form.
            if (individualType.AdminEditable == null)
            {
                tp3.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp3.DataType = ParameterDataType.Integer;
                tp3.Value = individualType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(tp3);

            // Version
            var tp4 = new TransactionParameter();
            tp4.Type = ParameterType.In;
            // Version follows the same null rule as Id and AdminEditable.
            if (individualType.Version == null)
            {
                tp4.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp4.DataType = ParameterDataType.Integer;
                tp4.Value = individualType.Version.ToString();
            }
            transactionData.Parameters.Add(tp4);

            var tp5 = new TransactionParameter();
            // This output parameter is given a type but no value; after execution its result
            // appears as row 4 of the result table.
            tp5.Type = ParameterType.Out;
            tp5.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tp5);

            // The whole parameter list is written to the verbose trace before execution. Execute
            // takes transactionData by ref, so ResultSet and WarningMessage are read from whatever
            // object it leaves in the variable.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // newId starts at 0, so both the null-output branch and the empty-value branch
                // return 0 instead of throwing.
                long newId = 0;

                // Display output(s) and reset
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // Column 2 of the output row holds a data-type code. When it equals
                    // IntegerNull, the procedure returned null for the id, and only a note is
                    // logged.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // Column 3 holds the value. For example, a cell containing "57" yields
                        // newId 57.
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    // The scope is reset before throwing, just as the success path resets it
                    // before returning, so neither path leaves scope settings behind for the next
                    // transaction.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // The detailed row-count message goes to LastError and the trace, while the
                    // exception carries only the general DataFormatErrorString.
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The reset comes after the output row has been read and before the id is
                // returned.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;
            }
            else
            {
                // When the transaction fails, the scope is reset first. The procedure's
                // WarningMessage then goes to the trace and to LastError, and the thrown exception
                // carries only TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw e;
            }
        }

        #endregion

        #region AddOrganizationType

        /// <summary>
        /// Adds an OrganizationType to the database.
        /// </summary>
        /// <param name="organizationType">The new organizationType to add.</param>
        /// <returns>Returns the new organization type generated id.</returns>
        /// <seealso cref="AddOrganizationTypeAsync"/>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public long AddOrganizationType(OrganizationType organizationType)
        {
            // Same wrapper as AddIndividualType: session and scope tracing, a null guard, then the
            // Impl call, with any exception logged and rethrown.
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace entryScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(organizationType, "organizationType");

                    return AddOrganizationTypeImpl(organizationType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds an OrganizationType to the database.
        /// </summary>
        /// <param name="organizationType">The new organizationType to add.</param>
        /// <param name="completedCallback">An <see cref="System.EventHandler{T}"/> to be called when the operation completes.</param>
        /// <param name="userState">A user-defined state object that is passed unchanged to the callback.</param>
        /// <seealso cref="AddOrganizationType"/>
        [CallbackCompletedEvent("NewIdCompletedEventArgs")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public void AddOrganizationTypeAsync(OrganizationType organizationType, EventHandler<NewIdCompletedEventArgs<long>> completedCallback, Object userState)
        {
            // The task id tags the trace context here and is carried in the state to the perform
            // and completion steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerAdminState asyncState;

            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // A null organization type throws here, synchronously, before any task is
                    // queued.
                    Guard.ArgumentNotNull(organizationType, "organizationType");

                    asyncState = new AsyncTrackerAdminState(organizationType, taskId, completedCallback, userState);

                    // The perform and completion methods below share this one state object.
                    _AsyncTaskTracker.PerformTask(asyncState, AddOrganizationTypeAsyncPerformTask, AddOrganizationTypeAsyncCompleted);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Trace context is opened again under the stored task id, because the caller's context
        /// ended when AddOrganizationTypeAsync returned.
        /// </summary>
        private void AddOrganizationTypeAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace entryScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // The result is stored in _LongReturn for the completion step to read. The
                    // input comes from the state's _OrganizationType field.
                    asyncState._LongReturn = AddOrganizationTypeImpl(asyncState._OrganizationType);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        private void AddOrganizationTypeAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ContextAttributeTracer taskTracer = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The event arguments combine the stored id with the state's Exception, Cancelled
                // and UserState values.
                NewIdCompletedEventArgs<long> e = new NewIdCompletedEventArgs<long>(asyncState._LongReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._NewLongIdCompletedCallback, this, e, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds the same five-parameter layout as AddIndividualTypeImpl. The procedure name here
        /// is "InsertOrganizationType" and the transaction is spintx_insert_OrganizationType.
        /// </summary>
        private long AddOrganizationTypeImpl(OrganizationType organizationType)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertOrganizationType";
            transactionData.TransactionName = "spintx_insert_OrganizationType";

            // Setup parameters.
            TransactionParameter tp1 = new TransactionParameter();
            tp1.Type = ParameterType.In;
            if (organizationType.Id == null)
            {
                tp1.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp1.DataType = ParameterDataType.Integer;
                tp1.Value = organizationType.Id.ToString();
            }
            transactionData.Parameters.Add(tp1);

            // Organization Type Name
            var tp2 = new TransactionParameter();
            tp2.Type = ParameterType.In;
            // A null name is sent with the String data type and no value, the same way as in the
            // individual-type insert.
            if (organizationType.Name == null)
                tp2.DataType = ParameterDataType.String;
            else
            {
                tp2.DataType = ParameterDataType.String;
                tp2.Value = organizationType.Name.ToString();
            }
            transactionData.Parameters.Add(tp2);

            // Admin Editable
            var tp3 = new TransactionParameter();
            tp3.Type = ParameterType.In;
            if (organizationType.AdminEditable == null)
            {
                tp3.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp3.DataType = ParameterDataType.Integer;
                tp3.Value = organizationType.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(tp3);

            // Version
            var tp4 = new TransactionParameter();
            tp4.Type = ParameterType.In;
            if (organizationType.Version == null)
            {
                tp4.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp4.DataType = ParameterDataType.Integer;
                tp4.Value = organizationType.Version.ToString();
            }
            transactionData.Parameters.Add(tp4);

            var tp5 = new TransactionParameter();
            // The fifth parameter is the integer output that comes back as result row 4.
            tp5.Type = ParameterType.Out;
            tp5.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tp5);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                long newId = 0;

                // Display output(s) and reset
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // If the type code in column 2 equals IntegerNull, the returned id was null
                    // and 0 is returned.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // A non-empty value in column 3 is converted to the returned id.
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    // Fewer than five result rows means row 4 does not exist. The scope is reset,
                    // the row count is recorded in LastError, and a format error is thrown.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;
            }
            else
            {
                // Execution failure: the scope is reset, the WarningMessage is recorded in the
                // trace and LastError, and an exception with the general execution error string is
                // thrown.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw e;
            }
        }

        #endregion

        #region AddTitle

        /// <summary>
        /// Adds a title to the database.
        /// </summary>
        /// <param name="title">The new title to add.</param>
        /// <returns>Returns the new title generated id.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public long AddTitle(Title title)
        {
            // There is no async counterpart for titles, so this is the only entry point to
            // AddTitleImpl.
            using (ContextAttributeTracer tracer = TraceContext.SessionIdFromSession(_Session))
            using (ScopeTrace entryScope = TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");
                try
                {
                    // A null title throws inside the try, so it is logged before being rethrown.
                    Guard.ArgumentNotNull(title, "title");

                    return AddTitleImpl(title);
                }
                catch (Exception err)
                {
                    TraceTopics.Tracker.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the same five-parameter layout as the other inserts, using procedure "AddTitle"
        /// and transaction spintx_insert_title. The id is again read from result row 4.
        /// </summary>
        private long AddTitleImpl(Title title)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "AddTitle";
            transactionData.TransactionName = "spintx_insert_title";

            // Setup parameters.
            TransactionParameter tp1 = new TransactionParameter();
            tp1.Type = ParameterType.In;
            if (title.Id == null)
            {
                tp1.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp1.DataType = ParameterDataType.Integer;
                tp1.Value = title.Id.ToString();
            }
            transactionData.Parameters.Add(tp1);

            // Title
            var tp2 = new TransactionParameter();
            tp2.Type = ParameterType.In;
            // The title text is sent as String in both branches; a null title text simply leaves
            // the value unset.
            if (title.Name == null)
                tp2.DataType = ParameterDataType.String;
            else
            {
                tp2.DataType = ParameterDataType.String;
                tp2.Value = title.Name.ToString();
            }
            transactionData.Parameters.Add(tp2);

            // Admin Editable
            var tp3 = new TransactionParameter();
            tp3.Type = ParameterType.In;
            if (title.AdminEditable == null)
            {
                tp3.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp3.DataType = ParameterDataType.Integer;
                tp3.Value = title.AdminEditable.ToString();
            }
            transactionData.Parameters.Add(tp3);

            // Version
            var tp4 = new TransactionParameter();
            tp4.Type = ParameterType.In;
            if (title.Version == null)
            {
                tp4.DataType = ParameterDataType.StringNull;
            }
            else
            {
                tp4.DataType = ParameterDataType.Integer;
                tp4.Value = title.Version.ToString();
            }
            transactionData.Parameters.Add(tp4);

            var tp5 = new TransactionParameter();
            // The output parameter comes fifth, which is why the id is read from row index 4.
            tp5.Type = ParameterType.Out;
            tp5.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tp5);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute the transaction
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                long newId = 0;

                // Display output(s) and reset
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // An IntegerNull type code in column 2 means the procedure returned no id, and
                    // the method returns 0.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        newId = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][3]);
                        TraceTopics.Tracker.note(" newId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", newId);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for  newId (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    // The row count is kept in LastError for callers, while the exception carries
                    // only DataFormatErrorString.
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return newId;
            }
            else
            {
                // The scope is reset before the exception is thrown, so a failed insert does not
                // carry scope settings into the next transaction.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException e = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw e;
            }
        }
        #endregion
        #endregion
    }
}
