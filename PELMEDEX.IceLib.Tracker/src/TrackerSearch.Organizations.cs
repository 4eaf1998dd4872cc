/*
 * Searches Tracker organizations by running the SearchOrgs procedure through TransactionClient and
 * turning rows of the returned result set into OrganizationView objects. SearchOrganizations does
 * this on the caller's thread. SearchOrganizationsAsync packs the filter string, task id, callback
 * and user state into an AsyncTrackerSearchState and passes it to _AsyncTaskTracker.PerformTask,
 * together with SearchOrganizationsAsyncPerformTask as the perform step and
 * SearchOrganizationsAsyncCompleted as the completion step. Both paths turn the filter into a
 * string and share SearchOrganizationsImpl. That method changes the shared
 * TransactionClient.TransactionSettingsTransactionScope for the call and resets it before
 * returning and before each explicit throw. Every entry point tags its trace output with the
 * session from _Session and logs any exception before rethrowing it.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Provides methods to search Tracker.
    /// </summary>
    public partial class TrackerSearch
    {
        #region Private
        #region Methods
        /// <summary>
        /// Builds and executes the transaction, then maps the chosen result table. The filter
        /// becomes the single input string parameter. Each data row must supply at least six
        /// columns, read in order as Id, Name, Type, City, State and Country. A failed Execute and
        /// each detected format problem set TransactionClient.LastError and throw IceLibException.
        /// </summary>
        Collection<OrganizationView> SearchOrganizationsImpl(string filter)
        {
            TransactionData dataObject = new TransactionData();
            dataObject.ProcedureName = "SearchOrgs";
            dataObject.TransactionName = "";// don't leave this as null, Directory server will throw .NET NullReferenceExceptions when searching Name
            
            // Add appropriate default settings for trackerScope based on the TransactinSettingsScope
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                // Only values still equal to TransactionSettingDefaults are replaced, so a
                // provider or read-only flag already changed on the shared scope is kept. Both
                // changes last until one of the Reset calls below.
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            TransactionParameter myParam = new TransactionParameter();
            myParam.Type = ParameterType.In;
            // With a null filter the parameter Value is left unset. The public entry points guard
            // the filter against null and then pass its ToString().
            if (filter != null)
            {
                myParam.Value = filter.ToString();
            }
            myParam.DataType = ParameterDataType.String;
            dataObject.Parameters.Add(myParam);
        
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", dataObject.TransactionName, dataObject);
        
            // Execute takes dataObject by reference, so the result tables are read from whatever
            // object the variable refers to after the call.
            if (TransactionClient.Execute (ref dataObject))
            {
                TraceTopics.Tracker.note("Result Sets: ");
                int curResultSet = 0;
                // The index starts at 1, so table 0 of the result set is never read.
                curResultSet++;
                // A result set with a single row and column whose value is the integer 2 is a row count result set; skip it and get to the actual result set
                if (dataObject.ResultSet.Tables[curResultSet].Rows.Count >= 1 && dataObject.ResultSet.Tables[curResultSet].Columns.Count == 1 && Int64.Parse(dataObject.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    // Example: if table 1 has one column and its first row parses to
                    // ResultSetTypes.RowCount, the index moves to 2 and table 2 is mapped. Table 1
                    // is mapped as the result whenever it has any other shape.
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }
                // Checks the index after the possible skip. Example: with three tables and table 1
                // a row count, index 2 is in range. With only two tables, index 2 equals Count and
                // fails here. The reported count is Count - 1, the highest valid index.
                if (curResultSet >= dataObject.ResultSet.Tables.Count)
                {
                    // Resetting before the throw undoes the Provider and ReadOnly changes made
                    // above, so they do not carry over to later transactions on TransactionClient.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, dataObject.ResultSet.Tables.Count - 1);
                    // LastError holds the detailed text, while the exception carries only the
                    // generic DataFormatErrorString.
                    TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (dataObject.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                Collection<OrganizationView> organizationViews = new Collection<OrganizationView>();
                int curRow = 1;
                // Row 0 is skipped as well as table 0. Example: with four rows, rows 1 to 3
                // produce three views. The column checks sit inside the loop, so a table with at
                // most one row returns an empty collection without its columns ever being checked.
                for (curRow = 1; curRow < dataObject.ResultSet.Tables[curResultSet].Rows.Count; curRow++)
                {
                    OrganizationView organizationView = new OrganizationView();
                    // Each check below compares Columns.Count with the index about to be read.
                    // Together the six checks make a table with fewer than six columns fail on its
                    // first data row.
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        // Every field is taken with ToString(), so the view holds text whatever
                        // the column's type.
                        organizationView.Id = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][0].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].Id = {}", curRow, organizationView.Id);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        organizationView.Name = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][1].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].Name = {}", curRow, organizationView.Name);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        organizationView.Type = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][2].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].Type = {}", curRow, organizationView.Type);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        organizationView.City = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][3].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].City = {}", curRow, organizationView.City);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        organizationView.State = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][4].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].State = {}", curRow, organizationView.State);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }
                    // Example: with five columns, Id through State are set on the view, then this
                    // check fails. The partly filled view is dropped along with the exception.
                    if (dataObject.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        organizationView.Country = dataObject.ResultSet.Tables[curResultSet].Rows[curRow][5].ToString();
                        TraceTopics.Tracker.note("organizationViews[{}].Country = {}", curRow, organizationView.Country);
                    }
                    else
                    {
                        TransactionClient.TransactionSettingsTransactionScope.Reset();

                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", dataObject.ResultSet.Tables[curResultSet].Columns.Count);
                        TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + dataObject.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(TransactionClient.DataFormatErrorString);
                    }

                    // A view is added only after all six columns have been read, so a format
                    // failure never leaves a partial entry in the collection.
                    organizationViews.Add(organizationView);
                }

                // The scope is reset on success too, so the changes made for this call end here.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return organizationViews;
            }
            else
            {
                // Execute returned false. The scope is reset and the server's WarningMessage
                // becomes LastError, while the thrown exception carries the generic
                // TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", dataObject.WarningMessage);
                TransactionClient.LastError = dataObject.WarningMessage;
                throw ex;
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Public
        /// <summary>
        /// Search organizations according to the given filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The organizations that match the filter.</returns>
        public Collection<OrganizationView> SearchOrganizations(SearchOrganizationsFilter filter)
        {
            // The session trace context wraps the trace scope, so the Invoked status and any
            // logged exception are tagged with this session.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // A null filter throws here and is logged and rethrown by the catch below.
                        // Otherwise only the filter's ToString() reaches the procedure.
                        Guard.ArgumentNotNull(filter, "filter");

                        return SearchOrganizationsImpl(filter.ToString());

                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        // Rethrowing with throw; keeps the original stack trace after the
                        // exception has been logged.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Searches the organizations for the given query asynchronously. This method returns immediately.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="completedCallback">The delegate to execute when the search results are returned. This delegate is executed on a worker thread.</param>
        /// <param name="userState">The user state.</param>
        public void SearchOrganizationsAsync(SearchOrganizationsFilter filter, EventHandler<QueryCollectionResultCompletedEventArgs<OrganizationView>> completedCallback, object userState)
        {
            // The task id is created before validation, so one is used even when the filter check
            // throws.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Validation runs on the caller's thread, so a null filter throws from
                        // this method instead of reaching completedCallback.
                        Guard.ArgumentNotNull(filter, "filter");

                        // The task will hold state for the lifetime of the asynchronous operation.
                        AsyncTrackerSearchState task = new AsyncTrackerSearchState(filter.ToString(), taskId, completedCallback, userState);

                        // Perform a Search
                        _AsyncTaskTracker.PerformTask(task, this.SearchOrganizationsAsyncPerformTask, this.SearchOrganizationsAsyncCompleted);
                    }
                    catch (Exception err)
                    {
                        TraceTopics.Tracker.exception(err);
                        throw;
                    }
                }
            }
        }

        void SearchOrganizationsAsyncPerformTask(AsyncTrackerSearchState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                // Using the task id stored in the state ties these trace entries to those written
                // when the search was started.
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            // The result is stored on the shared state object, where
                            // SearchOrganizationsAsyncCompleted reads it. An exception is logged
                            // and rethrown to the task tracker instead of being assigned here.
                            asyncState._OrganizationViewCollectionReturn = SearchOrganizationsImpl(asyncState._StringValue);
                        }
                        catch (Exception err)
                        {
                            TraceTopics.Tracker.exception(err);
                            throw;
                        }
                    }
                }
            }
        }

        void SearchOrganizationsAsyncCompleted(AsyncTrackerSearchState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The event args bundle the collection with the state's Exception, Cancelled
                    // flag and UserState, so the callback can tell a finished search from a failed
                    // or cancelled one.
                    QueryCollectionResultCompletedEventArgs<OrganizationView> e = new QueryCollectionResultCompletedEventArgs<OrganizationView>(asyncState._OrganizationViewCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // The callback receives this TrackerSearch as sender, and TraceTopics.Tracker
                    // is passed so the raise can log under the tracker topic.
                    EventHelper.SafeRaise(asyncState._SearchOrganizationsCompletedCallback, this, e, TraceTopics.Tracker);
                }
            }
        }
        #endregion
        #endregion
    }
}
