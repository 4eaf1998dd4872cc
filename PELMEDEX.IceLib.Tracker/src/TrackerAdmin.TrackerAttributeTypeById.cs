/*
 * Fetches one tracker attribute type by its numeric id through a named server transaction and maps
 * the returned output values onto a new TrackerAttributeType. GetTrackerAttributeTypeByIdImpl does
 * the work: it builds one In and seven Out parameters, runs TransactionClient.Execute, then reads
 * result rows 1 through 7 of the first table. It throws IceLibException when a row is missing or
 * execution fails. GetTrackerAttributeTypeById calls it directly inside session and trace scopes.
 * The async variant wraps the id and callback in an AsyncTrackerAdminState and hands two delegates
 * to _AsyncTaskTracker: PerformTask runs the same Impl and stores the result on the state, and
 * Completed raises the callback with it. TransactionClient's transaction-scope settings are reset
 * before the Impl returns or throws its own exceptions, and LastError is set on its failure paths.
 */
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;
using TransactionParameter = PELMEDEX.IceLib.Data.TransactionBuilder.TransactionParameter;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// TrackerAdmin manages tracker settings and configuration.
    /// </summary>
    ///
    public partial class TrackerAdmin
    {
        /// <summary>
        /// Builds the transaction request, executes it and turns rows of the first result table
        /// into properties. Row n, for n from 1 to 7, must exist or the method throws. In each row,
        /// column 2 is compared with a null marker and column 3 holds the value. A property stays
        /// null when its row reports the null marker or an empty value, so callers must expect null
        /// in any field of the returned object.
        /// </summary>
        private PELMEDEX.IceLib.Tracker.TrackerAttributeType GetTrackerAttributeTypeByIdImpl(Int64 id)
        {
            // setup transaction data and error handling
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetAttributeTypeById";
            transactionData.TransactionName = "spintx_get_AttributeType_by_id";
            TransactionParameter tParameter;
            // Logged before any parameter is added, so the traced data shows the procedure and
            // transaction names but an empty parameter list.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName,
                transactionData.ToString());

            // The only input parameter: the id travels as its decimal string with Integer data
            // type, so an id of 42 is sent as "42".
            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.In;
            tParameter.Value = id.ToString();
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            // Output parameters carry only a direction and a data type. Their order is Integer,
            // String, String, then four Integers, which matches the types read back from rows 1
            // through 7 below. Adding, removing or reordering one means changing the row indexes
            // and null markers as well.
            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            tParameter = new TransactionParameter();
            tParameter.Type = ParameterType.Out;
            tParameter.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(tParameter);

            // Execute takes transactionData by ref, so after this call transactionData holds the result
            // set and warning message produced by the transaction.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");
                // Built empty, and each block below fills one property. A missing row aborts with
                // an exception, so the return below is reached only after all seven blocks ran.
                Tracker.TrackerAttributeType trackerAttributeType = new Tracker.TrackerAttributeType();
                // Fill Id output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 1)
                {
                    // This block requires at least two rows because row 1 is read. The property is
                    // cleared first, so the null-marker branch and the empty-value branch both
                    // leave it null.
                    trackerAttributeType.Id = null;
                    // Column 2 is parsed as a number and compared with IntegerNull. A non-numeric
                    // cell makes Convert.ToInt64 throw FormatException out of this method.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[1][3].ToString().Length > 0)
                    {
                        // Convert.ToInt64 works on the cell object itself. The length check above
                        // has already excluded an empty string, which would not parse.
                        trackerAttributeType.Id = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[1][3]);
                        TraceTopics.Tracker.note("trackerAttributeType.Id:  transactionData.ResultSet.Tables[0].Rows[1][3] = {}",
                            trackerAttributeType.Id );
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.Id (transactionData.ResultSet.Tables[0].Rows[1][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    // Each format error follows the same order: reset the scope, log, record a
                    // detailed message in LastError, then throw. With a single row, Count is 1, so
                    // this branch runs and LastError reads "Row index (1) out of range ... Row
                    // count is 1."
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (1) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    // The exception text is the generic data-format string. Callers that need the
                    // row detail read TransactionClient.LastError.
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill varchar spTracker_Name output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 2)
                {
                    // Row 2 needs a Count of at least 3. Unlike the Id block, the null check
                    // compares against StringNull, which fits the String output parameter in the
                    // same position.
                    trackerAttributeType.Name = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[2][2].ToString()) == (long)ParameterDataType.StringNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[2][3].ToString().Length > 0)
                    {
                        // Taken as the cell's string form, with no trimming or parsing.
                        trackerAttributeType.Name = transactionData.ResultSet.Tables[0].Rows[2][3].ToString();
                        TraceTopics.Tracker.note("trackerAttributeType.Name:  transactionData.ResultSet.Tables[0].Rows[2][3] = {}",
                            trackerAttributeType.Name);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.Name (transactionData.ResultSet.Tables[0].Rows[2][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    // Reached when the table has exactly two rows, after Id has already been
                    // filled into the object that is now discarded.
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (2) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill varchar spTracker_LegalValues output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 3)
                {
                    // Row 3 needs a Count of at least 4 and is also checked against StringNull.
                    trackerAttributeType.LegalValues = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[3][2].ToString()) == (long)ParameterDataType.StringNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.LegalValues:  transactionData.ResultSet.Tables[0].Rows[3][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[3][3].ToString().Length > 0)
                    {
                        // The raw string is stored in InternalLegalValues, and the log that
                        // follows reports the LegalValues property.
                        trackerAttributeType.InternalLegalValues =
                            transactionData.ResultSet.Tables[0].Rows[3][3].ToString();
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.LegalValues:  transactionData.ResultSet.Tables[0].Rows[3][3] = {}",
                            trackerAttributeType.LegalValues);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.LegalValues (transactionData.ResultSet.Tables[0].Rows[3][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (3) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill tpTracker_bShowIfEmpty output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // Row 4 needs a Count of at least 5. With four rows (indexes 0 to 3), Id, Name
                    // and LegalValues are filled, then this check fails and the else branch throws
                    // with "Row count is 4."
                    trackerAttributeType.ShowIfEmpty = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.bShowIfEmpty:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                    {
                        // Only the exact text "1" yields true, while "0", "2" or "True" all yield
                        // false. Empty text never gets here because of the length check.
                        trackerAttributeType.ShowIfEmpty = (transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false;
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.bShowIfEmpty:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}",
                            trackerAttributeType.ShowIfEmpty);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.bShowIfEmpty (transactionData.ResultSet.Tables[0].Rows[4][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill tnAppliesTo output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    // Row 5 needs a Count of at least 6 and uses the integer null marker.
                    trackerAttributeType.AppliesTo = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.nAppliesTo:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                    {
                        // The numeric cell is parsed to Int64 and passed to ConvertToAppliesTo,
                        // whose return value is stored in AppliesTo.
                        trackerAttributeType.AppliesTo = ConvertToAppliesTo(Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]));
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.nAppliesTo:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}",
                            trackerAttributeType.AppliesTo);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.nAppliesTo (transactionData.ResultSet.Tables[0].Rows[5][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill tnAdminEditable output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    // Row 6 needs a Count of at least 7.
                    trackerAttributeType.AdminEditable = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                    {
                        // AdminEditable keeps the raw Int64, unlike ShowIfEmpty, which is reduced
                        // to a boolean.
                        trackerAttributeType.AdminEditable = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][3]);
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.AdminEditable:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}",
                            trackerAttributeType.AdminEditable);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.AdminEditable (transactionData.ResultSet.Tables[0].Rows[6][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fill tnVersion output
                if (transactionData.ResultSet.Tables[0].Rows.Count > 7)
                {
                    // Row 7 is the last one read, so a successful call needs at least eight rows
                    // (indexes 0 to 7). Row 0 is never read by this method.
                    trackerAttributeType.Version = null;
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][2].ToString()) == (long)ParameterDataType.IntegerNull)
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.Version:  transactionData.ResultSet.Tables[0].Rows[7][3] = NULL");
                    else if (transactionData.ResultSet.Tables[0].Rows[7][3].ToString().Length > 0)
                    {
                        trackerAttributeType.Version = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[7][3]);
                        TraceTopics.Tracker.note(
                            "trackerAttributeType.Version:  transactionData.ResultSet.Tables[0].Rows[7][3] = {}",
                            trackerAttributeType.Version);
                    }
                    else
                        TraceTopics.Tracker.note(
                            "No Value Returned for trackerAttributeType.Version (transactionData.ResultSet.Tables[0].Rows[7][3])");
                }
                else
                {
                    // the result set was junk, reset the transaction settings and throw an exception
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note(
                        "Error Details:  Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.",
                        transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError =
                        "Row index (7) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " +
                        transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The reset also runs on the success path, so the transaction settings are cleared
                // before the caller receives the object.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return trackerAttributeType;
            }
            else
            {
                // Execute returned false. The reset runs here as well, matching the other exit
                // paths of this method.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                // The exception carries the generic execution error string; the message
                // returned by the stored procedure is kept in TransactionClient.LastError.
                IceLibException iException = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                // The warning is logged and copied to LastError before the throw, so the message
                // is already in place when the exception reaches the caller.
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",
                    transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw iException;
            }
        }

        /// <summary>
        /// Retrieves the tracker attribute type by id.
        /// </summary>
        /// <param name="id">The id of the tracker attribute type to retrieve.</param>
        /// <returns>The tracker attribute type.</returns>
        ///
        public TrackerAttributeType GetTrackerAttributeTypeById(Int64 id)
        {
            // The session id and then the trace scope are set up for the duration of the call.
            // They are disposed in reverse order whether the call returns or throws.
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Tracker.scope())
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Runs on the calling thread and returns the Impl result directly.
                        return GetTrackerAttributeTypeByIdImpl(id);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        // A bare throw rethrows the same exception with its original stack trace
                        // after tracing it, so IceLibException and every other type reach the
                        // caller unchanged.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Initiates an asynchronous request to get a tracker attribute type by id.
        /// </summary>
        /// <param name="id">The tracker attribute type id.</param>
        /// <param name="completedCallback">The callback to invoke when the operation has completed.</param>
        /// <param name="userState">The user state.</param>
        public void GetTrackerAttributeTypeByIdAsync(Int64 id, EventHandler<QueryResultCompletedEventArgs<TrackerAttributeType>> completedCallback, Object userState)
        {
            // The task id is taken before any trace context is opened, so log lines here and in
            // the two handlers can carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Tracker.status("Invoked.");
                    try
                    {
                        // Packages the id with the task id, callback and user state. PerformTask
                        // later reads the id back from _LongValue.
                        AsyncTrackerAdminState asyncState = new AsyncTrackerAdminState(id, taskId, completedCallback, userState);
                        // PerformTask fetches the result and Completed delivers it. When and on
                        // which thread they run is decided by _AsyncTaskTracker.
                        _AsyncTaskTracker.PerformTask(asyncState, GetTrackerAttributeTypeByIdAsyncPerformTask, GetTrackerAttributeTypeByIdAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Tracker.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same Impl as the synchronous call, using the id stored in the state. The result
        /// goes into _TrackerAttributeTypeReturn for the completed handler. On failure that field
        /// is not assigned here, and the exception is traced and rethrown.
        /// </summary>
        private void GetTrackerAttributeTypeByIdAsyncPerformTask(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Tracker.scope())
                    {
                        TraceTopics.Tracker.status("Invoked.");
                        try
                        {
                            asyncState._TrackerAttributeTypeReturn = GetTrackerAttributeTypeByIdImpl(asyncState._LongValue);
                        }
                        catch (Exception e)
                        {
                            TraceTopics.Tracker.exception(e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the completion arguments from the result field, asyncState.Exception, Cancelled
        /// and UserState. The callback therefore sees whatever those hold after the task ran,
        /// including a result field that PerformTask never assigned when Impl threw.
        /// </summary>
        private void GetTrackerAttributeTypeByIdAsyncCompleted(AsyncTrackerAdminState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_Session))
            {
                using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    QueryResultCompletedEventArgs<TrackerAttributeType> eventArgs = new QueryResultCompletedEventArgs<TrackerAttributeType>(
                        asyncState._TrackerAttributeTypeReturn,
                        asyncState.Exception,
                        asyncState.Cancelled,
                        asyncState.UserState);
                    // SafeRaise receives the stored callback, this TrackerAdmin as sender, the
                    // event arguments and the Tracker trace topic.
                    EventHelper.SafeRaise(asyncState._QueryTrackerAttributeTypeCompletedCallback, this, eventArgs,
                        TraceTopics.Tracker);
                }
            }
        }
    }
}
