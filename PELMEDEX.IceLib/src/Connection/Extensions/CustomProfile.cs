/*
 * Exposes read, write, remove, flush and capability-check operations on custom profile settings by
 * forwarding each one to a CustomProfileCache that is chosen once at construction. The obsolete
 * constructor picks a legacy cache, and the private constructor picks an application-based cache
 * after a server version check. Every public operation has two forms. The synchronous form
 * validates its arguments and calls a private Impl helper that forwards to the cache. The Async
 * form validates on the caller's thread, packs its inputs into an AsyncCustomProfileState and
 * hands a perform step and a completed step to the AsyncTaskTracker. The perform step runs the
 * same Impl helper and stores any result on the state, and the completed step builds event args
 * from that result plus the state's Exception, Cancelled and UserState before raising the caller's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
	/// <summary>
	/// Allows you to read and write custom profile settings.
	/// </summary>
	public class CustomProfile
	{
		#region Private Members
		/// <summary>
		/// The one backing store for every operation, assigned once in either constructor; editing
		/// rights, the traced session and all reads and writes come from it.
		/// </summary>
		private readonly CustomProfileCache _ProfileItemCache;
		/// <summary>
		/// Built per instance from the session; it issues task ids and runs the perform/completed
		/// pairs of every Async method, which is why one state type carries fields for all
		/// operation kinds.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncCustomProfileState> _AsyncTaskTracker;
        /// <summary>
        /// Thresholds for AreApplicationBasedSettingsSupported: the bare major.minor values place
        /// the server in a release line, and the build-qualified values are the minimum accepted
        /// inside that line.
        /// </summary>
        private static readonly Version _ApplicationCustomProfilesMin42Version = new Version(4, 2);
        private static readonly Version _ApplicationCustomProfilesMin42VersionWithBuild = new Version(4, 2, 17, 1389);
        /// <summary>
        /// The 4.3 pair also governs every later release, since any version at or above 4.3 is
        /// tested only against the 4.3 build floor.
        /// </summary>
        private static readonly Version _ApplicationCustomProfilesMin43Version = new Version(4, 3);
        private static readonly Version _ApplicationCustomProfilesMin43VersionWithBuild = new Version(4, 3, 17, 1603);
        #endregion

		#region Public members
		/// <summary>
		/// Gets whether the Custom Profile settings are in legacy mode or not.
		/// </summary>
		/// <remarks>
		/// This property will return <code>true</code> if you are making use of legacy Custom Profile settings that are
		/// only available for backwards compatibility to older versions of Interaction Connect. If you are accessing
		/// the legacy settings then you will not have access to any application specific settings and will only have
		/// access to the settings in the common namespace.
		/// </remarks>
        public bool IsInLegacyMode { get; private set; }

        /// <summary>
        /// Gets a value indicating whether profile items can be modified. 
        /// </summary>
        public bool CanEditProfileItems
        {
            // Reads the cache's AllowEditing. For application-based profiles, the constructor
            // passes the cache a flag that is true only when the requested profile name matches
            // the session's own name; for legacy profiles, the legacy cache supplies the value.
            get
            {
                return _ProfileItemCache.AllowEditing;
            }
        }

        /// <summary>
        /// Gets or sets the file transfer provider used by the underlying profile cache.
        /// </summary>
        internal IFileTransferProvider FileTransferProvider
        {
            // Pure pass-through to the cache with no field of its own, so the getter returns
            // whatever the cache currently holds.
            get
            {
                return _ProfileItemCache.FileTransferProvider;
            }
            set
            {
                _ProfileItemCache.FileTransferProvider = value;
            }
        }
		#endregion

		#region Constructors and factory methods
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">The session.</param>
		[Obsolete("This constructor is obsolete, use one of the static methods to create a new Custom Profile object.")]
		public CustomProfile(Session session)
		{
			// Validation comes first, so a null session throws before any tracker or cache is
			// created.
			Guard.ArgumentNotNull(session, "session");
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncCustomProfileState>(session);

			// The legacy cache is fetched through GetInstance rather than constructed here; legacy
			// mode later makes the string SetProfileItem overloads pass false as their last
			// ProfileItem argument.
			_ProfileItemCache = LegacyCustomProfileCache.GetInstance(session);
            IsInLegacyMode = true;
		}
		#endregion

		#region Factory methods
        /// <summary>
        /// Creates a new legacy instance of <see cref="CustomProfile"/>.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to use when requesting custom profile settings.</param>
        /// <returns>A new <see cref="CustomProfile"/> object object.</returns>
        public static CustomProfile GetLegacyCustomProfile(Session session)
        {
            // Goes through the obsolete constructor, so the result is identical to calling it
            // directly: a legacy-mode object over the legacy cache.
            return new CustomProfile(session);
        }

		/// <summary>
		/// Creates a new instance of <see cref="CustomProfile"/>.
		/// </summary>
		/// <param name="session">The <see cref="Session"/> to use when requesting custom profile settings.</param>
		/// <returns>A new <see cref="CustomProfile"/> object object.</returns>
        public static CustomProfile GetApplicationCustomProfile(Session session)
        {
            // Wraps the session in CustomProfileParameters and defers to the private constructor,
            // where the version check and the editing decision happen.
            return new CustomProfile(new CustomProfileParameters(session));
        }

        /// <summary>
        /// Creates a new instance of <see cref="CustomProfile"/>.
        /// </summary>
        /// <param name="parameters">The <see cref="CustomProfileParameters"/> defining the application context.</param>
        /// <returns>A new <see cref="CustomProfile"/> object object.</returns>
        public static CustomProfile GetApplicationCustomProfile(CustomProfileParameters parameters)
        {
            // Same path as the session overload but with caller-built parameters; a null argument
            // is rejected by the private constructor's guard.
            return new CustomProfile(parameters);
        }

        /// <summary>
        /// Creates a new instance of <see cref="CustomProfile"/>.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to use when requesting custom profile settings.</param>
        /// <param name="applicationProfileName">The name of the application profile for the application from which to retrieve Custom Profile settings.</param>
        /// <returns>A new <see cref="CustomProfile"/> object object.</returns>
        /// <remarks>
        /// Caution should be used when using this method as it will allow retrieval and modification of Custom Profile
        /// settings to occur on behalf of other applications. This method is provided to allow administrative applications
        /// to support application based Custom Profile settings.
        /// </remarks>
        public static CustomProfile GetOtherApplicationCustomProfile(Session session, string applicationProfileName)
        {
            // The private constructor gives the cache allowEditing false unless
            // applicationProfileName equals the session's own profile name ignoring case, so a
            // profile for another application is opened without edit rights.
            return new CustomProfile(new CustomProfileParameters(session, applicationProfileName));
        }

        /// <summary>
        /// Checks version to find if Custom Profile settings support application settings.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> to use when requesting custom profile settings.</param>
        /// <returns>true if Custom Profile settings will use application settings and support unsigned data types, false otherwise.</returns>
        /// <remarks>
        /// Checks to see if connecting to server version 4.2 at 4.2.17.1389 or higher, or server version 4.3 or newer at 4.3.17.1603 or higher.
        /// </remarks>
        public static bool AreApplicationBasedSettingsSupported(Session session)
        {
            // A null session throws here, before any version is read.
            Guard.ArgumentNotNull(session, "session");
            bool appBasedSettings = false;
            if (session.SessionManagerVersion >= _ApplicationCustomProfilesMin43Version)
            {
                appBasedSettings = session.SessionManagerVersion >= _ApplicationCustomProfilesMin43VersionWithBuild;
            }
            else if (session.SessionManagerVersion >= _ApplicationCustomProfilesMin42Version)
            {
                appBasedSettings = session.SessionManagerVersion >= _ApplicationCustomProfilesMin42VersionWithBuild;
            }

            // Versions below 4.2 match neither branch and return the initial false.
            return appBasedSettings;
        }

        /// <summary>
        /// Builds an application-based profile in four steps: guard the parameters, create the
        /// tracker, refuse unsupported servers, then derive the editing flag and fetch the cache.
        /// </summary>
        private CustomProfile(CustomProfileParameters parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncCustomProfileState>(parameters.Session);
            // Start by check if the session is of the proper version.
            if (!AreApplicationBasedSettingsSupported(parameters.Session))
            {
                // No fallback to legacy mode happens here; a server below the thresholds makes
                // every application-profile factory throw, and only GetLegacyCustomProfile still
                // works.
                throw new ServerOperationNotSupportedException();
            }
            TraceTopics.Session.note("Using application based Custom Profile settings.");

            // The application profile name the session itself runs under; it is used only to
            // decide editing rights below.
            string currentProfileName = parameters.Session.GetSessionSettings().ApplicationProfileName;
            // Ordinal and case-insensitive: a session on profile "Agent" asking for "AGENT" gets
            // allowEditing true, while asking for "Supervisor" gets false.
            bool allowEditing = string.Compare(currentProfileName, parameters.ApplicationProfileName, StringComparison.OrdinalIgnoreCase) == 0;
            // The cache is obtained through GetInstance with both the parameters and the computed
            // flag, and serves as this object's only store from then on.
            _ProfileItemCache = ApplicationBasedCustomProfileCache.GetInstance(parameters, allowEditing);
            IsInLegacyMode = false;
        }
		#endregion

		#region Private Helpers
		/// <summary>
		/// Produces printable text only when it will actually be traced. A null value or a disabled
		/// trace level returns null without calling ToString, so no formatting cost is paid when
		/// tracing is off.
		/// </summary>
		private string GetTracedStringValue(object value, int traceLevel)
		{
			if (value == null || !TraceTopics.Session.should_trace(traceLevel))
			{
				return null;
			}

			// Any value that implements IEnumerable is formatted by I3Trace.format_collection;
			// every other value uses its own ToString.
			System.Collections.IEnumerable enumerable = value as System.Collections.IEnumerable;
			return enumerable == null ? value.ToString() : I3Trace.format_collection(enumerable);
		}

		/// <summary>
		/// Shared lookup for the sync and async Get paths. It returns the cache's item, or null
		/// when there is none, and adds only tracing around the cache call.
		/// </summary>
		private ProfileItem GetProfileItemImpl(string namespacePath, string key)
		{
			ProfileItem rtn = _ProfileItemCache.GetCachedProfileItem(namespacePath, key);

			if (rtn != null)
			{
				// This outer check keeps the value from being formatted at all unless verbose
				// tracing is on; GetTracedStringValue repeats the same level test internally.
				if (TraceTopics.Session.should_trace(I3Trace.TraceLevel_VerboseNote))
				{
					string valueAsStr = GetTracedStringValue(rtn.Value, I3Trace.TraceLevel_VerboseNote);

					// OverflowTracer splits the text into parts. The first part is logged with the
					// header line, and this loop writes each further part as its own verbose line
					// until AreMoreParts is false.
					StreamHelpers.OverflowTracer tracer = new StreamHelpers.OverflowTracer(valueAsStr);

					TraceTopics.Session.verbose(
						"Got a ProfileItem. namespacePath={} key={} value=\n{}",
						namespacePath, key, tracer.GetNextPart());

					while (tracer.AreMoreParts)
					{
						// Continuation parts use a bare "{}" template, so they appear as plain
						// text beneath the header line.
						TraceTopics.Session.verbose("{}", tracer.GetNextPart());
					}
				}
			}
			else
			{
				// A missing item is reported only in the trace; the caller receives null, not an
				// exception.
				TraceTopics.Session.verbose("No ProfileItem was found for namespacePath={} key={}",
					namespacePath, key);
			}

			return rtn;
		}
		#endregion

		#region Get Profile Item Methods (synchronous)

		/// <summary>
		/// Gets a specified value from the custom profile settings.
		/// </summary>
        public ProfileItem GetProfileItem(string namespacePath, string key)
		{
            // The session-id context and scope cover validation, lookup and the exception log, so
            // every trace line from this call carries the cache's session.
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. namespacePath={} key={}", namespacePath, key);

                try
                {
                    // Both arguments must be non-null and non-empty. The guards sit inside the
                    // try, so a failed guard is logged before it propagates.
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");

                    return GetProfileItemImpl(namespacePath, key);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    // throw; rethrows the same exception with its original stack trace after it
                    // has been logged; the other catch blocks follow the same pattern.
                    throw;
                }
            }
		}
		#endregion

		#region Get Profile Item Methods (asynchronous)
		/// <summary>
		/// Gets a specified value from the custom profile settings.
		/// Results via a GetProfileItemCompleted event.
		/// </summary>
        public void GetProfileItemAsync(string namespacePath, string key, EventHandler<GetProfileItemCompletedEventArgs> completedCallback, object userState)
		{
			// The task id is taken before validation, so even an argument failure is traced under
			// this task's id.
			long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. namespacePath={}", namespacePath);

                try
                {
                    // Validation runs on the caller's thread, so bad arguments throw from this
                    // method directly instead of reaching the completion callback.
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");

                    // This state overload stores the path, the key and the GetProfileItem
                    // callback; the result field is filled later by the perform step.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(namespacePath, key, taskId, completedCallback, userState);

                    // GetProfileItemAsyncPerformTask writes _ProfileItemReturn on the state, and
                    // GetProfileItemAsyncCompleted reads it back and raises the callback.
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        GetProfileItemAsyncPerformTask,
                        GetProfileItemAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
		}

        /// <summary>
        /// Worker step. It opens its own session and task-id contexts because it is a separate
        /// entry point, then runs the same lookup as the sync path and stores the result, which may
        /// be null.
        /// </summary>
        private void GetProfileItemAsyncPerformTask(AsyncCustomProfileState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    asyncState._ProfileItemReturn = GetProfileItemImpl(
                        asyncState._NamespacePathValue,
                        asyncState._KeyValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    // Rethrowing passes the failure back to the tracker instead of swallowing it;
                    // _ProfileItemReturn then keeps its default null.
                    throw;
                }
            }
		}
        /// <summary>
        /// Completion step. It packs the stored item together with whatever Exception, Cancelled
        /// and UserState the state holds, so a failed lookup arrives as a null item alongside the
        /// error fields.
        /// </summary>
        private void GetProfileItemAsyncCompleted(AsyncCustomProfileState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                GetProfileItemCompletedEventArgs e = new GetProfileItemCompletedEventArgs(
                    asyncState._ProfileItemReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // The callback comes from the state, not from an event on this class, and
                // SafeRaise also receives the Session trace topic.
                EventHelper.SafeRaise(asyncState._GetProfileItemCompletedCallback, this, e, TraceTopics.Session);
            }
		}
		#endregion

		#region Get Namespace Contents methods (synchronous)
        /// <summary>
        /// Does no validation or tracing of its own; both callers validate first, and the
        /// dictionary is returned from the cache as is.
        /// </summary>
        private IDictionary<string, ProfileItem> GetNamespaceContentsImpl(string namespacePath)
        {
            return _ProfileItemCache.GetCachedProfileItems(namespacePath);
        }

		/// <summary>
		/// Gets a set of values from the custom profile settings using the fiven namespace.
		/// </summary>
        public IDictionary<string, ProfileItem> GetNamespaceContents(string namespacePath)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
			    TraceTopics.Session.status("Invoked. namespacePath={}", namespacePath);

                try
                {
                    // Only the path is checked here; a null or empty path throws before the cache
                    // is asked.
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");

                    return GetNamespaceContentsImpl(namespacePath);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
		}
		#endregion

		#region Get Namespace Contents methods (asynchronous)
		/// <summary>
		/// Gets a set of values from the custom profile settings using the fiven namespace.
		/// Results via a GetNamespaceContentsCompleted event.
		/// </summary>
        public void GetNamespaceContentsAsync(string namespacePath, EventHandler<GetNamespaceContentsCompletedEventArgs> completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
			    TraceTopics.Session.status("Invoked. namespacePath={}", namespacePath);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");

                    // The GetNamespaceContents handler type selects the path-only constructor that
                    // fills _GetNamespaceContentsCompletedCallback. RemoveNamespaceContentsAsync
                    // passes the same kinds of arguments, but its AsyncCompletedEventHandler
                    // selects a different constructor.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(namespacePath, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        GetNamespaceContentsAsyncPerformTask,
                        GetNamespaceContentsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
		}

        private void GetNamespaceContentsAsyncPerformTask(AsyncCustomProfileState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // Stores the dictionary for the completion step; if the cache call throws,
                    // _ProfileItemsReturn stays null.
                    asyncState._ProfileItemsReturn = GetNamespaceContentsImpl(asyncState._NamespacePathValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
		}

        private void GetNamespaceContentsAsyncCompleted(AsyncCustomProfileState asyncState)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Reads the dictionary left by the perform step, which is null after a failure,
                // and pairs it with the state's outcome fields.
                GetNamespaceContentsCompletedEventArgs e = new GetNamespaceContentsCompletedEventArgs(
                    asyncState._ProfileItemsReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(asyncState._GetNamespaceContentsCompletedCallback, this, e, TraceTopics.Session);
            }
		}
		#endregion

		#region Set Profile Item methods (synchronous)
		/// <summary>
		/// Single funnel for every write, used by both SetProfileItem overloads and by the async
		/// perform step.
		/// </summary>
		private void SetProfileItemImpl(ProfileItem profileItem)
		{
            _ProfileItemCache.SetProfileItem(profileItem);
		}

	    /// <summary>
		/// Sets a specific value in the custom profile settings.
		/// </summary>
	    public void SetProfileItem(string namespacePath, string key, object value)
		{
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                // The object value is traced through GetTracedStringValue at Status level, so it
                // is stringified only when status tracing is enabled.
                TraceTopics.Session.status(
                    "Invoked. namespacePath={} key={} value={}",
                    namespacePath, key, GetTracedStringValue(value, I3Trace.TraceLevel_Status));

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");
                    // Null values are rejected, so writing null cannot clear a setting; deleting
                    // one goes through RemoveProfileItem.
                    Guard.ArgumentNotNull(value, "value");

                    // The path is normalized by CustomProfileCache.NormalizeNamespacePath before
                    // the item is built; the Get and Remove paths, by contrast, pass the caller's
                    // path to the cache unchanged. This overload uses the three-argument
                    // ProfileItem constructor.
                    ProfileItem profileItem = new ProfileItem(CustomProfileCache.NormalizeNamespacePath(namespacePath), key, value);
                    SetProfileItemImpl(profileItem);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
		}

        /// <summary>
        /// Sets a specific value in the custom profile settings.
        /// </summary>
        public void SetProfileItem(string namespacePath, string key, string value)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                // A string value is traced as is, without going through GetTracedStringValue.
                TraceTopics.Session.status(
                    "Invoked. namespacePath={} key={} value={}",
                    namespacePath, key, value);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");
                    Guard.ArgumentNotNull(value, "value");

                    // Adds a fourth argument, !IsInLegacyMode, which is true for application-based
                    // objects and false for legacy ones; this is the only difference from the
                    // object overload's item construction.
                    ProfileItem profileItem = new ProfileItem(CustomProfileCache.NormalizeNamespacePath(namespacePath), key, value, !this.IsInLegacyMode);
                    SetProfileItemImpl(profileItem);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
		#endregion

		#region Set Profile Item methods (asynchronous)
        /// <summary>
        /// Sets a specific value in the custom profile settings.
        /// </summary>
        public void SetProfileItemAsync(string namespacePath, string key, object value, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status(
                    "Invoked. namespacePath={} key={} value={}",
                    namespacePath, key, GetTracedStringValue(value, I3Trace.TraceLevel_Status));

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");
                    Guard.ArgumentNotNull(value, "value");

                    // The item is built and its path normalized on the caller's thread, so the
                    // worker only hands the finished item to the cache.
                    ProfileItem profileItem = new ProfileItem(CustomProfileCache.NormalizeNamespacePath(namespacePath), key, value);

                    // The ProfileItem-based state constructor keeps only the item and the plain
                    // completion callback.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(profileItem, taskId, completedCallback, userState);    

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        SetProfileItemAsyncPerformTask,
                        SetProfileItemAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets a specific value in the custom profile settings.
        /// </summary>
        public void SetProfileItemAsync(string namespacePath, string key, string value, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status(
                    "Invoked. namespacePath={} key={} value={}",
                    namespacePath, key, value);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");
                    Guard.ArgumentNotNull(value, "value");

                    // Built the same way as in the sync string overload, including the
                    // !IsInLegacyMode flag, so sync and async string writes create items from the
                    // same arguments.
                    ProfileItem profileItem = new ProfileItem(CustomProfileCache.NormalizeNamespacePath(namespacePath), key, value, !this.IsInLegacyMode);

                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(profileItem, taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        SetProfileItemAsyncPerformTask,
                        SetProfileItemAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared worker for both async Set overloads; it writes the prebuilt item through
        /// SetProfileItemImpl and stores nothing back on the state.
        /// </summary>
        private void SetProfileItemAsyncPerformTask(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    SetProfileItemImpl(asyncState._ProfileItemValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// A Set has no result value, so completion reports only Exception, Cancelled and UserState
        /// through _CompletedCallback.
        /// </summary>
        private void SetProfileItemAsyncCompleted(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Session);
            }
        }
		#endregion

        #region Remove Profile Item methods (synchronous)
        /// <summary>
        /// Passes the caller's path and key to the cache exactly as given; no normalization happens
        /// on this path.
        /// </summary>
        private void RemoveProfileItemImpl(string namespacePath, string key)
        {
            _ProfileItemCache.RemoveProfileItem(namespacePath, key);
        }

        /// <summary>
        /// Removes a specific value in the custom profile settings.
        /// </summary>
        public void RemoveProfileItem(string namespacePath, string key)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. namespacePath={} key={}", namespacePath, key);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    // Remove checks the same two arguments as Get, but has no value argument to
                    // guard.
                    Guard.ArgumentNotNullOrEmptyString(key, "key");

                    RemoveProfileItemImpl(namespacePath, key);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        #endregion

        #region Remove Profile Item methods (asynchronous)
        /// <summary>
        /// Removes a specific value in the custom profile settings.
        /// </summary>
        public void RemoveProfileItemAsync(string namespacePath, string key, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. namespacePath={} key={}", namespacePath, key);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");
                    Guard.ArgumentNotNullOrEmptyString(key, "key");

                    // Path, key and an AsyncCompletedEventHandler select the constructor that
                    // fills _CompletedCallback; the GetProfileItem field is used only when that
                    // event handler type is passed.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(
                        namespacePath,
                        key,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        RemoveProfileItemAsyncPerformTask,
                        RemoveProfileItemAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Worker step that removes the stored key; it writes nothing back, so completion can only
        /// report success, failure or cancellation.
        /// </summary>
        private void RemoveProfileItemAsyncPerformTask(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    RemoveProfileItemImpl(asyncState._NamespacePathValue, asyncState._KeyValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        private void RemoveProfileItemAsyncCompleted(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // Uses the plain _CompletedCallback set by the path-and-key constructor for this
                // operation.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Session);
            }
        }
        #endregion

        #region Remove Namespace Contents methods (synchronous)
        /// <summary>
        /// Clears every item under the path in one cache call, and uses the path as given, like the
        /// other Remove method.
        /// </summary>
        private void RemoveNamespaceContentsImpl(string namespacePath)
        {
            _ProfileItemCache.RemoveNamespaceContents(namespacePath);
        }

        /// <summary>
        /// Removes all values from the custom profile settings using the given namespace path.
        /// </summary>
        public void RemoveNamespaceContents(string namespacePath)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. namespacePath={}", namespacePath);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");

                    RemoveNamespaceContentsImpl(namespacePath);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        #endregion

        #region Remove Namespace Contents methods (asynchronous)
        /// <summary>
        /// Removes all values from the custom profile settings using the given namespace path.
        /// </summary>
        public void RemoveNamespaceContentsAsync(string namespacePath, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. namespacePath={}", namespacePath);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(namespacePath, "namespacePath");

                    // Path plus an AsyncCompletedEventHandler selects the constructor that fills
                    // _NamespacePathValue and _CompletedCallback.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(
                        namespacePath,
                        taskId,
                        completedCallback,
                        userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        RemoveNamespaceContentsAsyncPerformTask,
                        RemoveNamespaceContentsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        private void RemoveNamespaceContentsAsyncPerformTask(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // Uses the path captured on the caller's thread; nothing is returned to the
                    // state.
                    RemoveNamespaceContentsImpl(asyncState._NamespacePathValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        private void RemoveNamespaceContentsAsyncCompleted(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Session);
            }
        }
        #endregion

        #region Flush Changes methods (synchronous)
        /// <summary>
        /// The cache decides which changes count as outstanding; this wrapper adds no buffering of
        /// its own.
        /// </summary>
        private void FlushChangesImpl()
        {
            _ProfileItemCache.FlushChanges();
        }

        /// <summary>
        /// Flushes any outstanding changes to the server.
        /// </summary>
        public void FlushChanges()
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    FlushChangesImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        #endregion

        #region Flush Changes methods (asynchronous)

        /// <summary>
        /// Flushes any outstanding changes to the server.
        /// </summary>
        public void FlushChangesAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // The taskId-plus-AsyncCompletedEventHandler constructor stores only the
                    // callback, because a flush needs no inputs.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        FlushChangesAsyncPerformTask,
                        FlushChangesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        private void FlushChangesAsyncPerformTask(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // The same flush as the sync path, run on the tracker's worker; failures are
                    // logged and rethrown to the tracker.
                    FlushChangesImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        private void FlushChangesAsyncCompleted(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // Reports only the outcome fields, since a flush has no result.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Session);
            }
        }

        /// <summary>
        /// Used to track the required state during an asynchronous operation.
        /// </summary>
        private class AsyncCustomProfileState : AsyncTaskState
        {
            #region Public fields
            /// <summary>
            /// One state type serves every async operation. Each constructor fills only the fields
            /// its operation needs and leaves the rest null or false, so each completed step reads
            /// the callback field that its matching constructor set.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<GetNamespaceContentsCompletedEventArgs> _GetNamespaceContentsCompletedCallback;
            public readonly EventHandler<GetProfileItemCompletedEventArgs> _GetProfileItemCompletedCallback;
            public readonly EventHandler<CheckForApplicationBasedSettingsCompletedEventArgs> _CheckForApplicationBasedSettingsCompletedCallback;

            /// <summary>
            /// Inputs captured on the caller's thread; they are readonly, so nothing can change
            /// them between the perform and completed steps.
            /// </summary>
            public readonly string _NamespacePathValue;
            public readonly string _KeyValue;
            public readonly ProfileItem _ProfileItemValue;

            /// <summary>
            /// Results written by the perform step and read by the completed step; they keep their
            /// defaults, null or false, if the perform step throws.
            /// </summary>
            public IDictionary<string, ProfileItem> _ProfileItemsReturn;
            public ProfileItem _ProfileItemReturn;
            public bool _ApplicationBasedSettingsReturn;
            #endregion

            #region Constructor(s)
            /// <summary>
            /// Used by FlushChangesAsync; only the plain completion callback is stored.
            /// </summary>
            public AsyncCustomProfileState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by GetProfileItemAsync. RemoveProfileItemAsync passes the same path and key,
            /// but with an AsyncCompletedEventHandler, which picks the overload that fills
            /// _CompletedCallback instead.
            /// </summary>
            public AsyncCustomProfileState(string namespacePathValue, string keyValue, long taskId, EventHandler<GetProfileItemCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _NamespacePathValue = namespacePathValue;
                _KeyValue = keyValue;
                _GetProfileItemCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by GetNamespaceContentsAsync; _KeyValue stays null.
            /// </summary>
            public AsyncCustomProfileState(string namespacePathValue, long taskId, EventHandler<GetNamespaceContentsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _NamespacePathValue = namespacePathValue;
                _GetNamespaceContentsCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by RemoveNamespaceContentsAsync; only the path and the plain callback are set.
            /// </summary>
            public AsyncCustomProfileState(string namespacePathValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _NamespacePathValue = namespacePathValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by RemoveProfileItemAsync.
            /// </summary>
            public AsyncCustomProfileState(string namespacePathValue, string keyValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _NamespacePathValue = namespacePathValue;
                _KeyValue = keyValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by both SetProfileItemAsync overloads. The path and key live inside the item,
            /// so _NamespacePathValue and _KeyValue stay null.
            /// </summary>
            public AsyncCustomProfileState(ProfileItem profileItemValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _ProfileItemValue = profileItemValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by CheckForApplicationBasedSettingsAsync. It differs from the flush constructor
            /// only in its callback type, so callers must pass a typed handler, as the public
            /// methods do.
            /// </summary>
            public AsyncCustomProfileState(long taskId, EventHandler<CheckForApplicationBasedSettingsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CheckForApplicationBasedSettingsCompletedCallback = completedCallback;
            }
            #endregion
        }
        #endregion


        #region Check for Application Based Settings methods (synchronous)

        /// <summary>
        /// The answer comes from the cache's HasApplicationBasedSettings, not from the server
        /// version check done during construction.
        /// </summary>
        private bool CheckForApplicationBasedSettingsImpl()
        {
            return _ProfileItemCache.HasApplicationBasedSettings();
        }

        /// <summary>
        /// Checks for the existence of remote application based settings on the client's CustomProfilePath.
        /// </summary>
        public bool CheckForApplicationBasedSettings()
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    return CheckForApplicationBasedSettingsImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        #endregion


        #region Check for Application Based Settings methods (asynchronous)
        /// <summary>
        /// Checks for the existence of remote application based settings on the client's CustomProfilePath.
        /// </summary>
        public void CheckForApplicationBasedSettingsAsync(EventHandler<CheckForApplicationBasedSettingsCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // The CheckForApplicationBasedSettings handler type selects the constructor
                    // that fills _CheckForApplicationBasedSettingsCompletedCallback.
                    AsyncCustomProfileState asyncState = new AsyncCustomProfileState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(
                          asyncState,
                          CheckForApplicationBasedSettingsAsyncPerformTask,
                          CheckForApplicationBasedSettingsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        private void CheckForApplicationBasedSettingsAsyncPerformTask(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // Stores the boolean for the completion step; if the cache call throws, the
                    // field keeps its default false.
                    asyncState._ApplicationBasedSettingsReturn = CheckForApplicationBasedSettingsImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Reports the stored boolean, which is also false after a failure, so a caller must check
        /// the error and cancel fields before treating false as a real answer.
        /// </summary>
        private void CheckForApplicationBasedSettingsAsyncCompleted(AsyncCustomProfileState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ProfileItemCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                CheckForApplicationBasedSettingsCompletedEventArgs e = new CheckForApplicationBasedSettingsCompletedEventArgs(
                    asyncState._ApplicationBasedSettingsReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CheckForApplicationBasedSettingsCompletedCallback, this, e, TraceTopics.Session);
            }
        }
        #endregion
    }
}
