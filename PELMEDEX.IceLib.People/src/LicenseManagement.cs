using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Provides methods for managing license-specific features in the People service.
    /// </summary>
    public class LicenseManagement
    {
        /// <summary>
        /// A per-instance id that tells apart trace lines from several LicenseManagement objects on
        /// the same session.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        private readonly PeopleManager _PeopleManager;
        private readonly LicenseCache _LicenseCache;

        private readonly AsyncTaskTracker<AsyncLicenseManagementState> _AsyncTaskTracker;

        // Events
        /// <summary>
        /// Occurs when the licenses in session change.
        /// </summary>
        public event EventHandler<LicensesEventArgs> LicensesChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="peopleManager">The PeopleManager used.</param>
        public LicenseManagement(PeopleManager peopleManager)
        {
            // This is checked first, because the lines below dereference peopleManager.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");

            // The tracker is bound to the session that the PeopleManager holds at construction
            // time.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncLicenseManagementState>(peopleManager.Session);

            _PeopleManager = peopleManager;
            // The cache comes from the PeopleManager and may be shared. Watch calls pass this
            // instance, so each LicenseManagement's watches are tracked separately.
            _LicenseCache = peopleManager.LicenseCache;
        }

        #region private Licensing Functions
        /// <summary>
        /// Handles the actually operation for LicenseOperation
        /// </summary>
        /// <param name="licenseRequests"></param>
        /// <returns></returns>
        private ReadOnlyCollection<bool> LicenseOperationImpl(IList<LicenseRequest> licenseRequests)
        {
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                try
                {
                    // One entry is added per request, so the returned list has the same length and
                    // order as licenseRequests, whatever order the server answers in.
                    var licenseResults = new Collection<bool>();

                    var results = PerformLicenseOperationImpl(licenseRequests);

                    foreach (var licenseRequest in licenseRequests)
                    {
                        // Results are matched to requests by exact ordinal name, not by position.
                        // A name the server did not answer gives false, and a duplicate request
                        // name gets the first matching answer each time.
                        var result = results.FirstOrDefault(r => string.CompareOrdinal(licenseRequest.Name, r.LicenseName) == 0);
                        // Only a decided status of Available counts as true. A missing entry and
                        // None are both reported as false.
                        licenseResults.Add(result != null && result.IsAvailable);
                    }

                    TraceTopics.People.verbose("[{}], peopleId={}",
                        StreamHelpers.TraceCollection("Results for requested licenses=", licenseResults, " | "), _PeopleManager.PeopleId);

                    return new ReadOnlyCollection<bool>(licenseResults);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Request, replace or release one (or more) licenses.
        /// This method sees to it that the appropriate licenses are requested.  
        /// The readonly list returned back indicates whether or not all the specified licenses were requested, replaced, or released correctly.
        /// Licenses are immediately assigned, so no polling is necessary.
        /// </summary>
        /// <param name="licenseRequests">A collection of licenses to request, replace or release.  See remarks below.</param>
        /// <returns>A collection where each member in the collection corresponds to the validity of the license at license request
        /// index in the in LicenseRequests collection, where true means valid and false means not valid.
        /// The list is returned in same order as licenseRequests. That is, the licenseResults[i] corresponds to the result of LicenseRequests[i]</returns>
        public ReadOnlyCollection<bool> LicenseOperation(IList<LicenseRequest> licenseRequests)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    // This guard runs before the trace below, which enumerates the list.
                    Guard.ArgumentNotNull(licenseRequests, "licenseRequests");

                    TraceTopics.People.verbose("[{}], peopleId={}",
                        StreamHelpers.TraceCollection("Requested Licenses: ", licenseRequests, " | "), _PeopleManager.PeopleId);

                    return LicenseOperationImpl(licenseRequests);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously request a license.
        /// </summary>
        /// <param name="licenseRequests">The list of licenses to seek out.</param>
        /// <param name="completedCallback">The callback to invoke when the request is complete.</param>
        /// <param name="userState">The use state.</param>
        public void LicenseOperationAsync(IList<LicenseRequest> licenseRequests, EventHandler<LicenseOperationCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace contexts are opened so that the contexts can
            // carry it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    // Argument errors are thrown on the caller's thread, and no task is started.
                    Guard.ArgumentNotNull(licenseRequests, "licenseRequests");

                    var state = new AsyncLicenseManagementState(licenseRequests, taskId, completedCallback, userState);
                    // Work runs in LicenseOperationAsyncPerformTask, and the result is reported
                    // through LicenseOperationAsyncCompleted.
                    _AsyncTaskTracker.PerformTask(state, LicenseOperationAsyncPerformTask, LicenseOperationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The perform task method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void LicenseOperationAsyncPerformTask(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    // If this throws, LicenseResults stays null and the exception is rethrown to
                    // the tracker. The completion callback then receives null results.
                    asyncState.LicenseResults = LicenseOperationImpl(asyncState.LicenseRequests);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    // Rethrown so the tracker sees the failure. Swallowing it would report success
                    // with null results.
                    throw;
                }
            }
        }

        /// <summary>
        /// The task completed method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void LicenseOperationAsyncCompleted(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // LicenseResults is null when the operation failed or was cancelled.
                var args = new LicenseOperationCompletedEventArgs(asyncState.LicenseResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is used so that a failing or absent caller callback is handled by the
                // helper instead of by this code.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, TraceTopics.People, _PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Performs either a request, replace or release one (or more) licenses.
        /// This method sees to it that the appropriate licenses are requested.  
        /// The readonly list returned back indicates which licenses were requested, replaced, or released correctly.
        /// This is different than LicenseOperation in that no polling is necessary, and we have a way to distinguish between
        /// a License that is in use and a license that's not assigned.
        /// </summary>
        /// <param name="licenseRequests">A collection of licenses to request, replace or release.  See remarks below.</param>
        /// <returns>A collection where each member in the collection corresponds to the name, availability, description 
        /// information of the license validity of the license at license request index in the in LicenseRequests collection.
        /// licenseResults[i] corresponds to the result of LicenseRequests[i]</returns>
        private ReadOnlyCollection<PerformLicenseOperationResult> PerformLicenseOperationImpl(IList<LicenseRequest> licenseRequests)
        {
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                try
                {
                    // The session is checked before any message is built, so a closed session
                    // fails here rather than on send.
                    _PeopleManager.Session.CheckSession();

                    var sendMessage = _PeopleManager.Session.CreateMessage(250L);
                    var writer = sendMessage.Payload.Writer;

                    var performLicenseOperationResults = new Collection<PerformLicenseOperationResult>();
                    // The request is the count followed by one name/type pair per request, written
                    // in this exact order. The reader on the other side depends on that layout.
                    writer.Write(licenseRequests.Count);
                    foreach (LicenseRequest licenseRequest in licenseRequests)
                    {
                        // A request type not listed below is sent as 0, the same code as Query.
                        int requestType = 0;

                        // licenseRequest Name.
                        writer.Write(licenseRequest.Name);

                        // These are the wire codes for each request type. Changing a value changes
                        // what the server is asked to do.
                        switch (licenseRequest.LicenseRequestType)
                        {
                            case LicenseRequestType.Query:
                                requestType = 0;
                                break;
                            case LicenseRequestType.Release:
                                requestType = 4;
                                break;
                            case LicenseRequestType.Replace:
                                requestType = 2;
                                break;
                            case LicenseRequestType.Request:
                                requestType = 1;
                                break;
                        }

                        // Request Type.
                        writer.Write(requestType);
                    }

                    // An error reply is turned into an exception here, so the reader below only
                    // sees successful replies.
                    Message responseMessage = _PeopleManager.Session.SendMessageAndThrowIfError(sendMessage);
                    NotifierReader responseReader = responseMessage.Payload.Reader;

                    // Entries are added in the order the server writes them, so this collection is
                    // not indexed like licenseRequests. Callers that need that pairing must match
                    // by LicenseName.
                    int responseCount = responseReader.ReadInt32();
                    for (int responseIndex = 0; responseIndex < responseCount; responseIndex++)
                    {
                        string licenseName = responseReader.ReadString();
                        // None is the starting value of the fold and means that no information has
                        // been seen yet.
                        LicenseStatusType decidedStatus = LicenseStatusType.None;

                        // Each answered license carries zero or more assignment entries. With zero
                        // entries the status stays None, so the license is reported unavailable
                        // with an empty description.
                        int licenseAssigmentStatusLen = responseReader.ReadInt32();

                        for (int licenseReadIndex = 0; licenseReadIndex < licenseAssigmentStatusLen; licenseReadIndex++)
                        {
                            int licenseTypeInt = responseReader.ReadInt32();
                            LicenseStatusType licenseType = ToLicenseStatusType(licenseTypeInt);

                            // Every assignment entry is followed by a count of int/string pairs.
                            // They must be read even though they are not used, or every later read
                            // in the reply falls out of step.
                            int dataCount = responseReader.ReadInt32();
                            for (int dataCountIndex = 0; dataCountIndex < dataCount; dataCountIndex++)
                            {
                                // Read dummy ints and strings to keep in sync
                                responseReader.ReadInt32();
                                responseReader.ReadString();
                            }

                            // The entries are folded pairwise into one status. For example,
                            // NotAssigned, then LicenseUnavailable, then UserOnAnotherStation
                            // gives LicenseUnavailable after the second entry and
                            // UserOnAnotherStation after the third. An Available at any point
                            // makes the result Available.
                            decidedStatus = GetEffectiveStatusType(decidedStatus, licenseType);
                        }

                        bool isAvailable = decidedStatus == LicenseStatusType.Available;
                        // Uses the session's localization. None gives String.Empty rather than a
                        // loaded string.
                        string description = ToLicenseStatusString(decidedStatus, _PeopleManager.Session);

                        var perResult = new PerformLicenseOperationResult(licenseName, isAvailable, decidedStatus, description);
                        performLicenseOperationResults.Add(perResult);
                    }

                    return new ReadOnlyCollection<PerformLicenseOperationResult>(performLicenseOperationResults);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs either a request, replace or release one (or more) licenses.
        /// This method sees to it that the appropriate licenses are requested.  
        /// The readonly list returned back indicates which licenses were requested, replaced, or released correctly.
        /// This is different than LicenseOperation in that no polling is necessary, and we have a way to distinguish between
        /// a License that is in use and a license that's not assigned.
        /// </summary>
        /// <param name="licenseRequests">A collection of licenses to request, replace or release.  See remarks below.</param>
        /// <returns>A collection where each member in the collection corresponds to the name, availability, description 
        /// information of the license validity of the license at license request index in the in LicenseRequests collection.
        /// licenseResults[i] corresponds to the result of LicenseRequests[i]</returns>
        public ReadOnlyCollection<PerformLicenseOperationResult> PerformLicenseOperation(IList<LicenseRequest> licenseRequests)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    // This guard runs before the session is checked, so a null list fails even on
                    // a closed session.
                    Guard.ArgumentNotNull(licenseRequests, "licenseRequests");

                    return PerformLicenseOperationImpl(licenseRequests);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously request a license.
        /// </summary>
        /// <param name="licenseRequests">The list of licenses to seek out.</param>
        /// <param name="completedCallback">The callback to invoke when the request is complete.</param>
        /// <param name="userState">The use state.</param>
        public void PerformLicenseOperationAsync(IList<LicenseRequest> licenseRequests, EventHandler<PerformLicenseOperationCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    Guard.ArgumentNotNull(licenseRequests, "licenseRequests");

                    var state = new AsyncLicenseManagementState(licenseRequests, taskId, completedCallback, userState);
                    // Work runs in PerformLicenseOperationAsyncPerformTask, and the result is
                    // reported through PerformLicenseOperationAsyncCompleted.
                    _AsyncTaskTracker.PerformTask(state, PerformLicenseOperationAsyncPerformTask, PerformLicenseOperationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The perform task method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void PerformLicenseOperationAsyncPerformTask(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _PeopleManager.PeopleId);

                try
                {
                    // If this throws, PerformLicenseOperationResults stays null.
                    asyncState.PerformLicenseOperationResults = PerformLicenseOperationImpl(asyncState.LicenseRequests);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The task completed method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void PerformLicenseOperationAsyncCompleted(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // PerformLicenseOperationResults is null when the operation failed or was
                // cancelled.
                var args = new PerformLicenseOperationCompletedEventArgs(asyncState.PerformLicenseOperationResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.PerformLicenseOperationCompletedCallback, this, args, TraceTopics.People, _PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// To LicenseStatusType.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A LicenseStatusType enum</returns>
        private static LicenseStatusType ToLicenseStatusType(int value)
        {
            // Maps the server's status codes 0 to 8 onto the enum. Any other code becomes None,
            // which the fold treats as no information, so an unknown code never hides a known
            // status.
            LicenseStatusType licenseStatusType;

            switch (value)
            {
                case 0:
                    licenseStatusType = LicenseStatusType.UnknownError;
                    break;
                case 1:
                    licenseStatusType = LicenseStatusType.Available;
                    break;
                case 2:
                    licenseStatusType = LicenseStatusType.NotAssigned;
                    break;
                case 3:
                    licenseStatusType = LicenseStatusType.LicenseUnavailable;
                    break;
                case 4:
                    licenseStatusType = LicenseStatusType.UserOnAnotherStation;
                    break;
                case 5:
                    licenseStatusType = LicenseStatusType.StationAlreadyInUseOnAnotherMachine;
                    break;
                case 6:
                    licenseStatusType = LicenseStatusType.StationAlreadyInUseByAnotherUser;
                    break;
                case 7:
                    licenseStatusType = LicenseStatusType.OtherApplicationUsingLicense;
                    break;
                case 8:
                    licenseStatusType = LicenseStatusType.FeatureUnavailable;
                    break;
                default:
                    licenseStatusType = LicenseStatusType.None;
                    TraceTopics.People.warning("Error parsing LicenseStatusType from value {}.", value);
                    break;
            }
            return licenseStatusType;
        }

        /// <summary>
        /// To license status string.
        /// </summary>
        /// <param name="licenseStatusType">Type of the license status.</param>
        /// <param name="session">The session.</param>
        /// <returns></returns>
        private static string ToLicenseStatusString(LicenseStatusType licenseStatusType, Session session)
        {
            // None maps to an empty string. An enum value without its own case falls back to the
            // generic unavailable text and logs a warning.
            switch (licenseStatusType)
            {
                case LicenseStatusType.UnknownError:
                    return Localization.LoadString(session, "LICENSE_STATUS_UNKNOWN_ERROR");
                case LicenseStatusType.None:
                    return String.Empty;
                case LicenseStatusType.Available:
                    return Localization.LoadString(session, "LICENSE_STATUS_AVAILABLE");
                case LicenseStatusType.NotAssigned:
                    return Localization.LoadString(session, "LICENSE_STATUS_NOT_ASSIGNED");
                case LicenseStatusType.LicenseUnavailable:
                    return Localization.LoadString(session, "LICENSE_STATUS_LICENSE_UNAVAILABLE");
                case LicenseStatusType.UserOnAnotherStation:
                    return Localization.LoadString(session, "LICENSE_STATUS_USER_ON_ANOTHER_STATION");
                case LicenseStatusType.StationAlreadyInUseOnAnotherMachine:
                    return Localization.LoadString(session, "LICENSE_STATUS_STATION_USED_ON_ANOTHER_MACHINE");
                case LicenseStatusType.StationAlreadyInUseByAnotherUser:
                    return Localization.LoadString(session, "LICENSE_STATUS_STATION_USED_BY_ANOTHER_USER");
                case LicenseStatusType.OtherApplicationUsingLicense:
                    return Localization.LoadString(session, "LICENSE_STATUS_LICENSE_USED_BY_ANOTHER_APPLICATION");
                case LicenseStatusType.FeatureUnavailable:
                    return Localization.LoadString(session, "LICENSE_STATUS_FEATURE_UNAVAILABLE");
                default:
                    string genericStatusString = Localization.LoadString(session, "LICENSE_STATUS_GENERIC_UNAVAILABLE");
                    TraceTopics.People.warning("Error finding license status string for {}.", licenseStatusType);
                    return genericStatusString;
            }
        }

        /// <summary>
        /// Gets the effective status type of the two status types.
        /// </summary>
        /// <param name="status1">The status1.</param>
        /// <param name="status2">The status2.</param>
        /// <returns></returns>
        private static LicenseStatusType GetEffectiveStatusType(LicenseStatusType status1, LicenseStatusType status2)
        {
            // Available wins.
            if (status1 == LicenseStatusType.Available || status2 == LicenseStatusType.Available)
            {
                return LicenseStatusType.Available;
            }

            // Always take the known status.
            if (status1 == LicenseStatusType.None)
            {
                return status2;
            }
            if (status2 == LicenseStatusType.None)
            {
                return status1;
            }

            // Favor "not assigned" because we have other vectors for querying this.
            if (status1 == LicenseStatusType.NotAssigned)
            {
                return status2;
            }
            if (status2 == LicenseStatusType.NotAssigned)
            {
                return status1;
            }

            // Prefer to tell them LicenseUnavailable only if all the licenses have this status.
            if (status1 == LicenseStatusType.LicenseUnavailable)
            {
                return status2;
            }
            if (status2 == LicenseStatusType.LicenseUnavailable)
            {
                return status1;
            }

            // Other app => shortest description that wins.
            if (status1 == LicenseStatusType.OtherApplicationUsingLicense || status2 == LicenseStatusType.OtherApplicationUsingLicense)
            {
                return LicenseStatusType.OtherApplicationUsingLicense;
            }

            // Return one of them.
            return status1;
        }

        #endregion

        #region public license watching functions and variables

        /// <summary>
        /// Indicates whether or not the LicenseManagement class is currently watching any licenses.
        /// </summary>
        /// <returns>True if the LicenseManagement class is watching any licenses, otherwise false.</returns>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                try
                {
                    // A null name asks whether this instance watches any license at all.
                    return _LicenseCache.IsWatching(this, null);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Indicates whether or not the LicenseManagement class is watching this license.
        /// </summary>
        /// <param name="licenseName">Name of the license to test.</param>
        /// <returns>True if the LicenseManagement class is watching this license, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the licenseName parameter is null.</exception>
        public bool IsWatching(string licenseName)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                try
                {
                    // A null name is rejected here because in the cache query it means any
                    // license.
                    Guard.ArgumentNotNull(licenseName, "licenseName");

                    return _LicenseCache.IsWatching(this, licenseName);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Watches the status of these licenses on the server.
        /// </summary>
        /// <param name="licenseNames">License names to statuses of.</param>
        private void StartWatchingImpl(string[] licenseNames)
        {
            _LicenseCache.StartWatching(this, licenseNames);
        }

        /// <summary>
        /// Watches the status of these licenses on the server.
        /// </summary>
        /// <param name="licenseNames">License names to statuses of.</param>
        /// <exception cref="ArgumentException">Thrown when the array is empty or any one of the license name strings is null.</exception>
        public void StartWatching(string[] licenseNames)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("licenseNames=", licenseNames), _InstanceId);

                try
                {
                    // An empty array and null members are both rejected before anything reaches
                    // the cache.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(licenseNames, "licenseNames");

                    StartWatchingImpl(licenseNames);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously watches the status of these licenses on the server.
        /// </summary>
        /// <param name="licenseNames">License names to statuses of.</param>
        /// <param name="completedCallback">The callback to invoke when the request is complete.</param>
        /// <param name="userState">The user state.</param>
        /// <exception cref="ArgumentException">Thrown when the array is empty or any one of the license name strings is null.</exception>
        public void StartWatchingAsync(string[] licenseNames, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("licenseNames=", licenseNames), _InstanceId);

                try
                {
                    // The same rule as StartWatching applies, and it is checked before a task is
                    // queued, so a bad argument never starts a task.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(licenseNames, "licenseNames");

                    var state = new AsyncLicenseManagementState(licenseNames, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The perform task method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void StartWatchingAsyncPerformTask(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                try
                {
                    // StringsValue holds the names that were given to StartWatchingAsync.
                    StartWatchingImpl(asyncState.StringsValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The task completed method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void StartWatchingAsyncCompleted(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // This uses the instance id for tracing, where the operation methods use the
                // people id.
                EventHelper.SafeRaise(asyncState.AsyncCompletedCallback, this, args, TraceTopics.People, _InstanceId);
            }
        }

        /// <summary>
        /// Changes the set of watched licenses, removing or adding a list of licenses specified.
        /// </summary>
        /// <param name="licenseNamesToAdd">License names that must be added to the list of watched licenses.</param>
        /// <param name="licenseNamesToRemove">License names that needs to be removed from the watched list.</param>
        /// <param name="replaceExisting">Specifies whether the input list of licenses replaces the current list (True)
        /// or is added to (False) the list.</param>
        private void ChangeWatchedLicensesImpl(string[] licenseNamesToAdd, string[] licenseNamesToRemove, bool replaceExisting)
        {
            _LicenseCache.ChangedWatchedLicenses(this, licenseNamesToAdd, licenseNamesToRemove, replaceExisting);
        }

        /// <summary>
        /// Changes the set of watched licenses, removing or adding a list of licenses specified.
        /// </summary>
        /// <param name="licenseNamesToAdd">License names that must be added to the list of watched licenses.</param>
        /// <param name="licenseNamesToRemove">License names that needs to be removed from the watched list.</param>
        /// <param name="replaceExisting">Specifies whether the input list of licenses replaces the current list (True)
        /// or is added to (False) the list.</param>
        /// <exception cref="ArgumentNullException">Thrown when one of the license name strings is null.</exception>
        public void ChangeWatchedLicenses(string[] licenseNamesToAdd, string[] licenseNamesToRemove, bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. [{}] [{}] replace={}, InstanceId={}",
                    StreamHelpers.TraceArray("add=", licenseNamesToAdd), StreamHelpers.TraceArray("remove=", licenseNamesToRemove), replaceExisting, _InstanceId);

                try
                {
                    // Null arrays are allowed and passed through unchanged. Only null elements
                    // inside an array are rejected.
                    if (licenseNamesToAdd != null)
                    {
                        foreach (var item in licenseNamesToAdd)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("licenseNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    if (licenseNamesToRemove != null)
                    {
                        foreach (var item in licenseNamesToRemove)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("licenseNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // The null checks above must stay ahead of this call, so that the cache never
                    // receives a null name.
                    ChangeWatchedLicensesImpl(licenseNamesToAdd, licenseNamesToRemove, replaceExisting);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously changes the set of watched licenses, removing or adding a list of licenses specified.
        /// </summary>
        /// <param name="licenseNamesToAdd">License names that must be added to the list of watched licenses.</param>
        /// <param name="licenseNamesToRemove">License names that needs to be removed from the watched list.</param>
        /// <param name="replaceExisting">Specifies whether the input list of licenses replaces the current list (True)
        /// or is added to (False) the list.</param>
        /// <param name="completedCallback">The callback to invoke when the request is complete.</param>
        /// <param name="userState">The user state.</param>
        public void ChangeWatchedLicensesAsync(string[] licenseNamesToAdd, string[] licenseNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. [{}] [{}] replace={}, InstanceId={}", 
                    StreamHelpers.TraceArray("add=", licenseNamesToAdd), 
                    StreamHelpers.TraceArray("remove=", licenseNamesToRemove), 
                    replaceExisting, _InstanceId);

                try
                {
                    // The same element checks as ChangeWatchedLicenses, run before the task is
                    // queued so that errors reach the caller directly.
                    if (licenseNamesToAdd != null)
                    {
                        foreach (var item in licenseNamesToAdd)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("licenseNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    if (licenseNamesToRemove != null)
                    {
                        foreach (var item in licenseNamesToRemove)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("licenseNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    var state = new AsyncLicenseManagementState(licenseNamesToAdd, licenseNamesToRemove, replaceExisting, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, ChangeWatchedLicensesAsyncPerformTask, ChangeWatchedLicensesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The perform task method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void ChangeWatchedLicensesAsyncPerformTask(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                try
                {
                    // The arguments are passed back in the order the state constructor stored
                    // them.
                    ChangeWatchedLicensesImpl(asyncState.StringsValue, asyncState.StringsValue2, asyncState.BooleanValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The task completed method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void ChangeWatchedLicensesAsyncCompleted(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.AsyncCompletedCallback, this, args, TraceTopics.People, _InstanceId);
            }
        }

        /// <summary>
        /// Stops the connection's watching of licenses on the server.
        /// </summary>
        private void StopWatchingImpl()
        {
            _LicenseCache.StopWatching(this);
        }

        /// <summary>
        /// Stops the connection's watching of licenses on the server.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously stops the connection's watching of licenses on the server.
        /// </summary>
        /// <param name="completedCallback">The callback to invoke when the request is complete.</param>
        /// <param name="userState">The user state.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                try
                {
                    // The stop request needs no names, so the constructor that takes only the task
                    // id is used.
                    var state = new AsyncLicenseManagementState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The perform task method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void StopWatchingAsyncPerformTask(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The task completed method.
        /// </summary>
        /// <param name="asyncState">The async state.</param>
        private void StopWatchingAsyncCompleted(AsyncLicenseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.AsyncCompletedCallback, this, args, TraceTopics.People, _InstanceId);
            }
        }

        /// <summary>
        /// Indicates whether or not this license specified is assigned at current point in time.
        /// </summary>
        /// <param name="licenseName">Name of the license to test to see if assigned.</param>
        /// <returns>True if the license is assigned, otherwise false.</returns>
        /// <remarks>
        /// Note that the *true* state of whether a license is assigned can only be determined through an attempt to 
        /// acquire the license.
        /// </remarks>
        public bool IsLicenseAssigned(string licenseName)
        {
            using (TraceContext.SessionIdFromSession(_LicenseCache.PeopleManager.Session))
            using (ScopeTrace scopeTracer = TraceTopics.People.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(licenseName, "licenseName");
                    
                    // This returns what the cache currently holds. The true assignment is known
                    // only by trying to acquire the license.
                    bool isLicenseAssigned = _LicenseCache.IsLicenseAssigned(licenseName);
                    return isLicenseAssigned;
                }
                catch (Exception ex)
                {
                    TraceTopics.People.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:LicensesChanged" /> event.
        /// </summary>
        /// <param name="e">Instance containing the event data.</param>
        internal void OnLicensesChanged(LicensesEventArgs e)
        {
            // Called from outside this class when the cache's license data changes. It raises the
            // event with no handlers attached without failing.
            EventHelper.SafeRaise(LicensesChanged, this, e, TraceTopics.People, _InstanceId);
        }

        #endregion

        /// <summary>
        /// The LicenseManagement AsyncLicenseManagementState object.
        /// </summary>
        private class AsyncLicenseManagementState : AsyncTaskState
        {
            /// <summary>
            /// The two operation callbacks have different event-args types, so each gets its own
            /// field, and only one of them is set per state object.
            /// </summary>
            private readonly EventHandler<LicenseOperationCompletedEventArgs> _CompletedCallback;
            private readonly EventHandler<PerformLicenseOperationCompletedEventArgs> _PerformLicenseOperationCompletedCallback;

            public Collection<LicenseRequest> LicenseRequests { get; private set; }
            public ReadOnlyCollection<bool> LicenseResults { get; set; }
            public ReadOnlyCollection<PerformLicenseOperationResult> PerformLicenseOperationResults { get; set; }

            // Asynchronous related
            public AsyncCompletedEventHandler AsyncCompletedCallback { get; private set; }

            public string[] StringsValue { get; private set; }
            public string[] StringsValue2 { get; private set; }
            public bool BooleanValue { get; private set; }

            public EventHandler<LicenseOperationCompletedEventArgs> CompletedCallback
            {
                get { return _CompletedCallback; }
            }

            public EventHandler<PerformLicenseOperationCompletedEventArgs> PerformLicenseOperationCompletedCallback
            {
                get { return _PerformLicenseOperationCompletedCallback; }
            }

            /// <summary>
            /// The constructor for the license operation methods.
            /// </summary>
            /// <param name="licenseRequests">The license requests.</param>
            /// <param name="taskId">The task ID.</param>
            /// <param name="completedCallback">The complete callback event handler.</param>
            /// <param name="userState">The user state.</param>
            public AsyncLicenseManagementState(IList<LicenseRequest> licenseRequests, long taskId, EventHandler<LicenseOperationCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // Only the LicenseOperation callback is set here, and the PerformLicenseOperation
                // callback stays null.
                _CompletedCallback = completedCallback;
                // Collection<T> built from an IList wraps that list instead of copying it, so
                // changes the caller makes to licenseRequests before the background task reads it
                // are seen by the task.
                LicenseRequests = new Collection<LicenseRequest>(licenseRequests);
            }

            /// <summary>
            /// The constructor for the license operation methods.
            /// </summary>
            /// <param name="licenseRequests">The license requests.</param>
            /// <param name="taskId">The task ID.</param>
            /// <param name="completedCallback">The complete callback event handler.</param>
            /// <param name="userState">The user state.</param>
            public AsyncLicenseManagementState(IList<LicenseRequest> licenseRequests, long taskId, EventHandler<PerformLicenseOperationCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _PerformLicenseOperationCompletedCallback = completedCallback;
                // Only the PerformLicenseOperation callback is set here, and the LicenseOperation
                // callback stays null. Each completion handler reads only the callback that
                // belongs to its own constructor.
                LicenseRequests = new Collection<LicenseRequest>(licenseRequests);
            }

            /// <summary>
            /// The constructor for the license monitoring methods.
            /// </summary>
            /// <param name="stringsValue">stringsValue.</param>
            /// <param name="taskId">The task ID.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncLicenseManagementState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                // The array is kept by reference, not copied, so the background task reads the
                // caller's array as it is when the task runs.
                StringsValue = stringsValue;
                AsyncCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The constructor for the license monitoring methods.
            /// </summary>
            /// <param name="stringsValue">stringsValue.</param>
            /// <param name="stringsValue2">The strings value2.</param>
            /// <param name="booleanValue">The boolean value.</param>
            /// <param name="taskId">The task ID.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncLicenseManagementState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                // StringsValue holds the names to add, StringsValue2 the names to remove, and
                // BooleanValue the replace flag. ChangeWatchedLicensesAsyncPerformTask reads them
                // back in that same order.
                StringsValue = stringsValue;
                StringsValue2 = stringsValue2;
                BooleanValue = booleanValue;
                AsyncCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The constructor for the license monitoring methods.
            /// </summary>
            /// <param name="taskId">The task ID.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncLicenseManagementState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                // The stop request carries no names, so the string arrays stay null.
                AsyncCompletedCallback = completedCallback;
            }
        }
    }
}
