/*
 * Gives a tracker user entry points that read all multipart account codes, store an individual
 * image or URL string, and update an annotation. Each blocking method opens session trace context,
 * checks its argument, calls a private Impl method, and logs then rethrows any exception. The
 * async methods take a task id from _AsyncTaskTracker, pack the argument, callback and user state
 * into an AsyncTrackerUserState, and pass the tracker a work delegate and a completion delegate.
 * The shown work delegates call the same Impl methods. The shown completion delegates turn the
 * state's result, exception and cancel flag into event args. Each Impl builds a TransactionData
 * with positional parameters, fills unset fields of the shared TransactionClient settings scope,
 * executes, and resets that scope on its success and failure paths.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Trace = PELMEDEX.IceLib.Internal.TraceTopics;
namespace PELMEDEX.IceLib.Tracker
{
	public partial class TrackerUser
	{
        /// <summary>
        /// Blocking read that returns the collection produced by GetAllMultipartAccountCodesImpl;
        /// it takes no argument, so there is nothing to guard.
        /// </summary>
        public Collection<MultipartAccountCodeExtended> GetAllMultipartAccountCodes()
        {
            // The session trace context is opened outermost, so it covers the trace scope and the
            // exception log below; the using blocks dispose in reverse order.
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (Trace.Tracker.scope())
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        return GetAllMultipartAccountCodesImpl();
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        // A bare throw keeps the original stack trace, so logging here only adds a
                        // trace entry and does not change what the caller catches.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns once the work is handed to the tracker; the collection comes back through
        /// completedCallback in QueryCollectionResultCompletedEventArgs, together with userState.
        /// </summary>
        public void GetAllMultipartAccountCodesAsync(EventHandler<QueryCollectionResultCompletedEventArgs<MultipartAccountCodeExtended>> completedCallback, object userState)
        {
            // The task id is created before the trace contexts so this call's trace lines carry
            // it; the work and completion steps reopen the same id from asyncState.TaskId.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // This overload carries no argument value, only the task id, the typed
                        // query callback and the user state.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(taskId, completedCallback, userState);
                        // The first delegate does the work and the second reports the outcome;
                        // both receive the same asyncState, which is how the result passes between
                        // them.
                        _AsyncTaskTracker.PerformTask(asyncState, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetAllMultipartAccountCodesAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(GetAllMultipartAccountCodesAsyncCompleted));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions caught here come from building the state or scheduling the
                        // task, so they reach the caller on its own thread and not through
                        // completedCallback.
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }
        #region GetAllMultipartAccountCodes Async Implementation Helpers
        /// <summary>
        /// Work step: stores the collection in
        /// asyncState._MultipartAccountCodeExtendedCollectionReturn, the field the completion step
        /// reads.
        /// </summary>
        private void GetAllMultipartAccountCodesAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                // The task id context is reopened from the state because this method runs outside
                // the using blocks of the method that scheduled it.
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Trace.Tracker.scope())
                    {
                        Trace.Tracker.status("Invoked.");
                        try
                        {
                            asyncState._MultipartAccountCodeExtendedCollectionReturn = GetAllMultipartAccountCodesImpl();
                        }
                        catch (Exception ex)
                        {
                            Trace.Tracker.exception(ex);
                            // The exception is rethrown to the tracker; the completion step
                            // reports the outcome from asyncState.Exception and
                            // asyncState.Cancelled.
                            throw;
                        }
                    }
                }
            }
        }

        private void GetAllMultipartAccountCodesAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The event args combine the stored collection with the state's exception,
                    // cancel flag and user state, so the callback sees both outcome and result in
                    // one object.
                    QueryCollectionResultCompletedEventArgs<MultipartAccountCodeExtended> eventArgs = new QueryCollectionResultCompletedEventArgs<MultipartAccountCodeExtended>(asyncState._MultipartAccountCodeExtendedCollectionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // Raises the state's query callback with this user object as sender;
                    // Trace.Tracker is passed as the trace topic for the raise.
                    EventHelper.SafeRaise(asyncState._QueryAllMultipartAccountCodesCompletedCallback, this, eventArgs, Trace.Tracker);
                }
            }
        }
        #endregion
        #region SetIndividualImages
        /// <summary>
        /// Blocking call that sends one image string through SetIndividualImagesImpl.
        /// </summary>
        public void SetIndividualImages(string image)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (Trace.Tracker.scope())
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // The check runs before the Impl call, so a null image never reaches
                        // transaction building.
                        Guard.ArgumentNotNull(image, "image");

                        SetIndividualImagesImpl(image);
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Async form of SetIndividualImages; completion is reported through a plain
        /// AsyncCompletedEventHandler because there is no result value.
        /// </summary>
        public void SetIndividualImagesAsync(string image, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // Checking before scheduling means any failure from the check comes out of
                        // this method through the catch below, and no task is started.
                        Guard.ArgumentNotNull(image, "image");

                        // The string overload keeps the image in _StringValue, which the work step
                        // reads back.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(image, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(SetIndividualImagesAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(SetIndividualImagesAsyncCompleted));
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }
        #region SetIndividualImages Async Implementation Helpers
        private void SetIndividualImagesAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Trace.Tracker.scope())
                    {
                        Trace.Tracker.status("Invoked.");
                        try
                        {
                            // Reads the image stored at scheduling time from _StringValue.
                            SetIndividualImagesImpl(asyncState._StringValue);
                        }
                        catch (Exception ex)
                        {
                            Trace.Tracker.exception(ex);
                            throw;
                        }
                    }
                }
            }
        }

        private void SetIndividualImagesAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Only exception, cancel flag and user state are reported, since setting
                    // images returns nothing.
                    AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // Uses _CompletedCallback, the plain completion callback, rather than the
                    // typed query callback used for the account codes.
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, Trace.Tracker);
                }
            }
        }
        #endregion
        #endregion
        #region SetIndividualUrls
        /// <summary>
        /// Blocking call that sends one URL string through SetIndividualUrlsImpl; it follows the
        /// same steps as SetIndividualImages.
        /// </summary>
        public void SetIndividualUrls(string url)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (Trace.Tracker.scope())
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        Guard.ArgumentNotNull(url, "url");

                        SetIndividualUrlsImpl(url);
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }

        public void SetIndividualUrlsAsync(string url, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // As with images, the null check runs before scheduling, so a failing
                        // check is raised here and no task is created.
                        Guard.ArgumentNotNull(url, "url");

                        // The URL goes into the same _StringValue field that the image path uses,
                        // and SetIndividualUrlsAsyncPerformTask reads it back.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(url, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(SetIndividualUrlsAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(SetIndividualUrlsAsyncCompleted));
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }
        #region SetIndividualUrls Async Implementation Helpers
        private void SetIndividualUrlsAsyncPerformTask(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (Trace.Tracker.scope())
                    {
                        Trace.Tracker.status("Invoked.");
                        try
                        {
                            // Sends the stored URL; a failure is rethrown below in the same way as
                            // in the image work step.
                            SetIndividualUrlsImpl(asyncState._StringValue);
                        }
                        catch (Exception ex)
                        {
                            Trace.Tracker.exception(ex);
                            throw;
                        }
                    }
                }
            }
        }

        private void SetIndividualUrlsAsyncCompleted(AsyncTrackerUserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Completion carries no result, only exception, cancel flag and user state.
                    AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, Trace.Tracker);
                }
            }
        }
        #endregion
        #endregion
        #region UpdateAnnotation
        /// <summary>
        /// Blocking call that writes the annotation's fields through UpdateAnnotationImpl.
        /// </summary>
        public void UpdateAnnotation(Annotation annotation)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (Trace.Tracker.scope())
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        // A null annotation is rejected here, because the Impl reads its
                        // properties without its own check.
                        Guard.ArgumentNotNull(annotation, "annotation");

                        UpdateAnnotationImpl(annotation);
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Async form of UpdateAnnotation; the annotation is checked before scheduling and travels
        /// to the work step inside the state object.
        /// </summary>
        public void UpdateAnnotationAsync(Annotation annotation, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    Trace.Tracker.status("Invoked.");
                    try
                    {
                        Guard.ArgumentNotNull(annotation, "annotation");

                        // The annotation overload of AsyncTrackerUserState holds the annotation
                        // for the work step.
                        AsyncTrackerUserState asyncState = new AsyncTrackerUserState(annotation, taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(UpdateAnnotationAsyncPerformTask), new AsyncTaskTracker<AsyncTrackerUserState>.AsyncTaskDelegate(UpdateAnnotationAsyncCompleted));
                    }
                    catch (Exception ex)
                    {
                        Trace.Tracker.exception(ex);
                        throw;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the SetIndivImages procedure with a single string input.
        /// </summary>
        private void SetIndividualImagesImpl(string image)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "SetIndivImages";
            // The transaction name is left empty; the call is identified by ProcedureName.
            transactionData.TransactionName = "";

            #region set hybrid transaction settings
            // Each setting is overwritten only while it still equals its
            // TransactionSettingDefaults value, so a value already set on the shared scope is
            // kept. For example, a RowLimit still at its default becomes 0, while a RowLimit
            // already set to 50 stays 50.
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            #endregion
            // One input parameter, typed String, holds the image; parameters are positional, so
            // adding another would change what the procedure receives.
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
            // Value is only assigned for a non-null image; the public entry points reject null
            // before calling this.
            if (image != null)
            {
                parameter2.Value = image.ToString();
            }
            parameter2.DataType = ParameterDataType.String;

            transactionData.Parameters.Add(parameter2);

            // The verbose trace dumps the full transaction data before execution, which helps when
            // comparing the sent parameters against the procedure's expectations.
            Trace.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { transactionData.TransactionName, transactionData.ToString() });

            // Execute takes the data by ref and reports success as a bool; on failure its
            // WarningMessage is read below.
            if (TransactionClient.Execute(ref transactionData))
            {
                // The scope is reset before returning, so the next transaction starts from
                // defaults and the fill-if-default checks apply to it again.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();
            // The exception carries the generic execution error string, while the procedure's
            // WarningMessage is logged and kept in TransactionClient.LastError.
            IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { transactionData.WarningMessage });
            TransactionClient.LastError = transactionData.WarningMessage;
            throw ex;
        }
        /// <summary>
        /// Same steps as SetIndividualImagesImpl, but it runs the SetIndivUrls procedure with the
        /// URL as its only input.
        /// </summary>
        private void SetIndividualUrlsImpl(string url)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "SetIndivUrls";
            transactionData.TransactionName = "";

            #region set hybrid transaction settings
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            if (TransactionClient.TransactionSettingsTransactionScope.RowLimit == TransactionSettingDefaults.RowLimit)
                TransactionClient.TransactionSettingsTransactionScope.RowLimit = 0;
            if (TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;
            #endregion
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
            if (url != null)
            {
                parameter2.Value = url.ToString();
            }
            parameter2.DataType = ParameterDataType.String;

            transactionData.Parameters.Add(parameter2);

            Trace.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { transactionData.TransactionName, transactionData.ToString() });

            // On success the scope is reset and the method returns; on failure it throws
            // IceLibException with the warning stored in LastError.
            if (TransactionClient.Execute(ref transactionData))
            {
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }

            TransactionClient.TransactionSettingsTransactionScope.Reset();
            IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { transactionData.WarningMessage });
            TransactionClient.LastError = transactionData.WarningMessage;
            throw ex;
        }
        /// <summary>
        /// Runs a stored procedure named by TransactionName through a different provider from the
        /// Set methods. Only Provider and ReadOnly are filled here, so RowLimit and RequestType
        /// keep whatever the scope holds.
        /// </summary>
        private void UpdateAnnotationImpl(Annotation annotation)
        {
            TransactionData transactionData = new TransactionData();
            transactionData.ProcedureName = "UpdateAnnotation";
            transactionData.TransactionName = "spintx_update_IntxAnnotation";

            #region set hybrid transaction settings
            if (TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.I3DBTranSPProvider.1";
            if (TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                TransactionClient.TransactionSettingsTransactionScope.ReadOnly = false;
            #endregion
            // Inputs are added in a fixed order: Id, InteractionId, IndividualId, IsPrivate, Text,
            // Version. A null property becomes the matching Null data type with no Value; any
            // other value gets the plain type and its ToString text. For example, Id null gives
            // IntegerNull, and Id 42 gives Integer with the value "42".
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
            if (annotation.Id == null)
            {
                parameter2.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter2.DataType = ParameterDataType.Integer;
                parameter2.Value = annotation.Id.ToString();
            }

            transactionData.Parameters.Add(parameter2);
            TransactionParameter parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.In;
            if (annotation.InteractionId == null)
            {
                parameter3.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter3.DataType = ParameterDataType.String;
                parameter3.Value = annotation.InteractionId.ToString();
            }

            transactionData.Parameters.Add(parameter3);
            TransactionParameter parameter4 = new TransactionParameter();
            parameter4.Type = ParameterType.In;
            if (annotation.IndividualId == null)
            {
                parameter4.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter4.DataType = ParameterDataType.String;
                parameter4.Value = annotation.IndividualId.ToString();
            }

            transactionData.Parameters.Add(parameter4);
            TransactionParameter parameter5 = new TransactionParameter();
            parameter5.Type = ParameterType.In;
            // The private flag follows the same null rule, with BooleanNull used when it is unset.
            if (annotation.IsPrivate == null)
            {
                parameter5.DataType = ParameterDataType.BooleanNull;
            }
            else
            {
                parameter5.DataType = ParameterDataType.Boolean;
                parameter5.Value = annotation.IsPrivate.ToString();
            }

            transactionData.Parameters.Add(parameter5);
            TransactionParameter parameter6 = new TransactionParameter();
            parameter6.Type = ParameterType.In;
            if (annotation.Text == null)
            {
                parameter6.DataType = ParameterDataType.StringNull;
            }
            else
            {
                parameter6.DataType = ParameterDataType.String;
                parameter6.Value = annotation.Text.ToString();
            }

            transactionData.Parameters.Add(parameter6);
            TransactionParameter parameter7 = new TransactionParameter();
            parameter7.Type = ParameterType.In;
            // Version is sent as an Integer, or as IntegerNull when unset.
            if (annotation.Version == null)
            {
                parameter7.DataType = ParameterDataType.IntegerNull;
            }
            else
            {
                parameter7.DataType = ParameterDataType.Integer;
                parameter7.Value = annotation.Version.ToString();
            }

            transactionData.Parameters.Add(parameter7);
            // Output integer added after the six inputs, so it sits at index 6; the result set row
            // 6 is read for it.
            TransactionParameter parameter8 = new TransactionParameter();
            parameter8.Type = ParameterType.Out;
            parameter8.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter8);

            Trace.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", new object[] { transactionData.TransactionName, transactionData.ToString() });

            if (TransactionClient.Execute(ref transactionData))
            {
                // Output parameters are read only after a successful Execute, from the first table
                // of the result set.
                Trace.Tracker.note("Output parameters: ");
                // Row index 6 needs at least 7 rows. With 7 rows the output is read; with 6, only
                // the inputs are present and the format error path below runs.
                if (transactionData.ResultSet.Tables[0].Rows.Count > 6)
                {
                    long result;
                    // Column 2 of the row is compared with the IntegerNull type code to detect a
                    // null output, and column 3 holds the value itself.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][2].ToString()) == (long)ParameterDataType.IntegerNull)
                    {
                        Trace.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[6][3] = NULL");
                    }
                    else
                    {
                        // An empty column 3 is traced and no success check runs; control falls
                        // through to the reset and return below.
                        if (transactionData.ResultSet.Tables[0].Rows[6][3].ToString().Length > 0)
                        {
                            result = Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[6][3]);
                            Trace.Tracker.note("successCode:  transactionData.ResultSet.Tables[0].Rows[6][3] = {}", new object[] { result });
                            // A non-null success code is handed to
                            // CheckSuccessCodeAndThrowIfError, which may throw in the session's
                            // culture; the settings scope is reset first, so a throw leaves it
                            // clean.
                            TransactionClient.TransactionSettingsTransactionScope.Reset();
                            CheckSuccessCodeAndThrowIfError(_Session.CultureInfo, result);
                        }
                        else
                        {
                            Trace.Tracker.note("No Value Returned for successCode (transactionData.ResultSet.Tables[0].Rows[6][3])");
                        }
                    }
                }
                else
                {
                    // Format error path: the scope is reset, the row count is traced and recorded
                    // in LastError, and the data format error string is thrown.
                    TransactionClient.TransactionSettingsTransactionScope.Reset();
                    Trace.Tracker.error("The result set format contained an error.  Throwing exception.");
                    Trace.Tracker.note("Error Details:  Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", new object[] { transactionData.ResultSet.Tables[0].Rows.Count });
                    TransactionClient.LastError = "Row index (6) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(TransactionClient.DataFormatErrorString);
                }

                // Reached when the output was null or empty, or when
                // CheckSuccessCodeAndThrowIfError returned without throwing.
                TransactionClient.TransactionSettingsTransactionScope.Reset();
                return;
            }

            // Execution failure takes the same route as in the Set methods: reset the scope,
            // record WarningMessage in LastError, and throw the generic execution error.
            TransactionClient.TransactionSettingsTransactionScope.Reset();
            IceLibException ex = new IceLibException(TransactionClient.TransactionExecutionErrorString);
            Trace.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", new object[] { transactionData.WarningMessage });
            TransactionClient.LastError = transactionData.WarningMessage;
            throw ex;
        }
    }
}
