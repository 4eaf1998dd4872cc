/*
 * Adds or updates one tracker attribute for either a location or an organization by running a
 * stored-procedure transaction through TransactionClient and reading its output rows back. Each
 * public synchronous method checks its argument and hands off to a private Impl method. That
 * method fills a TransactionData with four input and two output parameters, adjusts the shared
 * TransactionSettingsTransactionScope, executes, and parses the result table. The Async variants
 * validate on the calling thread, then pass an AsyncTrackerUserState to _AsyncTaskTracker along
 * with a work method that stores the Impl result in that state and a completion method that raises
 * the caller's callback. The location and organization paths differ only in their procedure and
 * transaction names.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Tracker
{
    //! This class allows a user to manage Trackers.
    /*!
      This class provides access to the Tracker system.
      It can be used to manage the attributes on Trackers.
    */
    public partial class TrackerUser
    {
        #region AddUpdateLocationTrackerAttribute

        /// <summary>
        /// Adds or updates a location tracker attribute for the entity identified by the attribute's entity id.
        /// </summary>
        /// <param name="trackerAttribute">TrackerAttribute to be added or updated.</param>
        /// <returns>true if the attribute was added; otherwise false.</returns>
        public bool AddUpdateLocationTrackerAttribute(TrackerAttribute trackerAttribute)
        {
            // Both using scopes tag every trace line written inside, including the lines from the
            // Impl call, with the session id and the Tracker topic, and both close even when an
            // exception leaves the block.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null attribute throws here, before any transaction setting is touched, so
                    // the shared scope stays as the caller left it.
                    Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");

                    return AddUpdateLocationTrackerAttributeImpl(trackerAttribute);
                }
                catch (Exception e)
                {
                    // The exception is logged, then rethrown unchanged with a plain throw. Callers
                    // therefore see the original type and stack trace, whether it came from the
                    // guard, the transaction client or the success-code check.
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true only when the procedure reports the attribute as newly added. An update, or
        /// a wasAdded output that comes back null or empty, gives false. A failed execute, a result
        /// table with too few rows or a status code rejected by CheckSuccessCodeAndThrowIfError
        /// ends in an exception, and the scope settings are reset on each of those paths before the
        /// throw.
        /// </summary>
        private bool AddUpdateLocationTrackerAttributeImpl(TrackerAttribute locationTrackerAttribute)
        {
            bool wasAdded;
            long successCode;

            // ProcedureName and TransactionName together pick the server-side procedure, and the
            // parameter list built below must match its signature position by position.
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertUpdateLocAttribute";
            transactionData.TransactionName = "spintx_ins_upd_LocAttribute";

            // Each setting is overwritten only while it still equals its library default, so a
            // value the caller placed on the shared scope beforehand wins. Every exit below calls
            // Reset, so these changes do not carry over into the next transaction.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // A null property is sent as the matching Null data type with no Value, and a non-null
            // one as its ToString text. For example, an entity id goes out as String with its
            // text, and a null Version goes out as IntegerNull with nothing set.
            TransactionParameter transactionParameterCStUpParmEntId = new TransactionParameter();
            transactionParameterCStUpParmEntId.Type = ParameterType.In;
            if (locationTrackerAttribute.TrackerEntityId == null)
            {
                transactionParameterCStUpParmEntId.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameterCStUpParmEntId.DataType = ParameterDataType.String;
                transactionParameterCStUpParmEntId.Value = locationTrackerAttribute.TrackerEntityId.ToString();
            }
            // Parameter order matters because results are read back by row index: the four inputs
            // must stay at indexes zero to three, ahead of the two outputs.
            transactionData.Parameters.Add(transactionParameterCStUpParmEntId);

            TransactionParameter transactionParameterCStUpParmAttrTypeId = new TransactionParameter();
            transactionParameterCStUpParmAttrTypeId.Type = ParameterType.In;
            if (locationTrackerAttribute.TrackerAttributeTypeId == null)
            {
                transactionParameterCStUpParmAttrTypeId.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                transactionParameterCStUpParmAttrTypeId.DataType = ParameterDataType.Integer;
                // An attribute type id of 7 is sent as data type Integer with Value "7"; the
                // number always travels as text.
                transactionParameterCStUpParmAttrTypeId.Value = locationTrackerAttribute.TrackerAttributeTypeId.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmAttrTypeId);

            TransactionParameter transactionParameterCStUpParmValue = new TransactionParameter();
            transactionParameterCStUpParmValue.Type = ParameterType.In;
            if (locationTrackerAttribute.Value == null)
            {
                transactionParameterCStUpParmValue.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameterCStUpParmValue.DataType = ParameterDataType.String;
                transactionParameterCStUpParmValue.Value = locationTrackerAttribute.Value.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmValue);

            TransactionParameter transactionParameterCStUpParmVersion = new TransactionParameter();
            transactionParameterCStUpParmVersion.Type = ParameterType.In;
            if (locationTrackerAttribute.Version == null)
            {
                transactionParameterCStUpParmVersion.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                transactionParameterCStUpParmVersion.DataType = ParameterDataType.Integer;
                transactionParameterCStUpParmVersion.Value = locationTrackerAttribute.Version.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmVersion);

            // The wasAdded output is declared as String, and its value is later read from result
            // row 4 and compared with the text "1".
            TransactionParameter transactionParameterCStUpParmWasAdded = new TransactionParameter();
            transactionParameterCStUpParmWasAdded.Type = ParameterType.Out;
            transactionParameterCStUpParmWasAdded.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterCStUpParmWasAdded);

            // The last output carries the procedure's status code. It is read from result row 5
            // and passed to CheckSuccessCodeAndThrowIfError.
            TransactionParameter transactionParameterCError = new TransactionParameter();
            transactionParameterCError.Type = ParameterType.Out;
            transactionParameterCError.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameterCError);

            // transactionData.ToString() is evaluated as an argument before the call, so the full
            // dump is built even when verbose output is not recorded.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // Execute takes the data by ref, so ResultSet and WarningMessage are read from this
            // variable afterwards. A false return sends control to the execution-error branch.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // Starting at false means a null or empty wasAdded output still yields a defined
                // result of false.
                wasAdded = false;
                // The result table must reach index 4. With four rows or fewer, this branch's else
                // throws. With exactly five rows, this check passes but the status check below
                // throws.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // Column 2 is compared with the IntegerNull data-type code. On a match the
                    // output is treated as null and only logged, and wasAdded stays false.
                    if ((Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString())) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                        {
                            // Only the exact text "1" counts as added; "0", "true" or any other
                            // non-empty text gives false.
                            wasAdded = ((transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false);
                            TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", wasAdded);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for wasAdded (transactionData.ResultSet.Tables[0].Rows[4][3])");
                        }
                    }
                }
                else
                {
                    // Reset runs before the throw so the settings changed above are not left on
                    // the shared scope. LastError keeps the detailed row-count text, while the
                    // exception carries only the generic DataFormatErrorString.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // The status code sits at row index 5, so at least six rows are needed to get past
                // this check.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    if ((Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString())) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                        {
                            // Text in the cell that is not a whole number makes Convert.ToInt64
                            // throw a FormatException, which reaches the public wrapper's catch.
                            successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", successCode);
                            // Reset comes before the success-code check because that check may
                            // throw, and the scope must already be restored by then. On the normal
                            // path a second Reset follows before the return.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);
                        
                        }
                        else
                        {
                            // A missing status code is only logged: no check runs, and the method
                            // goes on to return wasAdded.
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");
                        }
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // This is the normal exit, which returns wasAdded as read from row 4, or false
                // when that output was null or empty.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return wasAdded;
            }
            else
            {
                // The server's WarningMessage is only traced and stored in LastError; the thrown
                // exception carries the fixed TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException err = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw err;
            }
        }

        /// <summary>
        /// Starts the location add-or-update without waiting for it. The boolean result, any
        /// exception and userState reach completedCallback through AddUpdateCompletedEventArgs.
        /// </summary>
        public void AddUpdateLocationTrackerAttributeAsync(TrackerAttribute trackerAttribute, EventHandler<AddUpdateCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is drawn first so that this call's trace lines and the later work and
            // completion steps, which reopen the scope from asyncState.TaskId, all share one id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument throws synchronously to the caller here, so no task is
                    // queued and completedCallback is not raised for that call.
                    Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");

                    asyncState = new AsyncTrackerUserState(trackerAttribute, taskId, completedCallback, userState);
                    // PerformTask receives the shared state plus two delegates: the work step,
                    // which fills _BoolReturn, and the completion step, which reads it back and
                    // raises the callback.
                    _AsyncTaskTracker.PerformTask(asyncState, AddUpdateLocationTrackerAttributeAsyncPerformTask, AddUpdateLocationTrackerAttributeAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the same Impl as the synchronous call, so settings, parsing and exceptions behave
        /// the same way. The trace scopes are reopened here because this step runs outside the
        /// caller's using blocks.
        /// </summary>
        private void AddUpdateLocationTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The result lives only on the state object; the completion step reads it from
                    // _BoolReturn rather than from any return value.
                    asyncState._BoolReturn = AddUpdateLocationTrackerAttributeImpl(asyncState._TrackerAttribute);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // When the Impl throws, _BoolReturn is not assigned by this step, and the
                    // exception is rethrown after logging.
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion arguments from the state object. These are the result stored by
        /// the work step plus the state's Exception, Cancelled and UserState, and they go to the
        /// caller's handler with this instance as sender.
        /// </summary>
        private void AddUpdateLocationTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AddUpdateCompletedEventArgs args = new AddUpdateCompletedEventArgs(
                    asyncState._BoolReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                // The callback stored in the state at creation is the one raised, through
                // EventHelper.SafeRaise with the Tracker topic for its tracing.
                EventHelper.SafeRaise(asyncState._AddUpdateCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion

        #region AddUpdateOrganizationTrackerAttribute

        /// <summary>
        /// Adds or updates an organization tracker attribute for the entity identified by the attribute's entity id.
        /// </summary>
        /// <param name="trackerAttribute">TrackerAttribute to be added or updated.</param>
        /// <returns>true if the attribute was added; otherwise false.</returns>
        public bool AddUpdateOrganizationTrackerAttribute(TrackerAttribute trackerAttribute)
        {
            // Uses the same trace scoping, guard and logging as the location entry point; only the
            // Impl it calls differs.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null attribute throws here, before the shared transaction scope is
                    // changed.
                    Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");

                    return AddUpdateOrganizationTrackerAttributeImpl(trackerAttribute);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Mirrors the location Impl step for step except for ProcedureName and TransactionName.
        /// Keep the two in line when changing parameter order or parsing, since both read rows 4
        /// and 5 by fixed index.
        /// </summary>
        private bool AddUpdateOrganizationTrackerAttributeImpl(TrackerAttribute organizationTrackerAttribute)
        {
            bool wasAdded;
            long successCode;

            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "InsertUpdateOrgAttribute";
            transactionData.TransactionName = "spintx_ins_upd_OrgAttribute";

            // As on the location path, only settings still at their defaults are replaced, and
            // every exit below resets the scope.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
            {
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            }
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
            {
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
            {
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            }
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
            {
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            }

            // The null handling matches the location path: the entity id and value go as String or
            // StringNull, and the attribute type id and version go as Integer or IntegerNull.
            TransactionParameter transactionParameterCStUpParmEntId = new TransactionParameter();
            transactionParameterCStUpParmEntId.Type = ParameterType.In;
            if (organizationTrackerAttribute.TrackerEntityId == null)
            {
                transactionParameterCStUpParmEntId.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameterCStUpParmEntId.DataType = ParameterDataType.String;
                transactionParameterCStUpParmEntId.Value = organizationTrackerAttribute.TrackerEntityId.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmEntId);

            TransactionParameter transactionParameterCStUpParmAttrTypeId = new TransactionParameter();
            transactionParameterCStUpParmAttrTypeId.Type = ParameterType.In;
            if (organizationTrackerAttribute.TrackerAttributeTypeId == null)
            {
                transactionParameterCStUpParmAttrTypeId.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                transactionParameterCStUpParmAttrTypeId.DataType = ParameterDataType.Integer;
                transactionParameterCStUpParmAttrTypeId.Value = organizationTrackerAttribute.TrackerAttributeTypeId.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmAttrTypeId);

            TransactionParameter transactionParameterCStUpParmValue = new TransactionParameter();
            transactionParameterCStUpParmValue.Type = ParameterType.In;
            if (organizationTrackerAttribute.Value == null)
            {
                transactionParameterCStUpParmValue.DataType = ParameterDataType.StringNull;
            }
            else
            {
                transactionParameterCStUpParmValue.DataType = ParameterDataType.String;
                transactionParameterCStUpParmValue.Value = organizationTrackerAttribute.Value.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmValue);

            TransactionParameter transactionParameterCStUpParmVersion = new TransactionParameter();
            transactionParameterCStUpParmVersion.Type = ParameterType.In;
            if (organizationTrackerAttribute.Version == null)
            {
                transactionParameterCStUpParmVersion.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                transactionParameterCStUpParmVersion.DataType = ParameterDataType.Integer;
                transactionParameterCStUpParmVersion.Value = organizationTrackerAttribute.Version.ToString();
            }
            transactionData.Parameters.Add(transactionParameterCStUpParmVersion);

            // Outputs follow the inputs, so this wasAdded output sits at row index 4 and the
            // status output at index 5.
            TransactionParameter transactionParameterCStUpParmWasAdded = new TransactionParameter();
            transactionParameterCStUpParmWasAdded.Type = ParameterType.Out;
            transactionParameterCStUpParmWasAdded.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(transactionParameterCStUpParmWasAdded);

            TransactionParameter transactionParameterCError = new TransactionParameter();
            transactionParameterCError.Type = ParameterType.Out;
            transactionParameterCError.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(transactionParameterCError);

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());
            // A false return from Execute skips all parsing and goes to the branch that throws
            // with TransactionExecutionErrorString.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                wasAdded = false;
                // Four rows or fewer means the wasAdded row is missing, and the else branch resets
                // the scope and throws a data-format error.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 4)
                {
                    // A match against the IntegerNull code marks the output as null, so wasAdded
                    // keeps its initial false.
                    if ((Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[4][2].ToString())) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[4][3].ToString().Length > 0)
                        {
                            // Only "1" gives true; any other non-empty text gives false.
                            wasAdded = ((transactionData.ResultSet.Tables[0].Rows[4][3].ToString() == "1") ? true : false);
                            TraceTopics.Tracker.note("wasAdded:  transactionData.ResultSet.Tables[0].Rows[4][3] = {}", wasAdded);
                        }
                        else
                        {
                            TraceTopics.Tracker.note("No Value Returned for wasAdded (transactionData.ResultSet.Tables[0].Rows[4][3])");
                        }
                    }
                }
                else
                {
                    // Resetting before the throw keeps this call's setting changes off the shared
                    // scope for the next transaction.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (4) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Fewer than six rows means no status row, which throws after a reset even though
                // wasAdded was already read.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 5)
                {
                    if ((Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][2].ToString())) == (long)ParameterDataType.IntegerNull)
                    {
                        TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = NULL");
                    }
                    else
                    {
                        if (transactionData.ResultSet.Tables[0].Rows[5][3].ToString().Length > 0)
                        {
                            // A cell holding text that is not a whole number throws a
                            // FormatException from Convert.ToInt64.
                            successCode = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[5][3]);
                            TraceTopics.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[5][3] = {}", successCode);
                            // The scope is restored before CheckSuccessCodeAndThrowIfError, since
                            // that call may throw for an error code.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, successCode);

                        }
                        else
                        {
                            // An empty status value skips the success-code check entirely.
                            TraceTopics.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[5][3])");
                        }
                    }
                }
                else
                {
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);
                    TransactionClient.LastError = "Row index (5) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // A successful run ends here with the scope reset and wasAdded returned.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return wasAdded;
            }
            else
            {
                // The warning text from the server goes to the trace and LastError, not into the
                // exception message.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                IceLibException err = new IceLibException(TransactionClient.TransactionExecutionErrorString);
                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);
                TransactionClient.LastError = transactionData.WarningMessage;
                throw err;
            }
        }

        /// <summary>
        /// Starts the organization add-or-update without waiting for it. It follows the same flow
        /// as the location async method but with the organization work and completion steps.
        /// </summary>
        public void AddUpdateOrganizationTrackerAttributeAsync(TrackerAttribute trackerAttribute, EventHandler<AddUpdateCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncTrackerUserState asyncState;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // A null argument throws to the caller before any task is created.
                    Guard.ArgumentNotNull(trackerAttribute, "trackerAttribute");

                    asyncState = new AsyncTrackerUserState(trackerAttribute, taskId, completedCallback, userState);
                    // Pairs the organization work and completion steps with the state that carries
                    // the attribute, task id, callback and user state.
                    _AsyncTaskTracker.PerformTask(asyncState, AddUpdateOrganizationTrackerAttributeAsyncPerformTask, AddUpdateOrganizationTrackerAttributeAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the organization Impl on behalf of the async call under the task's trace id.
        /// </summary>
        private void AddUpdateOrganizationTrackerAttributeAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // The Impl result is kept in _BoolReturn for the completion step to read.
                    asyncState._BoolReturn = AddUpdateOrganizationTrackerAttributeImpl(asyncState._TrackerAttribute);
                }
                catch (Exception e)
                {
                    TraceTopics.Tracker.exception(e);
                    // The exception is rethrown after logging, and the completion step reports the
                    // state's Exception value to the callback.
                    throw;
                }
            }
        }

        /// <summary>
        /// Packs the stored result, Exception, Cancelled and UserState into
        /// AddUpdateCompletedEventArgs for the caller's callback.
        /// </summary>
        private void AddUpdateOrganizationTrackerAttributeAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AddUpdateCompletedEventArgs args = new AddUpdateCompletedEventArgs(
                    asyncState._BoolReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                // The callback is raised with this instance as sender, using the same helper and
                // trace topic as the location path.
                EventHelper.SafeRaise(asyncState._AddUpdateCompletedCallback, this, args, TraceTopics.Tracker);
            }
        }

        #endregion
    }
}
