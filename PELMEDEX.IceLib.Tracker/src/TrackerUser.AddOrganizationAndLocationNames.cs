/*
 * Adds organizations, checks whether an individual id belongs to an unknown or system individual,
 * and looks up location names. Each operation comes as a synchronous call and as an asynchronous
 * call with a completion callback. A public synchronous method opens session and trace scopes,
 * runs any null checks it has, and delegates to a private Impl method, logging and rethrowing any
 * exception. An asynchronous variant packs its arguments into an AsyncTrackerUserState and passes
 * it to _AsyncTaskTracker.PerformTask with a work method and a completion method; the work method
 * stores the Impl result on that state, and the completion method wraps it in event args for the
 * caller's callback. IsUnknownOrSystemIndividualImpl and GetLocationNamesByNameImpl fill only
 * still-default settings on the shared TransactionClient, run a named procedure, parse result-set
 * cells by position, and reset those settings on every path that returns or raises their own
 * exception.
 */
using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Manages infrastructure tracking functionality.
    /// </summary>
    /// 
    /// <status>EXPERIMENTAL</status>
    public partial class TrackerUser
    {
        /// <summary>
        /// Adds an organization to the system.
        /// </summary>
        /// 
        /// <param name="organization">The organization to be added.</param>
        /// 
        /// <returns>The identifier of the new organization.</returns>
        /// 
        /// <status>EXPERIMENTAL</status>
        public string AddOrganization(Organization organization)
        {
            // The using blocks dispose the session context and the trace scope on every exit,
            // including when the catch below rethrows.
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceTopics.Tracker.scope())
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // The guard runs inside the try, so a null organization is also logged by
                        // the catch before it reaches the caller, and AddOrganizationImpl is never
                        // called with null.
                        PELMEDEX.Guard.ArgumentNotNull(organization, "organization");

                        return AddOrganizationImpl(organization);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        // A bare throw rethrows the original exception with its stack trace
                        // intact, so logging here does not change what the caller catches.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Adds an organization to the system.
        /// </summary>
        /// 
        /// <param name="organization">The organization to be added.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">The completed userState.</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        public void AddOrganizationAsync(Organization organization, EventHandler<NewIdCompletedEventArgs<string>> completedCallback, Object userState)
        {
            // The task id is created before any context is opened so the same id can tag this
            // entry trace and, through the state object, the contexts of the work and completion
            // methods.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                // The entry call opens a task-id context but no trace scope; the scope is opened
                // in the work method, around the actual Impl call.
                using (Internal.TraceContext.IceLibTaskId.create(taskId))
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // Validation runs on the calling thread before PerformTask is reached, so
                        // a null organization throws straight to the caller and its callback is
                        // never handed to the tracker.
                        PELMEDEX.Guard.ArgumentNotNull(organization, "organization");

                        // The work method reads _Organization from this state and the completion
                        // method reads _NewStringIdCompletedCallback, so this constructor must
                        // place the organization and callback in those fields.
                        var asyncState = new AsyncTrackerUserState(organization, taskId, completedCallback, userState);
                        // PerformTask receives the work method and the completion method together;
                        // the completion method reports whatever the work method left in
                        // _StringReturn, along with the state's Exception and Cancelled values.
                        _AsyncTaskTracker.PerformTask(asyncState, AddOrganizationAsyncPerformTask, AddOrganizationAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for AddOrganizationAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void AddOrganizationAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                // Reuses the task id captured at the entry call so the work's trace lines carry
                // the same id as those of AddOrganizationAsync.
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Internal.TraceTopics.Tracker.scope())
                    {
                        Internal.TraceTopics.Tracker.status("Invoked.");

                        try
                        {
                            // The result goes back only through the shared state; if
                            // AddOrganizationImpl throws, _StringReturn is not assigned and the
                            // exception leaves this method after logging.
                            asyncState._StringReturn = AddOrganizationImpl(asyncState._Organization);
                        }
                        catch (Exception e)
                        {
                            Internal.TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for AddOrganizationAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void AddOrganizationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The args pair the work result with Exception, Cancelled and UserState, so a
                    // callback can use those fields to tell a failed or cancelled task from one
                    // that produced an id.
                    var addOrganizationCompletedEventArgs = new NewIdCompletedEventArgs<string>(
                        asyncState._StringReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    // The handler comes from the state object, not from an event field, so only
                    // the delegate passed to AddOrganizationAsync is notified.
                    Internal.EventHelper.SafeRaise(asyncState._NewStringIdCompletedCallback, this, addOrganizationCompletedEventArgs,
                        Internal.TraceTopics.Tracker);
                }
            }
        }

        /// <summary>
        /// Executes the IsUnknownOrSystemIndividual transaction.
        /// </summary>
        ///
        /// <param name="individualId">The individual Id to check.</param>
        /// 
        /// <returns>A value indicating whether the individual Id is for an unknown or system individual.</returns>
        /// 
        /// <status>EXPERIMENTAL</status>
        private bool IsUnknownOrSystemIndividualImpl(string individualId)
        {
            //  INITIALIZE DATA USING THE TRANSACTION CLIENT
            Data.TransactionBuilder.TransactionData transactionData = new Data.TransactionBuilder.TransactionData();
            // The procedure and transaction names go to TransactionClient.Execute, and the
            // transaction name also appears in the verbose trace below.
            transactionData.ProcedureName = "IsUnknownOrSystemIndiv";
            transactionData.TransactionName = "spintx_IsUnknownOrSystemIndiv";

            // Each setting is overwritten only while it still equals its
            // TransactionSettingDefaults value, so a value set on TransactionClient beforehand
            // wins over these choices; because the scope lives on the shared client, every exit
            // below calls Reset.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            // A row limit of 1 is chosen only in this method; GetLocationNamesByNameImpl leaves
            // RowLimit as it finds it.
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == Data.TransactionBuilder.TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 1;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = Data.TransactionBuilder.TransactionRequestType.Requires;
            }

            Data.TransactionBuilder.TransactionParameter inParameter1 = new Data.TransactionBuilder.TransactionParameter();
            inParameter1.Type = Data.TransactionBuilder.ParameterType.In;
            // A null individualId leaves Value unassigned instead of throwing, because the public
            // wrappers do not guard this argument.
            if (individualId != null) { inParameter1.Value = individualId.ToString(); };
            inParameter1.DataType = Data.TransactionBuilder.ParameterDataType.String;
            transactionData.Parameters.Add(inParameter1);


            // Parameters are added in order, the input id first and then the Boolean output, whose
            // value is parsed from table 0 after Execute.
            Data.TransactionBuilder.TransactionParameter outparameter1 = new Data.TransactionBuilder.TransactionParameter();
            outparameter1.Type = Data.TransactionBuilder.ParameterType.Out;
            outparameter1.DataType = Data.TransactionBuilder.ParameterDataType.Boolean;
            transactionData.Parameters.Add(outparameter1);


            //  TransactionClient settings have been set, create the transaction data object
            //  and pass it by reference to the transaction client's execute transaction 
            //  method.

            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // Execute takes transactionData by ref and the code then reads ResultSet and
            // WarningMessage from it; a false return sends control to the failure branch.
            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Output parameters: ");

                // Starts false, so a NULL or empty output value yields false instead of an error.
                bool isUnknownOrSystemIndividual = false;

                // Row 1 of table 0 must exist; with one row or none the format is treated as
                // broken and an IceLibException is thrown.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // Column 2 of row 1 is read as a number and compared with the IntegerNull
                    // marker, and a match means the output was NULL, so the result stays false;
                    // Convert.ToInt64 throws FormatException if that cell is not numeric text.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)Data.TransactionBuilder.ParameterDataType.IntegerNull)
                    {
                        Internal.TraceTopics.Tracker.note("isUnknownOrSystemIndividual:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Only the exact text "1" counts as true: for example "1" gives true,
                        // while "0" or "True" gives false.
                        isUnknownOrSystemIndividual = (transactionData.ResultSet.Tables[0].Rows[1][3].ToString() == "1");
                        Internal.TraceTopics.Tracker.note("isUnknownOrSystemIndividual:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}", isUnknownOrSystemIndividual);
                    }
                    else
                    {
                        Internal.TraceTopics.Tracker.note("No Value Returned for isUnknownOrSystemIndividual (transactionData.ResultSet.Tables[0].Rows[1][3])");
                    }
                }
                else
                {
                    // Settings are reset before the throw so the next transaction on this client
                    // starts from defaults rather than this call's provider, read-only and
                    // row-limit choices.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    //  We have an error in the returned data for these records.  Stop gracefully.
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Internal.TraceTopics.Tracker.note("Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);

                    // LastError keeps the detailed cause, while the exception carries only the
                    // generic DataFormatErrorString.
                    TransactionClient.LastError = "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                //  Clear the transaction settings in case the client is long-lived.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return isUnknownOrSystemIndividual;
            }
            else
            {
                // Same reset-before-throw as above; here the WarningMessage from the failed
                // Execute becomes both the trace text and LastError, and the exception carries
                // TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                var exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw exception;
            }
        }


        /// <summary>
        /// Determines whether an individual Id is for an unknown or system individual.
        /// </summary>
        /// 
        /// <param name="individualId">The individual Id to check.</param>
        /// 
        /// <returns>A value indicating whether the individual Id is for an unknown or system individual.</returns>
        /// 
        /// <status>EXPERIMENTAL</status>
        public bool IsUnknownOrSystemIndividual(string individualId)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceTopics.Tracker.scope())
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // There is no null guard here, so a null individualId reaches the Impl and
                        // is sent with an unassigned parameter value.
                        return IsUnknownOrSystemIndividualImpl(individualId);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether an individual id is for an unknown or system individual asynchronously.
        /// </summary>
        /// 
        /// <param name="individualId">The individual Id to check.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">The completed userState.</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        public void IsUnknownOrSystemIndividualAsync(string individualId, EventHandler<IsUnknownOrSystemIndividualCompletedEventArgs> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(taskId))
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // individualId is read back by the work method as _StringValue, and the
                        // callback by the completion method as
                        // _IsUnknownOrSystemIndividualCompletedCallback.
                        var asyncState = new AsyncTrackerUserState(individualId, taskId, completedCallback, userState);
                        // With no guard before it, every call that gets this far reaches
                        // PerformTask, whatever the id.
                        _AsyncTaskTracker.PerformTask(asyncState, IsUnknownOrSystemIndividualAsyncPerformTask, IsUnknownOrSystemIndividualAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for IsUnknownOrSystemIndividualAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void IsUnknownOrSystemIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Internal.TraceTopics.Tracker.scope())
                    {
                        Internal.TraceTopics.Tracker.status("Invoked.");

                        try
                        {
                            // The Boolean travels back only through _BoolReturn; if the Impl
                            // throws, the field is not assigned by this call.
                            asyncState._BoolReturn = IsUnknownOrSystemIndividualImpl(
                                asyncState._StringValue);
                        }
                        catch (Exception e)
                        {
                            Internal.TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for IsUnknownOrSystemIndividualAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void IsUnknownOrSystemIndividualAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The args pair _BoolReturn with Exception and Cancelled, so a callback should
                    // check those before relying on the Boolean.
                    var isUnknownOrSystemIndividualCompletedEventArgs = new IsUnknownOrSystemIndividualCompletedEventArgs(
                        asyncState._BoolReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    Internal.EventHelper.SafeRaise(asyncState._IsUnknownOrSystemIndividualCompletedCallback, this, isUnknownOrSystemIndividualCompletedEventArgs,
                        Internal.TraceTopics.Tracker);
                }
            }
        }

        /// Executes the QueryLocNamesByName transaction:
        /// 
        /// Retrieves location names from UnifiedStore.
        ///
        /// 
        /// <param name="isPrivate">The isPrivate.</param>
        /// <param name="ownerId">The ownerId.</param>
        /// <param name="organizationId">The organizationId.</param>
        /// <param name="locationName">The locationName.</param>
        /// 
        /// <returns>A list of LocationNames result set objects containing results from the transaction.</returns>
        /// 
        /// <status>EXPERIMENTAL</status>
        private System.Collections.ObjectModel.Collection<LocationName> GetLocationNamesByNameImpl(long isPrivate, string ownerId, string organizationId, string locationName)
        {
            //  INITIALIZE DATA USING THE TRANSACTION CLIENT
            Data.TransactionBuilder.TransactionData transactionData = new Data.TransactionBuilder.TransactionData();
            transactionData.ProcedureName = "QueryLocNamesByName";
            transactionData.TransactionName = "spintx_query_LocNames_by_Name";

            // Unlike IsUnknownOrSystemIndividualImpl, no row limit is chosen here, so the number
            // of rows returned follows whatever RowLimit the client holds.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == Data.TransactionBuilder.TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == Data.TransactionBuilder.TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == Data.TransactionBuilder.TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = Data.TransactionBuilder.TransactionRequestType.Requires;
            }

            Data.TransactionBuilder.TransactionParameter inParameter1 = new Data.TransactionBuilder.TransactionParameter();
            inParameter1.Type = Data.TransactionBuilder.ParameterType.In;
            // isPrivate is sent as its decimal text with the Integer data type; for example 1 is
            // sent as "1".
            inParameter1.Value = isPrivate.ToString();
            inParameter1.DataType = Data.TransactionBuilder.ParameterDataType.Integer;
            transactionData.Parameters.Add(inParameter1);


            Data.TransactionBuilder.TransactionParameter inParameter2 = new Data.TransactionBuilder.TransactionParameter();
            inParameter2.Type = Data.TransactionBuilder.ParameterType.In;
            // A null string leaves Value unassigned; the public wrappers reject null for all three
            // strings before reaching this method.
            if (ownerId != null) { inParameter2.Value = ownerId.ToString(); };
            inParameter2.DataType = Data.TransactionBuilder.ParameterDataType.String;
            transactionData.Parameters.Add(inParameter2);


            Data.TransactionBuilder.TransactionParameter inParameter3 = new Data.TransactionBuilder.TransactionParameter();
            inParameter3.Type = Data.TransactionBuilder.ParameterType.In;
            if (organizationId != null) { inParameter3.Value = organizationId.ToString(); };
            inParameter3.DataType = Data.TransactionBuilder.ParameterDataType.String;
            transactionData.Parameters.Add(inParameter3);


            // The parameters carry no names, so list order alone ties each value to its slot:
            // isPrivate, ownerId, organizationId, locationName.
            Data.TransactionBuilder.TransactionParameter inParameter4 = new Data.TransactionBuilder.TransactionParameter();
            inParameter4.Type = Data.TransactionBuilder.ParameterType.In;
            if (locationName != null) { inParameter4.Value = locationName.ToString(); };
            inParameter4.DataType = Data.TransactionBuilder.ParameterDataType.String;
            transactionData.Parameters.Add(inParameter4);


            //  TransactionClient settings have been set, create the transaction data object
            //  and pass it by reference to the transaction client's execute transaction 
            //  method.

            Internal.TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            if (TransactionClient.Execute(ref transactionData))
            {
                Internal.TraceTopics.Tracker.note("Result Sets: ");
                // curResultSet walks the tables: table 0 holds the parameters, table 1 may be a
                // row-count table, and the first table after those holds the location rows.
                int curRow = 0;
                int curResultSet = 0;
                curResultSet++; // Skip Parameters result set

                //  Discard row count
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && Int64.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)Data.TransactionBuilder.ResultSetTypes.RowCount)
                {
                    // This branch runs only when the table has at least one row, exactly one
                    // column, and a first cell that parses to the RowCount marker; Int64.Parse is
                    // evaluated only after the one-column test passes and throws on non-numeric
                    // text.
                    Internal.TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }


                // After skipping, the index must still name an existing table: for example, with
                // tables 0 and 1 where table 1 is a row-count table, curResultSet becomes 2 and
                // this check throws.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    //  We have an error in the returned data for these records.  Stop gracefully.
                    Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    // The reported count is Tables.Count - 1, the number of tables after the
                    // parameters table.
                    Internal.TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);

                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // When the data table has only row 0, the loop adds nothing and an empty
                // collection is returned, so no match is not an error.
                System.Collections.ObjectModel.Collection<LocationName> locationNames = new System.Collections.ObjectModel.Collection<LocationName>();

                // Data starts at row 1 and row 0 is skipped: for example, a table with 3 rows
                // yields 2 LocationName objects, taken from rows 1 and 2.
                for (curRow = 1; curRow < transactionData.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    LocationName locationNamesResult = new LocationName();

                    /*
                     * NOTE:  You must also check that there are the expected number of ResultSet.Tables[curResultSet].Columns.Count
                     * must also be checked here.  In the event that it is zero, SQL Server returns no error, but 
                     * the results passed back are unexpected.  Be sure to Execute requests in OneByOne mode to check
                     * the JET and SQLServer behavior for returned result sets.
                     */
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // Column 0 becomes Name as text; the column count is checked on every row
                        // even though it belongs to the whole table.
                        locationNamesResult.Name = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        Internal.TraceTopics.Tracker.note("locationNames[{}].LocationName = {}", curRow, locationNamesResult.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        //  We have an error in the returned data for these records.  Stop gracefully.
                        Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Internal.TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);

                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    /*
                     * NOTE:  You must also check that there are the expected number of ResultSet.Tables[curResultSet].Columns.Count
                     * must also be checked here.  In the event that it is zero, SQL Server returns no error, but 
                     * the results passed back are unexpected.  Be sure to Execute requests in OneByOne mode to check
                     * the JET and SQLServer behavior for returned result sets.
                     */
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        // Column 1 becomes LocationId; a one-column table passes the Name check
                        // but fails here on the first data row, so the exception is raised and no
                        // partial collection is returned.
                        locationNamesResult.LocationId = transactionData.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        Internal.TraceTopics.Tracker.note("locationNames[{}].LocationId = {}", curRow, locationNamesResult.LocationId);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        //  We have an error in the returned data for these records.  Stop gracefully.
                        Internal.TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        Internal.TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);

                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // Rows are added in table order, so the collection keeps the order in which
                    // the procedure returned them.
                    locationNames.Add(locationNamesResult);
                }

                //  Clear the transaction settings in case the client is long-lived.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                return locationNames;
            }
            else
            {
                // On a failed Execute the settings are reset, WarningMessage goes to the trace and
                // to LastError, and the exception carries only TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                var exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                Internal.TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw exception;
            }
        }


        /// <summary>
        /// Retrieves information about location names.
        /// </summary>
        /// 
        /// <param name="isPrivate">Whether the location is private.</param>
        /// <param name="ownerId">The owner identifier.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="locationName">The location name.</param>
        /// 
        /// <returns>A collection of location names.</returns>
        /// 
        /// <status>EXPERIMENTAL</status>
        public System.Collections.ObjectModel.Collection<LocationName> GetLocationNamesByName(long isPrivate, string ownerId, string organizationId, string locationName)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceTopics.Tracker.scope())
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // All three string filters are required, while isPrivate is a value type
                        // and needs no guard; a null throws inside the try and is therefore logged
                        // before it reaches the caller.
                        PELMEDEX.Guard.ArgumentNotNull(ownerId, "ownerId");
                        PELMEDEX.Guard.ArgumentNotNull(organizationId, "organizationId");
                        PELMEDEX.Guard.ArgumentNotNull(locationName, "locationName");

                        return GetLocationNamesByNameImpl(isPrivate, ownerId, organizationId, locationName);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves information about location names asynchronously.
        /// </summary>
        /// 
        /// <param name="isPrivate">Whether the location is private.</param>
        /// <param name="ownerId">The owner identifier.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="locationName">The location name.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">The completed userState.</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        public void GetLocationNamesByNameAsync(long isPrivate, string ownerId, string organizationId, string locationName, EventHandler<QueryCollectionResultCompletedEventArgs<LocationName>> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(taskId))
                {
                    Internal.TraceTopics.Tracker.status("Invoked.");

                    try
                    {
                        // The guards run before the state is built, so a null argument throws to
                        // the caller and PerformTask is never called.
                        PELMEDEX.Guard.ArgumentNotNull(ownerId, "ownerId");
                        PELMEDEX.Guard.ArgumentNotNull(organizationId, "organizationId");
                        PELMEDEX.Guard.ArgumentNotNull(locationName, "locationName");

                        // The work method reads these values back as _LongValue, _StringValue,
                        // _StringValue2 and _StringValue3, in that order, so this constructor must
                        // store isPrivate, ownerId, organizationId and locationName in those
                        // fields.
                        var asyncState = new AsyncTrackerUserState(isPrivate, ownerId, organizationId, locationName, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, GetLocationNamesByNameAsyncPerformTask, GetLocationNamesByNameAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        Internal.TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for GetLocationNamesByNameAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void GetLocationNamesByNameAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Internal.TraceTopics.Tracker.scope())
                    {
                        Internal.TraceTopics.Tracker.status("Invoked.");

                        try
                        {
                            // The arguments are passed in the Impl's order (isPrivate, ownerId,
                            // organizationId, locationName); the collection comes back only
                            // through _LocationNameCollectionReturn and is not assigned if the
                            // Impl throws.
                            asyncState._LocationNameCollectionReturn = GetLocationNamesByNameImpl(
                                asyncState._LongValue, asyncState._StringValue, asyncState._StringValue2, asyncState._StringValue3);
                        }
                        catch (Exception e)
                        {
                            Internal.TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The do async work for GetLocationNamesByNameAsync.
        /// </summary>
        /// <param name="asyncState">The async state provided to _AsyncTaskTracker.PerformTask</param>
        /// 
        /// <status>EXPERIMENTAL</status>
        private void GetLocationNamesByNameAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The args carry the collection together with Exception, Cancelled and
                    // UserState, so a callback should check the first two before using the
                    // collection.
                    var queryLocationNamesCompletedArgs = new QueryCollectionResultCompletedEventArgs<LocationName>(
                        asyncState._LocationNameCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                    // The handler is the one stored as _QueryLocationNamesCompletedCallback, so
                    // only the delegate given to GetLocationNamesByNameAsync is notified.
                    Internal.EventHelper.SafeRaise(asyncState._QueryLocationNamesCompletedCallback, this, queryLocationNamesCompletedArgs,
                        Internal.TraceTopics.Tracker);
                }
            }
        }
    }
}
