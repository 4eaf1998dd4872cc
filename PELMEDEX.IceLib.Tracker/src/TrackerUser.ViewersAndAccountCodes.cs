/*
 * Looks up, through stored-procedure transactions, which users may view interactions for a
 * location and organization pair, and which multipart account codes belong to an individual. Each
 * private Impl method builds a TransactionData with string input parameters and runs it on
 * TransactionClient. It then skips the leading non-data tables and copies fixed column positions
 * of each row into a Collection. The public methods wrap an Impl call in session and trace scopes.
 * The Async variants allocate a task id, pack the arguments and callback into an
 * AsyncTrackerUserState, and hand perform and completion steps to _AsyncTaskTracker.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Directories;
using System.Xml.XPath;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Interactions;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    #region TrackerUser

    /// <summary>Represents a Tracker sub-manager that provides tracker services for a user.</summary>

    public partial class TrackerUser
    {

        #region GetUsersCanViewInteractionOn Method
        /// <summary>Returns a collection of user IDs that are allowed to view interactions on the specified location.</summary>
        /// <param name="locationId">Identifies the location for which the user accessibilities are requested.</param>
        /// <param name="organizationId">Identifies the organization for which the user accessibilities are requested.</param>
        /// <returns>Collection of user identifiers that are allowed to view interactions on the specified location.</returns>
        private Collection<ICUserId> GetUsersCanViewInteractionOnImpl(
            string locationId
            , string organizationId
        )
        {
            // Builds, runs and parses the viewers query. The result holds one ICUserId for each
            // data row after the first, with UserId from column 0 and IndividualId from column 1.
            // A transaction failure or a short column count ends in an IceLibException, and the
            // detail is kept in TransactionClient.LastError.
            TransactionData transactionData = new TransactionData ();

            transactionData.ProcedureName = "QueryUsersCanViewIntxOn";
            transactionData.TransactionName = "spintx_query_ICIndIDbyLocOrgID";

            // Each of these five settings is overwritten only while it still equals its
            // TransactionSettingDefaults value, so a value a caller placed on the shared scope
            // before this call is kept.
            if (this.TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                this.TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            if (this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                this.TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            // For example, a caller who set RowLimit to 500 beforehand keeps 500, while a scope
            // left at its defaults gets 100000 here and a Timeout of 120 below.
            if (this.TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                this.TransactionClient.TransactionSettingsTransactionScope.RowLimit = 100000;
            if (this.TransactionClient.TransactionSettingsTransactionScope.Timeout == TransactionSettingDefaults.Timeout)
                this.TransactionClient.TransactionSettingsTransactionScope.Timeout = 120;
            if (this.TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                this.TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            // Parameters are added to the list in this order: location first, then organization.
            TransactionParameter parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.In;

            // A null locationId leaves Value unassigned; the public wrappers reject null before
            // reaching here. Formatting a string with "{0}" yields the same text.
            if (locationId != null)
                parameter1.Value = string.Format("{0}", locationId);
            parameter1.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter1);
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;

            if (organizationId != null)
                parameter2.Value = string.Format("{0}", organizationId);
            parameter2.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter2);


            // Logs the whole TransactionData before execution, so the parameter values appear in
            // verbose trace output.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref; the code below reads ResultSet on success and
            // WarningMessage on failure from the instance held after the call.
            if (this.TransactionClient.Execute(ref transactionData))
            {
                int curResultSet;

                TraceTopics.Tracker.note("Result Sets: ");

                curResultSet = 0;
                curResultSet++; // Skip Parameters result set
                // A first data table with exactly one column whose first cell parses to 2 is taken as a
                // row-count table and skipped, so the data table is the next one. long.Parse
                // throws a FormatException if that cell is not numeric, which escapes as that
                // exception rather than an IceLibException.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }
                // If the row-count table was the last one, the index now points past the end. With
                // Tables.Count of 2 and a row-count table at index 1, curResultSet becomes 2,
                // which is not below 2, so this branch throws. The logged count is Tables.Count -
                // 1, the highest valid index, here 1.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    // LastError keeps the detailed text while the exception carries only the
                    // generic DataFormatErrorString, so a caller needing the cause reads
                    // LastError.
                    this.TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count -1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }

                Collection<ICUserId> _ICUserIDs;
                _ICUserIDs = new Collection<ICUserId>();

                int i;
                // Rows start at index 1, so row 0 of the data table never becomes an entry: a
                // table with 4 rows yields 3 ICUserIds, and a table with 0 or 1 rows yields an
                // empty collection. Because the column checks sit inside this loop, a table with
                // too few columns throws only when it has at least two rows.
                for (i = 1; i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    ICUserId _ICUserId;
                    _ICUserId = new ICUserId();
                    // The column count is checked for each row before a cell is read, so a narrow
                    // table ends in an IceLibException rather than an index error. The first check
                    // that fails decides which column index is reported.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        _ICUserId.UserId = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        TraceTopics.Tracker.note("ICUserIDs[{}].UserId = {}", i, _ICUserId.UserId);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        _ICUserId.IndividualId = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        TraceTopics.Tracker.note("ICUserIDs[{}].IndividualId = {}", i, _ICUserId.IndividualId);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    _ICUserIDs.Add(_ICUserId);
                }
                // Reset is called on success as well as on the handled error paths, pairing with
                // the settings applied at the start of the method.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();

                return _ICUserIDs;
            }
            else
            {
                // On execution failure the exception carries only TransactionExecutionErrorString,
                // and the transaction's WarningMessage is kept in LastError for callers.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException _IceLibException = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw _IceLibException;
            }
        }

        /// <summary>
        /// Synchronous entry point: rejects null arguments through Guard, then runs the query on
        /// the calling thread. Any exception, including one from the argument checks, is traced and
        /// rethrown unchanged.
        /// </summary>
        public Collection<ICUserId> GetUsersCanViewInteractionOn(
            string locationId
            , string organizationId
        )
        {
            // The session id and trace scope wrap the whole call, so the trace lines written by
            // the Impl method are tagged with this session.
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(locationId, "locationId");
                    PELMEDEX.Guard.ArgumentNotNull(organizationId, "organizationId");

                    return GetUsersCanViewInteractionOnImpl(locationId, organizationId);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        #endregion
        /// <summary>
        /// Asynchronous form. The argument checks and state setup run on the calling thread, so a
        /// null argument throws from this method rather than reaching completedCallback. The query
        /// and the callback are run through _AsyncTaskTracker.
        /// </summary>
        public void GetUsersCanViewInteractionOnAsync(
            string locationId
            , string organizationId
            , EventHandler<QueryCollectionResultCompletedEventArgs<ICUserId>> completedCallback, object userState)
        {
            // The task id is created before the trace contexts open, so the same id tags this
            // call's trace lines and, through asyncState.TaskId, those of the perform and
            // completion steps.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentNotNull(locationId, "locationId");
                    PELMEDEX.Guard.ArgumentNotNull(organizationId, "organizationId");


                    // The perform step reads the location and organization ids back as
                    // _StringValue and _StringValue2, in that order, so they must be given to this
                    // constructor in the matching order.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(locationId, organizationId, taskId, completedCallback, userState);
                    // The perform step fills the result on asyncState, and the completion step
                    // raises the caller's callback from it.
                    _AsyncTaskTracker.PerformTask(asyncState, GetUsersCanViewInteractionOnAsyncPerformTask, GetUsersCanViewInteractionOnAsyncCompleted);
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }

        #region GetUsersCanViewInteractionOnAsyncPerformTask

        /// <summary>
        /// Runs the shared Impl method with the stored arguments and keeps its collection on the
        /// state. If the Impl method throws, the exception is traced and rethrown to
        /// _AsyncTaskTracker, and the result field is not assigned.
        /// </summary>
        private void GetUsersCanViewInteractionOnAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    asyncState._ICUserIdCollectionReturn = GetUsersCanViewInteractionOnImpl(asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }
        #endregion

        #region GetUsersCanViewInteractionOnAsyncCompleted

        /// <summary>
        /// Builds the completion arguments from the stored result, exception, cancellation flag and
        /// the caller's userState. It raises the caller's callback through EventHelper.SafeRaise,
        /// with this TrackerUser as the sender.
        /// </summary>
        private void GetUsersCanViewInteractionOnAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // After a failed query, _ICUserIdCollectionReturn was never assigned by the
                // perform step, so these args pair that unset result with the exception.
                QueryCollectionResultCompletedEventArgs<ICUserId> args = new QueryCollectionResultCompletedEventArgs<ICUserId>(asyncState._ICUserIdCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise<QueryCollectionResultCompletedEventArgs<ICUserId>>(asyncState._QueryICUsersCompletedCallback, this, args, PELMEDEX.IceLib.Internal.TraceTopics.Tracker);
            }
        }
        #endregion

        #region GetIndividualMultipartAccountCodes Method
        /// <summary>Gets a user's multipart account codes, the Individuals who selected that account code, and their disposition description.</summary>
        /// <param name="individualId">Identifies the Individual user.</param>
        /// <returns>Multipart account codes.</returns>
        private Collection<MultipartAccountCode> GetIndividualMultipartAccountCodesImpl(
            string individualId
        )
        {
            // Follows the same transaction pattern as the viewers query, with three differences:
            // it takes a single individual parameter, it runs with whatever settings the shared
            // scope holds, and it reads six columns per row. The columns are work item id, account
            // code, disposition description, and the external individual's last name, first name
            // and organization name.
            TransactionData transactionData = new TransactionData ();
            transactionData.ProcedureName = "GetAccountCodeInfo";
            transactionData.TransactionName = "spintx_GetICUserMultipartAccountCodes";
            TransactionParameter parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.In;

            // No Guard check covers individualId in the public wrappers, so a null id reaches here
            // and the parameter is added with Value unassigned.
            if (individualId != null)
                parameter1.Value = string.Format("{0}", individualId);
            parameter1.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter1);


            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // A false return goes to the else branch, which resets the scope and throws with the
            // warning kept in LastError.
            if (this.TransactionClient.Execute(ref transactionData))
            {
                int curResultSet;

                TraceTopics.Tracker.note("Result Sets: ");

                curResultSet = 0;
                curResultSet++; // Skip Parameters result set
                // Same row-count detection as the users query: a single-column first data table whose
                // first cell is 2 is skipped, and a non-numeric first cell makes long.Parse throw.
                if (transactionData.ResultSet.Tables[curResultSet].Rows.Count >= 1 && transactionData.ResultSet.Tables[curResultSet].Columns.Count == 1 && long.Parse(transactionData.ResultSet.Tables[curResultSet].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", curResultSet);
                    curResultSet++;
                }
                // This uses the same out-of-range check as the viewers query. It throws when the
                // skipped row-count table was the last table returned.
                if (curResultSet >= transactionData.ResultSet.Tables.Count)
                {
                    this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note("Error Details:  The current result set index ({}) is out of range for the number of result sets ({}) contained in transactionData.ResultSet.Tables[].", curResultSet, transactionData.ResultSet.Tables.Count - 1);
                    this.TransactionClient.LastError = "The current result set index (" + curResultSet + ") is out of range for the number of result sets (" + (transactionData.ResultSet.Tables.Count -1) + ") contained in transactionData.ResultSet.Tables[].";
                    throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                }

                Collection<MultipartAccountCode> _AccountCodeInfo;
                _AccountCodeInfo = new Collection<MultipartAccountCode>();

                int i;
                // As in the viewers query, row 0 is skipped. A data table with 3 rows therefore
                // produces 2 MultipartAccountCode entries, and one with a single row produces
                // none.
                for (i = 1; i < transactionData.ResultSet.Tables[curResultSet].Rows.Count; i++)
                {
                    MultipartAccountCode _MultipartAccountCode;
                    _MultipartAccountCode = new MultipartAccountCode();
                    // Columns 0 through 5 are checked in turn. For example, a 4-column table fails
                    // at the column-4 check on the first row read, after columns 0 to 3 have been
                    // assigned to an entry that is then never added.
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 0)
                    {
                        _MultipartAccountCode.WorkItemId = transactionData.ResultSet.Tables[curResultSet].Rows[i][0].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].WorkItemId = {}", i, _MultipartAccountCode.WorkItemId);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (0) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 1)
                    {
                        _MultipartAccountCode.AccountCode = transactionData.ResultSet.Tables[curResultSet].Rows[i][1].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].AccountCode = {}", i, _MultipartAccountCode.AccountCode);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (1) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 2)
                    {
                        _MultipartAccountCode.DispositionDescription = transactionData.ResultSet.Tables[curResultSet].Rows[i][2].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].DispositionDescription = {}", i, _MultipartAccountCode.DispositionDescription);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (2) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 3)
                    {
                        _MultipartAccountCode.ExternalIndividualLastName = transactionData.ResultSet.Tables[curResultSet].Rows[i][3].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].ExternalIndividualLastName = {}", i, _MultipartAccountCode.ExternalIndividualLastName);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (3) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 4)
                    {
                        _MultipartAccountCode.ExternalIndividualFirstName = transactionData.ResultSet.Tables[curResultSet].Rows[i][4].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].ExternalIndividualFirstName = {}", i, _MultipartAccountCode.ExternalIndividualFirstName);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (4) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    if (transactionData.ResultSet.Tables[curResultSet].Columns.Count > 5)
                    {
                        _MultipartAccountCode.ExternalIndividualOrganizationName = transactionData.ResultSet.Tables[curResultSet].Rows[i][5].ToString();
                        TraceTopics.Tracker.note("m_pAccountCodeInfo[{}].ExternalIndividualOrganizationName = {}", i, _MultipartAccountCode.ExternalIndividualOrganizationName);
                    }
                    else
                    {
                        this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                        TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                        TraceTopics.Tracker.note("Error Details:  Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is {}.", transactionData.ResultSet.Tables[curResultSet].Columns.Count);
                        this.TransactionClient.LastError = "Column index (5) out of range for transactionData.ResultSet.Tables[curResultSet].Columns.Count.  Column count is " + transactionData.ResultSet.Tables[curResultSet].Columns.Count + ".";
                        throw new IceLibException(this.TransactionClient.DataFormatErrorString);
                    }
                    _AccountCodeInfo.Add(_MultipartAccountCode);
                }
                // Reset here, and on each error path above, clears the shared scope after this
                // transaction, even though this method applied no settings of its own.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();

                return _AccountCodeInfo;
            }
            else
            {
                // On execution failure the generic TransactionExecutionErrorString becomes the
                // exception message, while WarningMessage goes to LastError.
                this.TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException _IceLibException = new IceLibException(this.TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                this.TransactionClient.LastError = transactionData.WarningMessage;
                throw _IceLibException;
            }
        }

        /// <summary>
        /// Unlike the viewers query, no Guard check runs here, so a null individualId is sent as a
        /// parameter with no value instead of being rejected.
        /// </summary>
        public Collection<MultipartAccountCode> GetIndividualMultipartAccountCodes(
            string individualId
        )
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Tracker.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {
                    return GetIndividualMultipartAccountCodesImpl(individualId);
                }
                catch (Exception e)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }
        #endregion
        /// <summary>
        /// Asynchronous form of the account code query. Only task setup runs on the calling thread,
        /// and no argument check runs before the task is handed off.
        /// </summary>
        public void GetIndividualMultipartAccountCodesAsync(
            string individualId
            , EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCode>> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Tracker.status("Invoked.");

                try
                {

                    // This overload of AsyncTrackerUserState takes a single string together with
                    // the task id, callback and userState.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(individualId, taskId, completedCallback, userState);
                    // The perform step runs the query for this state, and the completion step
                    // raises completedCallback with the resulting collection.
                    _AsyncTaskTracker.PerformTask(asyncState, GetIndividualMultipartAccountCodesAsyncPerformTask, GetIndividualMultipartAccountCodesAsyncCompleted);
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Tracker.exception(exception);
                    throw;
                }
            }
        }
    }
}
#endregion
