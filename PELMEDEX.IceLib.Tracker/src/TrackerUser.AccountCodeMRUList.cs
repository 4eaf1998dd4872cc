/*
 * Fetches a user's most recently used multipart account codes through a stored-procedure
 * transaction, both synchronously and through the async task tracker. The same file holds the
 * async worker and completion pair for the individual multipart account code query. The public
 * sync method and the MRU async worker both call one Impl method. That method sends one string
 * parameter, runs the transaction under a read-only scope, skips leading result sets and maps the
 * remaining rows into MultipartAccountCode objects. For async calls, AsyncTrackerUserState carries
 * the id in and the collection out: the worker fills _MultipartAccountCodeCollectionReturn, then
 * the completion method wraps it with the state's exception, cancel flag and user state and raises
 * the callback.
 */
using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerUser
    {
        #region GetIndividualMultipartAccountCodes

        /// <summary>
        /// Worker for the individual multipart account code query: it reads the id from
        /// _StringValue and stores the result on the state for the completion method to read, and
        /// any exception is logged and rethrown with its original stack.
        /// </summary>
        void GetIndividualMultipartAccountCodesAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    asyncState._MultipartAccountCodeCollectionReturn = GetIndividualMultipartAccountCodesImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: the result, the exception, the cancel flag and the caller's user state
        /// from the async state go into one event args object, which SafeRaise passes to the stored
        /// callback with the Tracker trace topic.
        /// </summary>
        void GetIndividualMultipartAccountCodesAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs =
                    new QueryCollectionResultCompletedEventArgs<MultipartAccountCode>(asyncState._MultipartAccountCodeCollectionReturn, asyncState.Exception, asyncState.Cancelled,
                        asyncState.UserState);

                EventHelper.SafeRaise(asyncState._IndividualMultipartAccountCodesCompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }

        /// <summary>
        /// Builds and runs the MRU transaction and returns one entry per data row after the first.
        /// A failed execution or a data result set index past the end resets the transaction scope,
        /// sets LastError and throws IceLibException.
        /// </summary>
        Collection<MultipartAccountCode> GetIndividualMultipartAccountCodeMRUListImpl(string individualId)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "GetICUserMultipartAccountCodeMRU";
            transactionData.TransactionName = "spintx_GetICUserMultipartAccountCodeMRU";
            TransactionParameter parameter = new TransactionParameter();
            parameter.Type = ParameterType.In;
            // When individualId is null, Value is left unassigned instead of being set explicitly.
            if (individualId != null)
                parameter.Value = individualId;
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);

            // The scope is changed only while ReadOnly still equals its default, so a non-default
            // value set beforehand is kept for this call.
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;

            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: " + Environment.NewLine + "{}",
                transactionData.TransactionName,
                transactionData);

            // Execute takes the data by ref, so the result sets are read from transactionData
            // after it returns; false sends control to the failure branch.
            if (TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Result Sets: ");

                var resultSetIndex = 0;

                // Skip result sets that are just row counts
                resultSetIndex++;
                // Result set 0 is always passed over. Index 1 is also skipped when it has one
                // column and its first cell parses to the RowCount marker, so with tables [counts,
                // marker, data] the rows are read from index 2.
                if ((transactionData.ResultSet.Tables[resultSetIndex].Rows.Count >= 1) && (transactionData.ResultSet.Tables[resultSetIndex].Columns.Count == 1) &&
                    long.Parse(transactionData.ResultSet.Tables[resultSetIndex].Rows[0][0].ToString()) == (long)ResultSetTypes.RowCount)
                {
                    TraceTopics.Tracker.note("Result set {} is a row count result set.  Skipping.", resultSetIndex);
                    resultSetIndex++;
                }

                // Checks that the chosen index names an existing table. With two tables and a
                // marker at index 1 the index becomes 2, equal to Count, so this throws, and the
                // message reports the count as 1 because it uses Count - 1.
                if (resultSetIndex >= transactionData.ResultSet.Tables.Count)
                {
                    // The scope is reset before throwing so that this call's read-only setting
                    // does not stay on the shared transaction scope.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing IceLibException.");
                    TraceTopics.Tracker.note(
                        "Error Details:  The current result set index ({}) is out of range for the number of result sets ({})" +
                        " contained in transactionData.ResultSet.Tables[].",
                        resultSetIndex,
                        transactionData.ResultSet.Tables.Count - 1);

                    // LastError keeps the detailed text, while the thrown exception carries only
                    // the generic DataFormatErrorString.
                    TransactionClient.LastError =
                        "The current result set index (" + resultSetIndex + ") is out of range for the number of result sets (" +
                        (transactionData.ResultSet.Tables.Count - 1) + ") contained in transactionData.ResultSet.Tables[].";

                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                var mostRecentList = new Collection<MultipartAccountCode>();
                // Starts at row 1, so row 0 of the result set is never turned into an entry. Each
                // later row adds one MultipartAccountCode read from the columns in the order of
                // GetIndividualMultipartAccountCodes: work item, account code, disposition,
                // external last name, first name and organization. With 4 rows the list holds 3
                // entries, and 0 or 1 rows give an empty list.
                for (var i = 1; i < transactionData.ResultSet.Tables[resultSetIndex].Rows.Count; i++)
                {
                    var row = transactionData.ResultSet.Tables[resultSetIndex].Rows[i];
                    var multipartAccountCode = new MultipartAccountCode
                    {
                        WorkItemId = row[0].ToString(),
                        AccountCode = row[1].ToString(),
                        DispositionDescription = row[2].ToString(),
                        ExternalIndividualLastName = row[3].ToString(),
                        ExternalIndividualFirstName = row[4].ToString(),
                        ExternalIndividualOrganizationName = row[5].ToString()
                    };
                    mostRecentList.Add(multipartAccountCode);
                }

                // The success path resets the scope too; every exit after Execute resets it before
                // returning or throwing.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return mostRecentList;
            }
            else
            {
                // On failure the transaction's WarningMessage goes to the log and to LastError,
                // and the exception itself carries only TransactionExecutionErrorString.
                TransactionClient.TransactionSettingsTransactionScope.Reset();

                var exception = new IceLibException(TransactionClient.TransactionExecutionErrorString);

                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}",
                    transactionData.WarningMessage);

                TransactionClient.LastError = transactionData.WarningMessage;
                throw exception;
            }
        }



        /// <summary>
        /// Synchronously gets multipart acccout code most recently used list for the user.
        /// </summary>
        /// <returns>MultipartAccountCodeCollection for user.</returns>
        public Collection<MultipartAccountCode> GetIndividualMultipartAccountCodeMRUList(string individualId)
        {
            // The sync path opens no task id context; exceptions from the Impl reach the caller
            // after being logged.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    return GetIndividualMultipartAccountCodeMRUListImpl(individualId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }



        /// <summary>
        /// Asynchronously gets multipart account code most recently used list for the user.
        /// </summary>
        /// <param name="individualId">The user to return the multipart account code most recently used list for.</param>
        public void GetIndividualMultipartAccountCodeMRUListAsync(string individualId, EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCode>> completedCallback, object userState)
        {
            // The task id is created before the trace scopes so that the Invoked line and any
            // logged error carry it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // individualId is stored on the state, and the worker reads it back as
                    // _StringValue.
                    var asyncState = new AsyncTrackerUserState(individualId, taskId, completedCallback, userState);

                    // The tracker is given the worker and the completion method. Exceptions caught
                    // here are only those raised while building the state or handing it over;
                    // errors inside the worker reach the caller through the completion event args.
                    _AsyncTaskTracker.PerformTask(asyncState, GetIndividualMultipartAccountCodeMRUListAsyncPerformTask, GetIndividualMultipartAccountCodeMRUListAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker for the MRU query: it follows the same pattern as the individual code worker but
        /// calls the MRU Impl, storing the collection in the same state field.
        /// </summary>
        void GetIndividualMultipartAccountCodeMRUListAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    asyncState._MultipartAccountCodeCollectionReturn = GetIndividualMultipartAccountCodeMRUListImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Tracker.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the same _IndividualMultipartAccountCodesCompletedCallback field as the other
        /// completion method, so both queries deliver their results through one callback slot on
        /// the state.
        /// </summary>
        void GetIndividualMultipartAccountCodeMRUListAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs =
                    new QueryCollectionResultCompletedEventArgs<MultipartAccountCode>(asyncState._MultipartAccountCodeCollectionReturn, asyncState.Exception, asyncState.Cancelled,
                        asyncState.UserState);

                EventHelper.SafeRaise(asyncState._IndividualMultipartAccountCodesCompletedCallback, this, eventArgs, TraceTopics.Tracker);
            }
        }
        #endregion

    }
}
