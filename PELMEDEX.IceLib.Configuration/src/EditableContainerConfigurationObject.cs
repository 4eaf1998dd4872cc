/*
 * Provides the edit lifecycle shared by editable configuration objects: each instance resolves its
 * admin object type and wire type name once, from the concrete runtime type, when it is
 * constructed. PrepareForEdit swaps the shared cache data for a private clone, and Commit or
 * CancelEdit swaps the original back in and clears the fork flag, so edits stay isolated until one
 * of them runs. Validators come from the validator metadata registry when it has them; otherwise a
 * get_validators request built from the wire type name is sent through whichever configuration
 * provider the cache data carries. The async variants run the same Impl methods through an
 * AsyncTaskTracker bound to the session and raise the caller's callback from a completion method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides struct-specific query, retrieval, and persistence methods. This is the base class for all existing IceLib admin objects.
    /// </summary>
    /// <typeparam name="TPropertyEnum">A struct that defines the property space for this object.</typeparam>
    public abstract class EditableContainerConfigurationObject<TPropertyEnum> : ContainerConfigurationObject where TPropertyEnum : struct
    {
        /// <summary>
        /// True from the clone in PrepareForEditImpl until CommitImpl or CancelEditImpl swaps the
        /// original cache data back; it stops a second PrepareForEdit from cloning the clone and
        /// losing pending edits.
        /// </summary>
        private bool _CacheDataForkedForEdit;
        /// <summary>
        /// Wire type name of the object, or empty when no wire details were registered; it names
        /// the inner request element in GetValidatorsXmlString and is the element searched for in
        /// the reply.
        /// </summary>
        private readonly String _XmlTypeValue;
        private readonly InternalAdminObjectType _AdminObjectType;
        private readonly AsyncTaskTracker<AsyncConfigurationState> _AsyncTaskTracker;

        /// <summary>
        /// configurationIdForTracing only goes to the base class; the manager is used here just to
        /// bind the task tracker to its session.
        /// </summary>
        internal EditableContainerConfigurationObject(ConfigurationManager configurationManager, ConfigurationId configurationIdForTracing) : base(configurationIdForTracing)
        {
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncConfigurationState>(configurationManager.Session);

            Type configurationType = GetType();
            // GetType() returns the concrete derived type, not this generic base, so the lookup
            // finds that type's registered wire details.
            ConfigurationObjectWireDetails configurationObjectWireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails(configurationType);
            if (configurationObjectWireDetails != null)
            {
                _AdminObjectType = configurationObjectWireDetails.AdminObjectType;
                _XmlTypeValue = configurationObjectWireDetails.ObjectTypeForWire;
            }
            else
            {
                // An empty type name makes GetValidatorsImpl skip the server query; the object
                // still works, but only with validators the registry already has.
                _XmlTypeValue = String.Empty;
                _AdminObjectType = InternalAdminObjectType.None;

                TraceTopics.Configuration.warning("Could not find object details for '{}'.", configurationType.FullName);
            }
        }

        /// <summary>
        /// Fetches validators, then forks the cache data once per edit session so that property
        /// changes land on a copy rather than on the shared cache data.
        /// </summary>
        internal virtual void PrepareForEditImpl()
        {
            // make a copy of the read only properties if we haven't created a forked cache yet
            ICacheData cacheData = CacheData;

            // The lock is taken on the cache object read before the swap, so it guards the object
            // being cloned, not the new clone that CacheData points to afterwards.
            lock (cacheData)
            {
                // Validator lookup (registry or server round trip) runs as part of edit
                // preparation; this is what makes PrepareForEdit resource intensive, and its
                // returned dictionary is not kept here.
                GetValidators();
                // Only the first call clones; calling PrepareForEdit again before Commit or
                // CancelEdit leaves the current fork and its edits in place.
                if (!IsCacheDataForkedForEdit())
                {
                    // CommitImpl and CancelEditImpl later recover the pre-edit object from this
                    // clone through GetOriginalCacheData.
                    ICacheData newCacheData = (ICacheData)cacheData.Clone();
                    CacheData = newCacheData;
                    _CacheDataForkedForEdit = true;
                }
            }
        }

        /// <summary>
        /// Setup the data for the editing session, the call to this is resource intensive.
        /// </summary>
        public void PrepareForEdit()
        {
            // Each public entry point follows this pattern: tag the trace with the session id,
            // open a trace scope, log the instance id, and on failure log the exception and
            // rethrow it with its stack intact.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        PrepareForEditImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Registry first, server second: the out value from TryGetAllValidators is the result when
        /// found; otherwise a request goes to the provider and the reply is parsed into validators.
        /// </summary>
        private IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<Configuration.Validators.Validator>> GetValidatorsImpl()
        {
            // Get validator cache data from the Validator Metadata cache first.
            ReadOnlyDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<Configuration.Validators.Validator>> allValidators;
            bool foundValidatorMetadata = Validators.ValidatorMetadataRegistry.TryGetAllValidators(out allValidators);

            // If no validators were found, then go out to the server to get 'em.
            if (!foundValidatorMetadata)
            {
                // Without a wire type name there is no element to request or to find in the reply,
                // so no query is sent.
                if (!String.IsNullOrEmpty(XmlStringForGetValidators))
                {
                    string queryXml = GetValidatorsXmlString(XmlStringForGetValidators);
                    string resultsXmlString = string.Empty;

                    // ConfigurationProvider is preferred over ParameterizedConfigurationProvider;
                    // if neither is set, resultsXmlString stays empty and the navigator below
                    // comes back null.
                    if (CacheData.ConfigurationProvider != null)
                    {
                        resultsXmlString = CacheData.ConfigurationProvider.GetValidators<TPropertyEnum>(CacheData.AdminObjectType, queryXml);
                    }
                    else if (CacheData.ParameterizedConfigurationProvider != null)
                    {
                        // .Result blocks the calling thread until the provider's task completes,
                        // so the sync and async paths both finish with a plain string.
                        resultsXmlString = CacheData.ParameterizedConfigurationProvider.GetValidators<TPropertyEnum>(new GetValidatorsConfigurationParameters(CacheData.ConfigurationManager, CacheData.AdminObjectType, queryXml)).Result;
                    }

                    // Null when the reply is empty or has no element named after the wire type,
                    // which sends control to the "no validators" trace below.
                    XPathNavigator validatorsCacheDataNavigator = XmlStringToCacheDataXPathNavigator(resultsXmlString);

                    // Only create a validator and re-register with the validator metadata registry if we have at least one validator present.
                    if (validatorsCacheDataNavigator != null)
                    {
                        // The parsed validators replace whatever the failed registry lookup left
                        // in allValidators.
                        allValidators = Validators.ValidatorMetadataRegistry.GetAllValidatorsFromWire<TPropertyEnum>(validatorsCacheDataNavigator);
                    }
                    else
                    {
                        TraceTopics.Configuration.note("Found no validators for {}", AdminObjectType);
                    }
                }
                else
                {
                    TraceTopics.Configuration.note("Object type is not set, validators cannot be retrieved.");
                }
            }

            return allValidators;
        }

        /// <summary>
        /// Gets a read-only list of validators for each TPropertyEnum property that has validators, this call is resource intensive,
        /// and it is recommended that it be done in one contained location and once per property editing session.
        /// </summary>
        /// <returns>Returns a read-only dictionary that contains a read-only list of validators for each TPropertyEnum property.</returns>
        public IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<Configuration.Validators.Validator>> GetValidators()
        {
            // Synchronous wrapper around GetValidatorsImpl; its error trace adds the admin object
            // type so failures can be told apart by object kind.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        return GetValidatorsImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "Error getting validators for {}. InstanceId={}", AdminObjectType, _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a read-only list of validators for each TPropertyEnum property that has validators, this call is resource intensive,
        /// and it is recommended that it be done in one contained location and once per property editing session.
        /// </summary>
        /// <param name="completedCallback"><see cref="EventHandler{TEventArgs}"/> for the return value of GetValidators.</param>
        /// <param name="userState">Optional. Passed to the event handler. Required if the completion callback is given.</param>
        public void GetValidatorsAsync(EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> completedCallback, object userState)
        {
            // The task id is created before the trace contexts so that this call, the worker and
            // the completion method all log under the same id.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // Passing an EventHandler of GetValidatorsCompletedEventArgs selects the
                        // constructor that fills _GetValidatorsCallback, which
                        // GetValidatorsAsyncCompleted later raises.
                        AsyncConfigurationState asyncState = new AsyncConfigurationState(taskId, completedCallback, userState);
                        // The tracker runs GetValidatorsAsyncPerformTask as the work and
                        // GetValidatorsAsyncCompleted afterwards, both receiving the same
                        // asyncState.
                        _AsyncTaskTracker.PerformTask(asyncState, GetValidatorsAsyncPerformTask, GetValidatorsAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Worker side of GetValidatorsAsync: the result is handed to the completion step through
        /// asyncState._Validators rather than a return value, and exceptions are logged and
        /// propagated to the tracker.
        /// </summary>
        private void GetValidatorsAsyncPerformTask(AsyncConfigurationState asyncState)
        {
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Configuration.scope())
                    {
                        TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                        try
                        {
                            asyncState._Validators = GetValidatorsImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completion side of GetValidatorsAsync: packs the validators, exception, cancelled flag
        /// and user state into event args and raises the callback through EventHelper.SafeRaise.
        /// </summary>
        private void GetValidatorsAsyncCompleted(AsyncConfigurationState asyncState)
        {
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    GetValidatorsCompletedEventArgs<TPropertyEnum> completedEventArgs = new GetValidatorsCompletedEventArgs<TPropertyEnum>(asyncState._Validators, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._GetValidatorsCallback, this, completedEventArgs, TraceTopics.Configuration, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Builds the request with the wire type name as an empty child element; for a type name
        /// "x" the output is &lt;get_validators version="1"&gt;&lt;x /&gt;&lt;/get_validators&gt;,
        /// with no XML declaration.
        /// </summary>
        private string GetValidatorsXmlString(string xmlStringForGetValidatorsElementText)
        {
            try
            {
                using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
                {
                    XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
                    using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
                    {
                        // Writing is skipped if XmlWriter.Create returned null, which leaves an
                        // empty string to return.
                        if (writer != null)
                        {
                            writer.WriteStartDocument();
                            writer.WriteStartElement("get_validators");
                            writer.WriteAttributeString("version", "1");

                            writer.WriteStartElement(xmlStringForGetValidatorsElementText);
                            writer.WriteEndElement();

                            writer.WriteEndElement();

                            writer.WriteEndDocument();
                        }
                    }

                    // Read after the inner using has disposed the XmlWriter, which flushes its
                    // buffered output into stringWriter; reading earlier could return partial XML.
                    return stringWriter.ToString();
                }
            }
            catch (Exception e)
            {
                TraceTopics.Configuration.exception(e, "Exception while generating search XML.");
                throw;
            }
        }
        //<summary>
        //Returns an XPathNavigator to the first element in results xml.
        //</summary>
        //<param name="resultsXml">XML string with results.</param>
        //<returns>The XPathNavigator, or null if no search results or results exist in resultsXml.</returns>
        private XPathNavigator XmlStringToCacheDataXPathNavigator(string resultsXml)
        {
            // Stays null for a null or empty reply, so callers treat "no reply" and "no matching
            // element" the same way.
            XPathNavigator xmlNavigator = null;

            if (!String.IsNullOrEmpty(resultsXml))
            {
                using (StringReader stringReader = new StringReader(resultsXml))
                {
                    XPathDocument doc = new XPathDocument(stringReader);
                    XPathNavigator nav = doc.CreateNavigator();
                    // "//" searches the whole reply for descendants named after the wire type and
                    // returns the first match, or null if there is none.
                    xmlNavigator = nav.SelectSingleNode("//" + XmlStringForGetValidators);
                }
            }

            return xmlNavigator;
        }
        #region Internal/Protected Methods and Properties
        /// <summary>
        /// Taken from the wire details at construction, or InternalAdminObjectType.None when none
        /// were found; virtual so a derived type can supply its own.
        /// </summary>
        internal virtual InternalAdminObjectType AdminObjectType
        {
            get { return _AdminObjectType; }
        }

        /// <summary>
        /// Returns the wire type name, which is both the request element and the reply element
        /// searched for; empty disables server lookup of validators.
        /// </summary>
        internal virtual String XmlStringForGetValidators
        {
            get { return _XmlTypeValue; }
        }
        #endregion

    #region Cancel Edit
        /// <summary>
        /// Discards the fork by restoring the original cache data and clearing the fork flag, so
        /// the next PrepareForEdit clones again.
        /// </summary>
        internal virtual void CancelEditImpl()
        {
            // The lock is on the forked object; CacheData is re-read inside it so the swap uses
            // the object current under the lock.
            lock (CacheData)
            {
                ICacheData cacheData = CacheData;
                CacheData = cacheData.GetOriginalCacheData();
                _CacheDataForkedForEdit = false;

                // The transaction id is reset only when a restored object exists, since
                // GetOriginalCacheData's result is not assumed to be non-null.
                if (CacheData != null)
                {
                    CacheData.SetTransactionId(0);
                }
            }
        }

        /// <summary>
        /// Resets any unsaved modifications to the the object's properties.  If you are done editing the object, you
        /// may want to call <see cref="PELMEDEX.IceLib.Configuration.ConfigurationObject`2.Dispose(System.Boolean)"/>
        /// after calling this method.
        /// </summary>
        public void CancelEdit()
        {
            // Public wrapper over CancelEditImpl with the same session, scope and rethrow handling
            // as PrepareForEdit.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        CancelEditImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether PrepareForEditImpl has cloned the cache data and no commit or cancel has
        /// swapped it back since.
        /// </summary>
        internal bool IsCacheDataForkedForEdit()
        {
            return _CacheDataForkedForEdit;
        }

        /// <summary>
        /// Indicates whether or not any properties have been changed.
        /// </summary>
        public virtual bool Changed
        {
            // Reads from whichever cache data is current, so after Commit or CancelEdit it
            // reflects the restored original, not the discarded fork.
            get { return CacheData.Changed; }
        }
    #endregion

    #region Commit Edit
        /// <summary>
        /// Commit runs on the fork first; only if it returns does CacheData switch to the original
        /// and the fork flag clear. If Commit throws, the fork and its edits stay current, so the
        /// caller can retry Commit or call CancelEdit.
        /// </summary>
        internal virtual void CommitImpl()
        {
            lock (CacheData)
            {
                ICacheData cacheData = CacheData;

                // THE ORDER THE FOLLOWING 3 STATEMENTS NOT TO BE MOVED!!!!
                cacheData.Commit();
                CacheData = cacheData.GetOriginalCacheData();
                _CacheDataForkedForEdit = false;
            }
        }

        /// <summary>
        /// Saves any modifications made to the object's properties (creating or modifying as necessary).
        /// </summary>
        public void Commit()
        {
            // Public wrapper over CommitImpl with the same session, scope and rethrow handling as
            // PrepareForEdit.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        CommitImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Saves any modifications made to the object's properties (creating or modifying as necessary).
        /// </summary>
        public void CommitAsync(System.ComponentModel.AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same shape as GetValidatorsAsync but with CommitImpl as the work; the task id is
            // created first so all three stages share it in traces.
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // An AsyncCompletedEventHandler selects the constructor that fills
                        // _CompletedCallback, the field CommitAsyncCompleted raises.
                        AsyncConfigurationState asyncState = new AsyncConfigurationState(taskId, completedCallback, userState);
                        _AsyncTaskTracker.PerformTask(asyncState, CommitAsyncPerformTask, CommitAsyncCompleted);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Worker side of CommitAsync: runs CommitImpl on the tracker's thread, then logs and
        /// propagates any exception to the tracker.
        /// </summary>
        private void CommitAsyncPerformTask(AsyncConfigurationState asyncState)
        {
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Configuration.scope())
                    {
                        TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                        try
                        {
                            CommitImpl();
                        }
                        catch (Exception e)
                        {
                            TraceTopics.Configuration.exception(e, "InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completion side of CommitAsync: raises plain AsyncCompletedEventArgs, since a commit has
        /// no result beyond the exception, cancelled flag and user state.
        /// </summary>
        private void CommitAsyncCompleted(AsyncConfigurationState asyncState)
        {
            ConfigurationManager configurationManager = CacheData.ConfigurationManager;
            using (TraceContext.SessionIdFromSession(configurationManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    System.ComponentModel.AsyncCompletedEventArgs completedEventArgs = new System.ComponentModel.AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedEventArgs, TraceTopics.Configuration, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Per-call state for both async operations; each constructor sets just one of the two
        /// callbacks, matching the completion method that will read it.
        /// </summary>
        private class AsyncConfigurationState : AsyncTaskState
        {
            public readonly System.ComponentModel.AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> _GetValidatorsCallback;
            /// <summary>
            /// Written by GetValidatorsAsyncPerformTask and read by GetValidatorsAsyncCompleted; it
            /// is never assigned on the commit path.
            /// </summary>
            public IDictionary<TPropertyEnum, System.Collections.ObjectModel.ReadOnlyCollection<Configuration.Validators.Validator>> _Validators;

            public AsyncConfigurationState(long taskId, System.ComponentModel.AsyncCompletedEventHandler completedCallback, object userState) : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            public AsyncConfigurationState(long taskId, EventHandler<GetValidatorsCompletedEventArgs<TPropertyEnum>> completedCallback, object userState) : base(taskId, userState)
            {
                _GetValidatorsCallback = completedCallback;
            }
        }
    }
}
#endregion
