/*
 * Runs a reverse-whitepages search for candidates matching an interaction address and optional
 * person, organization and location details, by running a stored-procedure transaction through a
 * TransactionClient tied to the session. The procedure's XML output parameter is deserialized into
 * a collection of ReverseWhitepagesInfo. The public synchronous method and the worker method of
 * the asynchronous variant both funnel into one private implementation. That implementation fills
 * the client's transaction-scope settings before each execution and resets them afterwards. The
 * asynchronous path moves arguments and results through an AsyncTrackerSearchState object, which
 * the AsyncTaskTracker passes first to the worker and then to the completion method.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data.TransactionBuilder;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Tracker
{
    public partial class TrackerSearch
    {

        /// <summary>
        /// Session supplying the user id and the trace session context for every call made through
        /// this instance.
        /// </summary>
        private readonly Session _Session;
        /// <summary>
        /// One client per instance, so its transaction-scope settings are shared by all searches
        /// made through this object between each fill and reset.
        /// </summary>
        private readonly TransactionClient _TransactionClient;
        /// <summary>
        /// A single static serializer shared by every instance, set up once in the static
        /// constructor.
        /// </summary>
        private static readonly XmlSerializer _Serializer;
        /// <summary>
        /// Hands out task ids and runs the worker and completion methods for the asynchronous
        /// search.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncTrackerSearchState> _AsyncTaskTracker;

        /// <summary>
        /// Hooks the unknown-node and unknown-attribute events so unexpected XML content is logged
        /// as an error, while deserialization still carries on.
        /// </summary>
        static TrackerSearch()
        {
            _Serializer = new RWPResultSetSerializer();
            _Serializer.UnknownNode += RWPResultsXml_UnknownNode;
            _Serializer.UnknownAttribute += RWPResultsXml_UnknownAttribute;
        }


        /// <summary>
        /// Throws for a null session before any field is set; the async tracker is built from the
        /// same session.
        /// </summary>
        public TrackerSearch(Session session)
        {
            Guard.ArgumentNotNull(session, "session");
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncTrackerSearchState>(session);

            _Session = session;
            _TransactionClient = new TransactionClient(_Session);
            // UserId goes into the global scope once here, while the per-call transaction-scope
            // settings are set and reset inside each search.
            _TransactionClient.TransactionSettingsGlobalScope.UserId = _Session.UserId;
        }

        /// <summary>
        /// Lets callers set transaction-scope settings before searching; the implementation only
        /// overwrites a setting that still equals its default, so a caller's own provider,
        /// read-only flag or request type is kept for that execution.
        /// </summary>
        public TransactionClient TransactionClient
        {
            get { return _TransactionClient; }
        }

        /// <summary>
        /// Builds nine positional parameters, executes them, takes the XML text from the result row
        /// of the ninth one and deserializes it. A failed execution or a short result table throws
        /// IceLibException, while XML parse failures are only logged and yield an empty or partial
        /// collection.
        /// </summary>
        private Collection<ReverseWhitepagesInfo> SearchForResolutionCandidatesImpl(string interactionAddress, InternalInteractionType internalInteractionType, string firstName, string lastName, string organizationId, string organizationName, string locationId, string locationName)
        {
            //Creates and completes a transaction
            TransactionData transactionData = new TransactionData();

            //Stored procedure name and transaction name
            transactionData.ProcedureName = "SearchForResolutionCandidates";
            transactionData.TransactionName = TransactionDataDefaults.SearchForResolutionCandidatesCode; ;

            //Sets transaction defaults if not set already
            if (_TransactionClient.TransactionSettingsTransactionScope.Provider == TransactionSettingDefaults.Provider)
                _TransactionClient.TransactionSettingsTransactionScope.Provider = "PELMEDEX.TrackerTranProvider.1";
            // Each setting is compared with its default, so a value already changed through the
            // TransactionClient property wins over the value chosen here.
            if (_TransactionClient.TransactionSettingsTransactionScope.ReadOnly == TransactionSettingDefaults.ReadOnly)
                _TransactionClient.TransactionSettingsTransactionScope.ReadOnly = true;
            if (_TransactionClient.TransactionSettingsTransactionScope.RequestType == TransactionSettingDefaults.RequestType)
                _TransactionClient.TransactionSettingsTransactionScope.RequestType = TransactionRequestType.Requires;                          

            // Setup the transaction parameters
            //Add interaction address
            TransactionParameter parameter = new TransactionParameter();
            // Parameters are matched by position, so this order must stay as it is; a null string
            // leaves Value unset instead of failing.
            parameter.Type = ParameterType.In;
            if (interactionAddress != null)
            {
                parameter.Value = interactionAddress.ToString();
            }
            parameter.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter);
            // Add interaction type
            TransactionParameter parameter1 = new TransactionParameter();
            parameter1.Type = ParameterType.In;
            // The enum goes over as its integer text, e.g. a value of 3 is sent as "3".
            parameter1.Value = ((int)internalInteractionType).ToString();
            parameter1.DataType = ParameterDataType.Integer;
            transactionData.Parameters.Add(parameter1);

            // Add first name
            TransactionParameter parameter2 = new TransactionParameter();
            parameter2.Type = ParameterType.In;
            if (firstName != null)
            {
                parameter2.Value = firstName.ToString();
            }
            parameter2.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter2);
            // Add last name
            TransactionParameter parameter3 = new TransactionParameter();
            parameter3.Type = ParameterType.In;
            if (lastName != null)
            {
                parameter3.Value = lastName.ToString();
            }
            parameter3.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter3);

            //Add organization id
            TransactionParameter parameter4 = new TransactionParameter();
            parameter4.Type = ParameterType.In;
            if (organizationId != null)
            {
                parameter4.Value = organizationId.ToString();
            }
            parameter4.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter4);
            //Add organization name
            TransactionParameter parameter5 = new TransactionParameter();
            parameter5.Type = ParameterType.In;
            if (organizationName != null)
            {
                parameter5.Value = organizationName.ToString();
            }
            parameter5.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter5);
            //Add location id
            TransactionParameter parameter6 = new TransactionParameter();
            parameter6.Type = ParameterType.In;
            if (locationId != null)
            {
                parameter6.Value = locationId.ToString();
            }
            parameter6.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter6);
            //Add location name
            TransactionParameter parameter7 = new TransactionParameter();
            parameter7.Type = ParameterType.In;
            if (locationName != null)
            {
                parameter7.Value = locationName.ToString();
            }
            parameter7.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter7);

            //Add Result XML Parameter
            TransactionParameter parameter8 = new TransactionParameter();
            // Ninth parameter, index 8, with no value; the procedure fills it with the result XML,
            // which is why row 8 is read after execution.
            parameter8.Type = ParameterType.Out;
            parameter8.DataType = ParameterDataType.String;
            transactionData.Parameters.Add(parameter8);

            // Logs the full parameter list at verbose level before running.
            TraceTopics.Tracker.verbose("Executing Transaction {} with transaction data: \r\n{}", transactionData.TransactionName, transactionData.ToString());

            // transactionData is passed by ref, so the ResultSet read below belongs to whatever
            // object the client leaves in the variable.
            if (_TransactionClient.Execute(ref transactionData))
            {
                TraceTopics.Tracker.note("Output parameters: ");

                // Stays empty when the output is NULL or blank; parsing an empty string then
                // fails, is caught below and gives an empty collection.
                string xmlResultRows = string.Empty;

                // Extract out out parameters from the completed transaction
                if (transactionData.ResultSet.Tables[0].Rows.Count > 8)
                {
                    // Column 2 holds a data-type code for the row; equal to StringNull means the
                    // procedure returned NULL, and column 3 is then not read.
                    if (Convert.ToInt64(transactionData.ResultSet.Tables[0].Rows[8][2].ToString()) == (long)ParameterDataType.StringNull)
                    {
                        TraceTopics.Tracker.note("xmlResultRows:  transactionData.ResultSet.Tables[0].Rows[8][3] = NULL");
                    }
                    else if (transactionData.ResultSet.Tables[0].Rows[8][3].ToString().Length > 0)
                    {
                        xmlResultRows = transactionData.ResultSet.Tables[0].Rows[8][3].ToString();
                        TraceTopics.Tracker.note("xmlResultRows:  transactionData.ResultSet.Tables[0].Rows[8][3] = {}", xmlResultRows);
                    }
                    else
                    {
                        TraceTopics.Tracker.note("No Value Returned for xmlResultRows (transactionData.ResultSet.Tables[0].Rows[8][3])");
                    }
                }
                else
                {
                    // Settings are reset before throwing so the next call on this instance starts
                    // from defaults again.
                    _TransactionClient.TransactionSettingsTransactionScope.Reset();

                    TraceTopics.Tracker.error("The result set format contained an error.  Throwing exception.");
                    TraceTopics.Tracker.note("Error Details:  Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is {}.", transactionData.ResultSet.Tables[0].Rows.Count);

                    // LastError carries the detailed row-count message, while the exception itself
                    // only carries the client's generic data-format text.
                    _TransactionClient.LastError = "Row index (8) out of range for transactionData.ResultSet.Tables[0].Rows.Count.  Row count is " + transactionData.ResultSet.Tables[0].Rows.Count + ".";
                    throw new IceLibException(_TransactionClient.DataFormatErrorString);
                }

                // Reset happens before parsing, so settings are back to defaults whatever the
                // deserialization does.
                _TransactionClient.TransactionSettingsTransactionScope.Reset();

                Collection<ReverseWhitepagesInfo> replyInfos = new Collection<ReverseWhitepagesInfo>();

                try
                {
                    using (StringReader documentReader = new StringReader(xmlResultRows))
                    {
                        try
                        {
                            XmlReaderSettings readerSettings = new XmlReaderSettings();
                            // Refusing DTDs and clearing the resolver keeps the reader from
                            // processing document type definitions or fetching external resources.
                            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                            readerSettings.XmlResolver = null;

                            using (XmlReader xmlReader = XmlReader.Create(documentReader, readerSettings))
                            {
                                // Unknown elements or attributes raise the static handlers and are
                                // skipped instead of failing the whole read.
                                RWPResultSet resultSet = (RWPResultSet)_Serializer.Deserialize(xmlReader);

                                // Each result becomes one ReverseWhitepagesInfo, in document
                                // order.
                                if (resultSet != null)
                                {
                                    foreach (RWPResultXML result in resultSet.Results)
                                    {
                                        replyInfos.Add(new ReverseWhitepagesInfo(result));
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Parse errors are logged and swallowed; any items already added
                            // before the failure are still returned.
                            TraceTopics.Tracker.exception(exc, "Deserializing XML");
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Outer guard logs any other failure around the reader and likewise falls
                    // through to return the collection.
                    TraceTopics.Tracker.exception(exc, "Deserializing");
                }

                return replyInfos;
            }
            else
            {
                // Reset on the failure path too, before building the exception.
                _TransactionClient.TransactionSettingsTransactionScope.Reset();

                IceLibException tError = new IceLibException(_TransactionClient.TransactionExecutionErrorString);

                TraceTopics.Tracker.error("Error executing transaction.  Throwing IceLibException.  Message:  {}", transactionData.WarningMessage);

                // LastError takes the warning text from the transaction, while the thrown
                // exception uses the client's generic execution-error string.
                _TransactionClient.LastError = transactionData.WarningMessage;

                throw tError;
            }
        }

        /// <summary>
        /// Logs an unexpected XML node by name and text.
        /// </summary>
        private static void RWPResultsXml_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            TraceTopics.Tracker.error("Name={}, Text={}", e.Name, e.Text);
        }

        /// <summary>
        /// Logs an unexpected XML attribute by name and value.
        /// </summary>
        private static void RWPResultsXml_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            TraceTopics.Tracker.error("Name={}, Value={}", e.Attr.Name, e.Attr.Value);
        }

        /// <summary>
        /// Synchronous entry point that validates arguments, converts the public interaction type
        /// and runs the search inside the session's trace context.
        /// </summary>
        public Collection<ReverseWhitepagesInfo> SearchForResolutionCandidates (string interactionAddress, InteractionType interactionType, string firstName, string lastName, string organizationId, string organizationName, string locationId, string locationName)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // interactionAddress, firstName, lastName, organizationName, locationId and
                    // locationName must be non-null, and an empty string passes; organizationId is
                    // not checked, and a null one leaves its parameter without a value.
                    Guard.ArgumentNotNull(interactionAddress, "interactionAddress");
                    Guard.ArgumentNotNull(firstName, "firstName");
                    Guard.ArgumentNotNull(lastName, "lastName");
                    Guard.ArgumentNotNull(organizationName, "organizationName");
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(locationName, "locationName");
                    return SearchForResolutionCandidatesImpl(interactionAddress, ToInternalInteractionType(interactionType), firstName, lastName, organizationId, organizationName, locationId, locationName);
                }
                catch (Exception tException)
                {
                    // Every failure, including argument errors and transaction errors, is logged
                    // here and rethrown unchanged.
                    TraceTopics.Tracker.exception(tException);
                    throw;
                }
            }
        }

        /// <summary>
        /// Validates synchronously and then queues the search; argument errors reach the caller
        /// directly, while results and errors from the search itself reach completedCallback.
        /// </summary>
        public void SearchForResolutionCandidatesAsync(string interactionAddress, InteractionType interactionType, string firstName, string lastName, string organizationId, string organizationName, string locationId, string locationName, EventHandler<SearchForResolutionCandidatesCompletedEventArgs> completedCallback, Object userState)
        {
            // The task id is created first so the invoking thread and the worker both log under
            // the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Tracker.status("Invoked.");

                try
                {
                    // Same null checks as the synchronous method, done before any state object is
                    // built or work is queued.
                    Guard.ArgumentNotNull(interactionAddress, "interactionAddress");
                    Guard.ArgumentNotNull(firstName, "firstName");
                    Guard.ArgumentNotNull(lastName, "lastName");
                    Guard.ArgumentNotNull(organizationName, "organizationName");
                    Guard.ArgumentNotNull(locationId, "locationId");
                    Guard.ArgumentNotNull(locationName, "locationName");
                    //Creates state object of each input variables, the current taskID, the call back function and the userState

                    AsyncTrackerSearchState  asyncState = new AsyncTrackerSearchState(interactionAddress, ToInternalInteractionType(interactionType), firstName, lastName, organizationId, organizationName, locationId, locationName, taskId, completedCallback, userState);

                    //Performs task asynchronously
                    _AsyncTaskTracker.PerformTask(asyncState, SearchForResolutionCandidatesAsyncPerformTask, SearchForResolutionCandidatesAsyncCompleted);
                }
                catch (Exception tException)
                {
                    TraceTopics.Tracker.exception(tException);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker run by the async tracker; it stores the result in the state object for the
        /// completion method to read.
        /// </summary>
        private void SearchForResolutionCandidatesAsyncPerformTask(AsyncTrackerSearchState asyncState)
        {
            //Query needs to run under the same context scope as the call back or the events just won't be forwarded.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Tracker.scope())
            {
                TraceTopics.Tracker.status("Invoked.");

                // Fields are passed in the implementation's parameter order, so _StringValue is
                // used as interactionAddress and _StringValue2 through _StringValue7 as firstName
                // through locationName.
                try
                {
                    //Assigns result of the search to return type variable in the state object.
                    asyncState._ReverseWhitepagesInfosReturn = SearchForResolutionCandidatesImpl(asyncState._StringValue, asyncState._InternalInteractionTypeValue, asyncState._StringValue2, asyncState._StringValue3, asyncState._StringValue4, asyncState._StringValue5, asyncState._StringValue6, asyncState._StringValue7);
                }
                catch (Exception tException)
                {
                    // Logged and rethrown so the failure leaves this method through the async
                    // tracker.
                    TraceTopics.Tracker.exception(tException);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion arguments from the result, Exception, Cancelled and UserState held
        /// on the state object, and raises the caller's callback through EventHelper.SafeRaise
        /// under the same session and task context as the worker.
        /// </summary>
        private void SearchForResolutionCandidatesAsyncCompleted(AsyncTrackerSearchState asyncState)
        {
            //Call back needs to run under the same context scope or the events just won't be forwarded.
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                //Creates instance of SearchForResolutionCandidatesCompletedEventArgs, passing in the output variable, exception (if error occur) etc.  
                SearchForResolutionCandidatesCompletedEventArgs tSearchForResolutionCandidatesCompletedEventArgs = new SearchForResolutionCandidatesCompletedEventArgs(asyncState._ReverseWhitepagesInfosReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                //Calls the call back function passed in from the client.
                EventHelper.SafeRaise(asyncState._SearchForResolutionCandidatesCompletedCallback, this, tSearchForResolutionCandidatesCompletedEventArgs, TraceTopics.Tracker);
            }
        }
    }
}
