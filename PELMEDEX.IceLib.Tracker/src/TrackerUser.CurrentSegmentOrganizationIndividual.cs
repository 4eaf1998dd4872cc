/*
 * Looks up the segment, organization and individual identifiers for a call ID key and user ID by
 * running a stored-procedure transaction, either synchronously or through the async task tracker.
 * The synchronous path checks the arguments and calls the Impl method directly. The async path
 * creates a task id and packs the arguments into an AsyncTrackerUserState. It hands that state to
 * _AsyncTaskTracker with a perform step, which stores the Impl result in the state, and a
 * completed step, which raises the caller's callback from the state. The Impl method changes
 * settings on the shared TransactionClient scope and resets them before each return and each
 * exception it throws itself.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People;
using PELMEDEX.IceLib.Directories;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// This class contains API support for using the Tracker application.
    /// </summary>
    public partial class TrackerUser
    {
        #region TrackerUser - Private Methods
        /// <summary>
        /// Completion handler for the organization delete operation: it forwards only the
        /// exception, cancellation flag and user state held in asyncState to _CompletedCallback as
        /// plain AsyncCompletedEventArgs, with no result value.
        /// </summary>
        private void DeleteOrganizationAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            // The session and task id scopes tag any trace output written while the callback runs,
            // so it can be matched to the call that started the task.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs ea = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, ea, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds a transaction with two input and three output parameters and executes it. It then
        /// reads the outputs from rows 2, 3 and 4 of the first result table, where column 2 holds a
        /// type code and column 3 the value. It throws IceLibException with DataFormatErrorString
        /// if the table is too short, or with TransactionExecutionErrorString if execution fails,
        /// and sets TransactionClient.LastError in both cases.
        /// </summary>
        private SegmentOrganizationIndividualDetails GetCurrentSegmentOrganizationIndividualImpl(string callIdKey, string ICUserId)
        {
            TransactionData transactionData = new TransactionData();

            transactionData.ProcedureName = "GetCurSegOrgIndiv";
            transactionData.TransactionName = "spintx_GetCurSegOrgIndiv";

            // Each scope setting is overridden only while it still equals its default, so a value
            // a caller set beforehand is kept. For example, a RowLimit of 50 stays 50, while the
            // default becomes 0. The changes stay on the shared scope until Reset is called below.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }

            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }

            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // Parameters are positional, so the order callIdKey, ICUserId, then the three outputs
            // must match the procedure. The null checks leave Value unset, though both public
            // entry points reject null before reaching here.
            TransactionParameter tParam1 = new TransactionParameter();
            tParam1.Type = ParameterType.In;
            if (callIdKey != null)
                tParam1.Value = callIdKey.ToString();
            tParam1.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParam1);

            TransactionParameter tParam2 = new TransactionParameter();
            tParam2.Type = ParameterType.In;
            if (ICUserId != null)
                tParam2.Value = ICUserId.ToString();
            tParam2.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParam2);

            // These three outputs are read back below from rows 2, 3 and 4 of the first result
            // table, in the order segment, organization, individual.
            TransactionParameter tParam3 = new TransactionParameter();
            tParam3.Type = ParameterType.Out;
            tParam3.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParam3);

            TransactionParameter tParam4 = new TransactionParameter();
            tParam4.Type = ParameterType.Out;
            tParam4.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParam4);

            TransactionParameter tParam5 = new TransactionParameter();
            tParam5.Type = ParameterType.Out;
            tParam5.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParam5);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { transactionData.TransactionName, transactionData.ToString() });

            // Execute takes transactionData by ref, so ResultSet and WarningMessage are read from
            // whatever instance it leaves there. A false result skips to the failure path at the
            // end of the method.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Starting from string.Empty means an output that comes back NULL or blank becomes
                // an empty string in the returned details, never null.
                string segmentId = string.Empty;
                string organizationId = string.Empty;
                string individualId = string.Empty;


                // Row index 2 exists only when the count is above 2. A two-row table (indexes 0
                // and 1) takes the error branch.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Column 2 is parsed as a number and compared with StringNull to detect a NULL
                    // output. If its text is not numeric, Convert.ToInt64 throws and that
                    // exception propagates to the caller.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull) // Result Type is NULL
                    {
                        TraceTopics.Tracker.note("segmentId:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        segmentId = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        TraceTopics.Tracker.note("segmentId:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}", new object[] { segmentId });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for segmentId (transactionData.ResultSet.Tables[0].Rows[2][3])");
                    }
                }
                else
                {
                    // The scope is reset before throwing so the overrides made above do not carry
                    // over to the next transaction that uses the shared scope.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    // LastError records the actual row count, while the exception itself carries
                    // only the generic DataFormatErrorString.
                    TransactionClient.LastError = "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Same NULL, value or blank handling as for segmentId, applied to row 3. It needs
                // a count above 3, so a three-row table throws here after segmentId has been read.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull) // Result Type is NULL
                    {
                        TraceTopics.Tracker.note("organizationId:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        organizationId = transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
                        TraceTopics.Tracker.note("organizationId:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}", new object[] { organizationId });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for organizationId (transactionData.ResultSet.Tables[0].Rows[3][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    TransactionClient.LastError = "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }


                // Row 4 holds individualId and needs at least five rows. This is the last check,
                // so a five-row table passes all three.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.StringNull) // Result Type is NULL
                    {
                        TraceTopics.Tracker.note("individualId:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        individualId = transactionData.ResultSet.Tables[0].Rows[4][3].ToString();
                        TraceTopics.Tracker.note("individualId:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", new object[] { individualId });
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for individualId (transactionData.ResultSet.Tables[0].Rows[4][3])");
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Success path: the scope overrides are cleared before returning, just as on the
                // error paths.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The constructor takes the identifiers in the order segment, organization,
                // individual, matching rows 2, 3 and 4.
                return new SegmentOrganizationIndividualDetails(segmentId, organizationId, individualId); ;
            }
            // Reached only when Execute returned false. The transaction's WarningMessage goes to
            // the trace and LastError, and the thrown exception keeps the generic execution error
            // text.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            IceLibException iceLibException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { transactionData.WarningMessage });
            TransactionClient.LastError = transactionData.WarningMessage;
            throw iceLibException;
        }
        #endregion
        #region TrackerUser - Public Methods
        /// <summary>
        /// Gets the current segment, organization, and individual identifiers based on the specified 
        /// call ID key and user ID of the current call.
        /// </summary>
        /// <param name="callIdKey">The current call ID key.</param>
        /// <param name="ICUserId">The current user ID.</param>
        public SegmentOrganizationIndividualDetails GetCurrentSegmentOrganizationIndividual(string callIdKey, string ICUserId)
        {
            // Any exception, whether from the argument guards or from Impl, is traced and rethrown
            // with throw; so its original stack trace is kept.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The guards run before Impl, so a null argument throws before any transaction
                    // scope setting is changed.
                    Guard.ArgumentNotNull(callIdKey, "callIdKey");
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");
                    return GetCurrentSegmentOrganizationIndividualImpl(callIdKey, ICUserId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the current segment, organization, and individual identifiers based on the specified 
        /// call ID key and user ID of the current call.
        /// </summary>
        /// <param name="callIdKey">The current call ID key.</param>
        /// <param name="ICUserId">The current user ID.</param>
        /// <param name="completedCallback">The <see cref="System.EventHandler{T}"/>, called when the 
        /// operation completes.</param>
        /// <param name="userState">The item to be passed back to the 
        /// <paramref name="completedCallback" /> method.</param>
        public void GetCurrentSegmentOrganizationIndividualAsync(string callIdKey, string ICUserId,
            EventHandler<GetCurrentSegmentOrganizationIndividualCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes so that the Invoked message and all
            // later steps carry the same id that is stored in asyncState.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    Guard.ArgumentNotNull(callIdKey, "callIdKey");
                    Guard.ArgumentNotNull(ICUserId, "ICUserId");

                    // The two strings are stored as _StringValue and _StringValue2. The perform
                    // step passes them back to Impl in that order, as callIdKey then ICUserId.
                    AsyncTrackerUserState asyncState = new AsyncTrackerUserState(
                        callIdKey, ICUserId,
                        taskId, completedCallback, userState);

                    // The tracker receives the state, the perform step that runs the lookup and
                    // the completed step that raises the callback. Only exceptions thrown while
                    // arguments are checked or the task is queued reach the catch below.
                    _AsyncTaskTracker.PerformTask(asyncState,
                        GetCurrentSegmentOrganizationIndividualAsyncPerformTask,
                        GetCurrentSegmentOrganizationIndividualAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs Impl with the arguments stored in the state and saves the result in
        /// _SegmentOrganizationIndividualDetailsReturn for the completed step. If Impl throws, the
        /// exception is traced and rethrown and the result field is not assigned.
        /// </summary>
        private void GetCurrentSegmentOrganizationIndividualAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The order _StringValue then _StringValue2 must match Impl's parameters,
                    // callIdKey then ICUserId.
                    asyncState._SegmentOrganizationIndividualDetailsReturn = GetCurrentSegmentOrganizationIndividualImpl(asyncState._StringValue, asyncState._StringValue2);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completed event args from the state: the stored result, Exception, Cancelled
        /// and UserState. When the perform step threw, the result passed here is whatever the field
        /// held, because Impl never assigned it.
        /// </summary>
        private void GetCurrentSegmentOrganizationIndividualAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetCurrentSegmentOrganizationIndividualCompletedEventArgs eventArgs = new GetCurrentSegmentOrganizationIndividualCompletedEventArgs(
                    asyncState._SegmentOrganizationIndividualDetailsReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // The callback is taken from
                // _GetCurrentSegmentOrganizationIndividualCompletedCallback, not from the
                // _CompletedCallback field used by the delete handler above.
                EventHelper.SafeRaise(asyncState._GetCurrentSegmentOrganizationIndividualCompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }

        #endregion    
    }
}
