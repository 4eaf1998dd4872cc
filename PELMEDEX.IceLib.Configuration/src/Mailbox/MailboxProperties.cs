using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

// Disable XML comments warning since not all elements of IceLib are flushed out yet
#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
    /// <summary>
    /// <para>The mailbox properties class lets you control how mailboxes are assigned to users. This involves determining
    ///    what the mailbox resource is, among other things. 
    /// </para>
    ///	</summary>
    public class MailboxProperties
    {
        /// <summary>
        /// The property enumeration.
        /// </summary>
        #region ConfigurationNamespace Version 22

        internal enum Property
        {
            /// <summary>
            /// These numbers sit in one contiguous block, 6500 to 6504; keep new members inside the
            /// block rather than reusing a number.
            /// </summary>
            Mailbox_DirectoryMoniker = 6500,
            Mailbox_DisplayName = 6501,
            Mailbox_EmailAddress = 6502,
            Mailbox_MailboxMoniker = 6503,
            Mailbox_Type = 6504
        }

        #endregion

        /// <summary>
        /// Gives each instance its own id so trace lines from several MailboxProperties objects can
        /// be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly UserConfiguration _UserConfiguration;
        private readonly AsyncTaskTracker<AsyncMailboxPropertiesState> _AsyncTaskTracker;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userConfiguration">The <see cref="UserConfiguration"/> object corresponding
        /// to the MailboxProperties object being created.</param>
        internal MailboxProperties(UserConfiguration userConfiguration)
        {
            _UserConfiguration = userConfiguration;
            // The tracker is tied to the session of the owning configuration manager, so every
            // background task created here runs against that session.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncMailboxPropertiesState>(_UserConfiguration.CacheData.ConfigurationManager.Session);
        }

        #region Properties

        /// <summary>
        /// Gets the mailbox type. This type can optionally be changed.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, MailboxType> Type
        {
            get
            {
                // Each getter reads the live cached property on every call rather than holding a
                // copy, so it always reflects values set through ApplyMailboxSettings.
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, MailboxType>>(
                    UserConfiguration.Property.Mailbox_Type);
            }
        }

        /// <summary>
        /// Gets the mailbox display name. This string is what is displayed; the rest of the strings are for
        /// programmatic use only and are determined by the mailbox settings. This property can optionally be changed.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> DisplayName
        {
            get
            {
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(
                    UserConfiguration.Property.Mailbox_DisplayName);
            }
        }

        /// <summary>
        /// Gets the .NET directory moniker to use when displaying this mailbox. This property can optionally be
        /// changed.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> DirectoryMoniker
        {
            get
            {
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(
                    UserConfiguration.Property.Mailbox_DirectoryMoniker);
            }
        }

        /// <summary>
        /// Gets the email address to add to the domain to create this user's mailbox. It is not necessarily the
        /// final email address. This property can optionally be changed.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> EmailAddress
        {
            get
            {
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(
                    UserConfiguration.Property.Mailbox_EmailAddress);
            }
        }

        /// <summary>
        /// Gets the .NET moniker to use when accessing or contacting this mailbox. This property can optionally be changed.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> MailboxMoniker
        {
            get
            {
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(
                    UserConfiguration.Property.Mailbox_MailboxMoniker);
            }
        }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Retrieves the values for the given mailbox settings and sets them on the mailbox properties.
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to apply.</param>
        private void ApplyMailboxSettingsImpl(MailboxSettings mailboxSettings)
        {
            // The server lookup happens before any property is touched. If it throws, no mailbox
            // property is changed.
            MailboxRetrievedValues retrievedValues = RetrievePropertiesForMailboxSettingsImpl(mailboxSettings);
            // The retrieved values are traced before being applied, so the log shows what the
            // server returned even if a later set fails.
            TraceTopics.Configuration.status("MailboxRetrievedValues={}", retrievedValues);
            // The five sets run in this order and are not rolled back. If one throws, the
            // properties set before it keep their new values and the rest keep their old ones.
            Type.SetValue(retrievedValues.Type, true);
            DisplayName.SetValue(retrievedValues.DisplayName, true);
            DirectoryMoniker.SetValue(retrievedValues.DirectoryMoniker, true);
            EmailAddress.SetValue(retrievedValues.EmailAddress, true);
            MailboxMoniker.SetValue(retrievedValues.MailboxMoniker, true);
        }

        /// <summary>
        /// <para>Applies the specified mailbox settings to the user. The values retrieved for the settings are set
        /// on the mailbox properties; to make them current, you must call CommitChanges() on UserConfiguration.
        /// </para>
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to apply. This value cannot be null.</param>
        public void ApplyMailboxSettings(
            MailboxSettings mailboxSettings)
        {
            // The session id is pushed into the trace context first, so every line written inside
            // this block carries it.
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_UserConfiguration.CacheData.ConfigurationManager.Session))
            {
                using (var tracer = TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status(
                        "User='{}', MailboxSettings='{}', InstanceId={}",
                        this._UserConfiguration.CacheData.Id.Id, mailboxSettings, this._InstanceId);
                    try
                    {
                        // The null check is inside the try so that an argument failure is traced
                        // with the instance id before it reaches the caller.
                        Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

                        ApplyMailboxSettingsImpl(mailboxSettings);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                        // The exception is rethrown unchanged, so tracing never hides a failure
                        // from the caller.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Asynchronously applies the specified mailbox settings to the user. The values retrieved for the settings
        /// are set on the mailbox properties; to make them current, you must call CommitChanges() on UserConfiguration.
        /// </para>
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to apply. This value cannot be null.</param>
        /// <param name="completedCallback">An <see cref="AsyncCompletedEventHandler"/> delegate that
        /// represents the method to be invoked upon operation completion.</param>
        /// <param name="userState">User-defined data. This data is preserved as it was given and
        /// sent in the asynchronous callback.</param>
        public void ApplyMailboxSettingsAsync(
            MailboxSettings mailboxSettings,
            AsyncCompletedEventHandler completedCallback,
            Object userState)
        {
            // Get task id
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;
            // The task id is created before the trace context is opened, so even the entry trace
            // and a null-argument failure carry this task's id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status(
                    "User='{}', MailboxSettings='{}', InstanceId={}",
                    this._UserConfiguration.CacheData.Id.Id, mailboxSettings, this._InstanceId);
                try
                {
                    // A null argument throws here on the caller's thread. No task is started and
                    // the completion callback is not raised.
                    Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

                    // This constructor overload stores only the AsyncCompletedEventHandler. The
                    // Retrieve callback on this state stays null, and the completion method reads
                    // only the matching one.
                    var asyncState = new AsyncMailboxPropertiesState(mailboxSettings, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        ApplyMailboxSettingsAsyncPerformTask,
                        ApplyMailboxSettingsAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the specified mailbox settings to the user.
        /// </summary>
        /// <param name="asyncState">A state object containing necessary data for the call.</param>
        private void ApplyMailboxSettingsAsyncPerformTask(AsyncMailboxPropertiesState asyncState)
        {
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;

            // The session and task ids are pushed again because this method runs under the
            // tracker, outside the using blocks of the method that started the task.
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (var tracer = TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", this._InstanceId);
                    try
                    {
                        ApplyMailboxSettingsImpl(asyncState.MailboxSettings);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                        // The exception is rethrown rather than swallowed so the failure goes back
                        // through PerformTask instead of ending here.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Method invoked when the task has completed.
        /// </summary>
        /// <param name="asyncState">A state object containing necessary data for the call.</param>
        private void ApplyMailboxSettingsAsyncCompleted(AsyncMailboxPropertiesState asyncState)
        {
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;

            // The trace context is restored here for the same reason as in the perform step, so
            // that callback tracing is tagged with this task.
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Error, cancellation and user state are passed through exactly as the state
                // object holds them. The user state is the object the caller gave to
                // ApplyMailboxSettingsAsync.
                var completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise, with the tracing topic and
                // instance id, rather than invoked directly.
                EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    completedEventArgs,
                    TraceTopics.Configuration,
                    this._InstanceId);
            }
        }

        /// <summary>
        /// Retrieves the values for the given mailbox settings from the server.
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to retrieve values for.</param>
        /// <returns>A set of <see cref="MailboxRetrievedValues"/>.</returns>
        private MailboxRetrievedValues RetrievePropertiesForMailboxSettingsImpl(MailboxSettings mailboxSettings)
        {
            // This is the single path to the server lookup, shared by the blocking, background and
            // apply operations.
            return UserConfigurationList.RetrievePropertiesForMailboxSettings(_UserConfiguration.CacheData.ConfigurationManager, mailboxSettings);
        }

        /// <summary>
        /// <para>Returns a set of <see cref="MailboxRetrievedValues"/> given mailbox settings. These settings
        /// can then be set individually specific to the desired usage. This method does not make the recommended
        /// values current; to do so, you must call CommitChanges() on UserConfiguration.</para>
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to apply. This value cannot be null.</param>
        /// <returns>A set of <see cref="MailboxRetrievedValues"/>.</returns>
        public MailboxRetrievedValues RetrievePropertiesForMailboxSettings(
            MailboxSettings mailboxSettings)
        {
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_UserConfiguration.CacheData.ConfigurationManager.Session))
            {
                using (var tracer = TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status(
                        "User='{}', MailboxSettings='{}', InstanceId={}",
                        this._UserConfiguration.CacheData.Id.Id, mailboxSettings, this._InstanceId);
                    try
                    {
                        // A null argument is traced and rethrown like any other failure, and no
                        // server call is made.
                        Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

                        MailboxRetrievedValues result = RetrievePropertiesForMailboxSettingsImpl(mailboxSettings);
                        TraceTopics.Configuration.status("MailboxRetrievedValues={}", result);
                        return result;
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Returns a set of <see cref="MailboxRetrievedValues"/> given mailbox settings. These settings
        /// can then be set individually specific to the desired usage. This method does not make the recommended
        /// values current; to do so, you must call CommitChanges() on UserConfiguration.</para>
        /// </summary>
        /// <param name="mailboxSettings">Mailbox settings to apply. This value cannot be null.</param>
        /// <param name="completedCallback">An <see cref="EventHandler"/> delegate that
        /// represents the method to be invoked upon operation completion.</param>
        /// <param name="userState">User-defined data. This data is preserved as it was given
        /// and sent in the asynchronous callback.</param>
        public void RetrievePropertiesForMailboxSettingsAsync(
            MailboxSettings mailboxSettings,
            EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> completedCallback,
            Object userState)
        {
            // Get task id
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;
            // The task id is created before tracing starts so that all trace lines for this
            // request share it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status(
                    "User='{}', MailboxSettings='{}', InstanceId={}",
                    this._UserConfiguration.CacheData.Id.Id, mailboxSettings, this._InstanceId);
                try
                {
                    Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");

                    // This overload stores only the typed Retrieve callback; CompletedCallback on
                    // this state stays null.
                    var asyncState = new AsyncMailboxPropertiesState(mailboxSettings, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(
                        asyncState,
                        RetrievePropertiesForMailboxSettingsAsyncPerformTask,
                        RetrievePropertiesForMailboxSettingsAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Retrieves a set of <see cref="MailboxRetrievedValues"/> for the given mailbox settings an returns them
        /// via a state object.
        /// </summary>
        /// <param name="asyncState">A state object containing necessary data for the call and returning the results.</param>
        private void RetrievePropertiesForMailboxSettingsAsyncPerformTask(AsyncMailboxPropertiesState asyncState)
        {
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;

            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using (var tracer = TraceTopics.Configuration.scope())
                {
                    TraceTopics.Configuration.status("InstanceId={}", this._InstanceId);
                    try
                    {
                        // The result is stored on the state object because the perform step has no
                        // return value. The completion step reads it from there.
                        asyncState.MailboxRetrievedValues = RetrievePropertiesForMailboxSettingsImpl(asyncState.MailboxSettings);
                        TraceTopics.Configuration.status("MailboxRetrievedValues={}", asyncState.MailboxRetrievedValues);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Configuration.exception(exception, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Method invoked when the task has completed.
        /// </summary>
        /// <param name="asyncState">A state object containing necessary data for the call.</param>
        /// <remarks>Raises the callback delegate used for result notification.</remarks>
        private void RetrievePropertiesForMailboxSettingsAsyncCompleted(AsyncMailboxPropertiesState asyncState)
        {
            var configurationManager = _UserConfiguration.CacheData.ConfigurationManager;

            // The trace context is restored so that the callback is raised under this task's id.
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(configurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Raise event
                var completedEventArgs = new RetrievePropertiesForMailboxSettingsCompletedEventArgs(
                    asyncState.MailboxRetrievedValues,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(
                    asyncState.RetrievePropertiesForMailboxSettingsCompletedCallback,
                    this,
                    completedEventArgs,
                    TraceTopics.Configuration,
                    this._InstanceId);
            }
        }
        #endregion // Methods

        /// <summary>
        /// For optimization purposes, we define a class to hold all state that may be necessary for the
        /// async call processing. 
        /// </summary>
        private class AsyncMailboxPropertiesState : AsyncTaskState
        {
            /// <summary>
            /// Only one of the two callbacks is ever set, depending on which constructor was used.
            /// The other stays null.
            /// </summary>
            private readonly AsyncCompletedEventHandler _CompletedCallback;
            private readonly EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> _RetrievePropertiesForMailboxSettingsCompletedCallback;
            private readonly MailboxSettings _MailboxSettings;
            /// <summary>
            /// This field is not read-only because the perform step fills it in after construction.
            /// </summary>
            private MailboxRetrievedValues _MailboxRetrievedValues;

            // Methods used by the actual async methods implemented
            #region AsyncMethodMethods

            /// <summary>
            /// Used when Property async operation is Set.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback
            {
                get { return _CompletedCallback; }
            }

            /// <summary>
            /// Used when Property async operation is Retrieve.
            /// </summary>
            public EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> RetrievePropertiesForMailboxSettingsCompletedCallback
            {
                get { return _RetrievePropertiesForMailboxSettingsCompletedCallback; }
            }

            public MailboxSettings MailboxSettings
            {
                get { return _MailboxSettings; }
            }

            public MailboxRetrievedValues MailboxRetrievedValues
            {
                get { return _MailboxRetrievedValues; }
                // Written by the perform step and read by the completion step, in that order.
                set { _MailboxRetrievedValues = value; }
            }

            /// <summary>
            /// Used when Property async operation is Set.
            /// </summary>
            /// <param name="taskId">Id of the task associated with this operation.</param>
            /// <param name="userState">User-defined data. This data is preserved as it was given and
            /// sent in the asynchronous callback.</param>
            /// <param name="completedCallback">An <see cref="AsyncCompletedEventHandler"/> to the method to be
            /// invoked upon property operation completion.</param>
            public AsyncMailboxPropertiesState(
                MailboxSettings mailboxSettings,
                long taskId,
                AsyncCompletedEventHandler completedCallback,
                Object userState)
                : base(taskId, userState)
            {
                _MailboxSettings = mailboxSettings;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used when Property async operation is Retrieve.
            /// </summary>
            /// <param name="taskId">Id of the task associated with this operation.</param>
            /// <param name="userState">User-defined data. This data is preserved as it was given and
            /// sent in the asynchronous callback.</param>
            /// <param name="completedCallback">An <see cref="EventHandler{RetrievePropertiesForMailboxSettingsCompletedEventArgs}"/> to the method to be
            /// invoked upon property operation completion.</param>
            public AsyncMailboxPropertiesState(
                MailboxSettings mailboxSettings,
                long taskId,
                EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> completedCallback,
                Object userState)
                : base(taskId, userState)
            {
                _MailboxSettings = mailboxSettings;
                _RetrievePropertiesForMailboxSettingsCompletedCallback = completedCallback;
            }
            #endregion // AsyncMethodMethods
        }
    }

    /// <summary>
    /// Contains values that can be used to populate mailbox properties.
    /// </summary>
    public class MailboxRetrievedValues
    {
        private readonly MailboxType _Type;
        private readonly string _DisplayName;
        private readonly string _DirectoryMoniker;
        private readonly string _EmailAddress;
        private readonly string _MailboxMoniker;

        internal MailboxRetrievedValues(
            MailboxType type,
            string displayName,
            string directoryMoniker,
            string emailAddress,
            string mailboxMoniker)
        {
            // All fields are read-only, so an instance never changes after it is built.
            _Type = type;
            _DisplayName = displayName;
            _DirectoryMoniker = directoryMoniker;
            _EmailAddress = emailAddress;
            _MailboxMoniker = mailboxMoniker;
        }

        // This constructor leaves the directory moniker and mailbox moniker empty
        internal MailboxRetrievedValues(
            MailboxType type,
            string displayName,
            string emailAddress)
        {
            _Type = type;
            _DisplayName = displayName;
            // The monikers are set to String.Empty rather than null, so callers and ToString
            // always get a string back.
            _DirectoryMoniker = String.Empty;
            _EmailAddress = emailAddress;
            _MailboxMoniker = String.Empty;
        }

        /// <summary>
        /// Gets the mailbox type.
        /// </summary>
        public MailboxType Type
        {
            get { return _Type; }
        }

        /// <summary>
        /// Gets the mailbox display name. This string is what is displayed; the rest of the strings are for
        /// programmatic use only and are determined by the mailbox settings.
        /// </summary>
        public string DisplayName
        {
            get { return _DisplayName; }
        }

        /// <summary>
        /// The .NET directory moniker to use when displaying this mailbox.
        /// </summary>
        public string DirectoryMoniker
        {
            get { return _DirectoryMoniker; }
        }

        /// <summary>
        /// The email address to add to the domain to create this user's mailbox. It is not necessarily the
        /// final email address.
        /// </summary>
        public string EmailAddress
        {
            get { return _EmailAddress; }
        }

        /// <summary>
        /// The .NET moniker to use when accessing or contacting this mailbox.
        /// </summary>
        public string MailboxMoniker
        {
            get { return _MailboxMoniker; }
        }

        public override string ToString()
        {
            // Fields are written in a fixed labelled order, with the monikers last. This differs
            // from the constructor's argument order.
            var sb = new System.Text.StringBuilder("[MailboxType='");
            sb.Append(_Type);
            sb.Append("', DisplayName='");
            sb.Append(_DisplayName);
            sb.Append("', EmailAddress='");
            sb.Append(_EmailAddress);
            sb.Append("', DirectoryMoniker='");
            sb.Append(_DirectoryMoniker);
            sb.Append("', MailboxMoniker='");
            sb.Append(_MailboxMoniker);
            sb.Append("']");
            return sb.ToString();
        }
    }
}
