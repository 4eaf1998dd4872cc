/*
 * Exposes a workgroup's mailbox type, display name and email address as cached configuration
 * properties, and fills them from a MailboxSettings. Both applying and previewing settings go
 * through RetrievePropertiesForMailboxSettingsImpl, which defers to WorkgroupConfigurationList;
 * applying then writes the three retrieved values into the properties. Each public operation has a
 * synchronous form and an Async form. The Async form hands a state object, a work delegate and a
 * completion delegate to an AsyncTaskTracker, and the completion delegate raises the caller's
 * callback. Every entry point opens session and trace scopes, logs any exception with the instance
 * id and rethrows it.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
	/// <summary>
	/// Manages the mailbox properties of a <see cref="WorkgroupConfiguration"/>.
	/// </summary>
	public class WorkgroupMailboxProperties
	{
		#region Private Data

		private readonly WorkgroupConfiguration _WorkgroupConfiguration;
		/// <summary>
		/// Written into every trace line of this instance, so log entries from the synchronous,
		/// work and completion paths can be matched up.
		/// </summary>
		private readonly InstanceId _InstanceId = new InstanceId();
		/// <summary>
		/// Tied to the session of the workgroup's configuration manager. It issues the task ids and
		/// runs both async operations.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncMailboxPropertiesState> _AsyncTaskTracker;

		#endregion

		#region Constructors

		internal WorkgroupMailboxProperties(WorkgroupConfiguration workgroupConfiguration)
		{
			_WorkgroupConfiguration = workgroupConfiguration;
			// Reading the session here needs the workgroup's cache data and configuration manager
			// to exist when this object is built.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncMailboxPropertiesState>(_WorkgroupConfiguration.CacheData.ConfigurationManager.Session);
		}

		#endregion

		/// <summary>
		/// Gets the type of the mailbox.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, MailboxType> Type
		{
			// Each getter reads the property object from the workgroup's cache data on every
			// access. ApplyMailboxSettingsImpl writes through the objects these getters return.
			get { return _WorkgroupConfiguration.WorkgroupConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, MailboxType>>(WorkgroupConfiguration.Property.Mailbox_Type); }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, string> DisplayName
		{
			get { return _WorkgroupConfiguration.WorkgroupConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, string>>(WorkgroupConfiguration.Property.Mailbox_DisplayName); }
		}

		/// <summary>
		/// Gets the email address.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, string> EmailAddress
		{
			get { return _WorkgroupConfiguration.WorkgroupConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<WorkgroupConfiguration.Property, string>>(WorkgroupConfiguration.Property.Mailbox_EmailAddress); }
		}

		#region ApplyConfiguration
		private void ApplyMailboxSettingsImpl(MailboxSettings mailboxSettings)
		{
			// Retrieve the values from the configuration service.
			MailboxRetrievedValues retrievedValues = RetrievePropertiesForMailboxSettingsImpl(mailboxSettings);
			TraceTopics.Configuration.status("MailboxRetrievedValues={}", retrievedValues);

			// Apply the retrieved values.
			Type.SetValue(retrievedValues.Type, true);
			DisplayName.SetValue(retrievedValues.DisplayName, true);
			EmailAddress.SetValue(retrievedValues.EmailAddress, true);
		}

		/// <summary>
		/// Updates all mailbox configuration properties using the given <paramref name="mailboxSettings"/>.
		/// </summary>
		/// <param name="mailboxSettings">The new mailbox's settings.</param>
		public void ApplyMailboxSettings(MailboxSettings mailboxSettings)
		{
			// The session trace context wraps everything, including the argument check, so even
			// rejected calls are logged under the session.
			using (TraceContext.SessionIdFromSession(_WorkgroupConfiguration.CacheData.ConfigurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("Workgroup='{}', MailboxSettings='{}', InstanceId={}", _WorkgroupConfiguration.CacheData.Id.Id, mailboxSettings, _InstanceId);
				try
				{
					// The null check sits inside the try, so a null argument is traced with the
					// instance id before the exception propagates.
					Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");
					ApplyMailboxSettingsImpl(mailboxSettings);
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Updates all mailbox configuration properties using the given <paramref name="mailboxSettings"/>.
		/// </summary>
		/// <param name="mailboxSettings">The new mailbox's settings.</param>
		/// <param name="completedCallback">The completed event handler.</param>
		/// <param name="userState">The asynchronous state object.</param>
		public void ApplyMailboxSettingsAsync(MailboxSettings mailboxSettings, AsyncCompletedEventHandler completedCallback, object userState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			// The task id is created before the trace scopes open, so this status line and the
			// later work and completion lines, which use asyncState.TaskId, carry the same id.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("User='{}', MailboxSettings='{}', InstanceId={}", _WorkgroupConfiguration.CacheData.Id.Id, mailboxSettings, _InstanceId);
				try
				{
					// Validation and state creation happen during the caller's own call, so a null
					// mailboxSettings throws here instead of reaching completedCallback.
					Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");
					var asyncState = new AsyncMailboxPropertiesState(mailboxSettings, taskId, completedCallback, userState);
					// PerformTask receives the work and completion delegates together with this
					// state. The two delegates share data only through that state object.
					_AsyncTaskTracker.PerformTask(asyncState, ApplyMailboxSettingsAsyncPerformTask, ApplyMailboxSettingsAsyncCompleted);
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Work half of ApplyMailboxSettingsAsync. It re-establishes the session and task-id trace
		/// context, because the scopes opened in ApplyMailboxSettingsAsync are disposed when that
		/// method returns, then applies the settings and rethrows any failure after tracing it.
		/// </summary>
		private void ApplyMailboxSettingsAsyncPerformTask(AsyncMailboxPropertiesState asyncState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
				try
				{
					ApplyMailboxSettingsImpl(asyncState.MailboxSettings);
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void ApplyMailboxSettingsAsyncCompleted(AsyncMailboxPropertiesState asyncState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Plain AsyncCompletedEventArgs carries no result. The caller learns only the
				// exception, the cancellation flag and the user state held on the state object.
				var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// Raises CompletedCallback, which is set only by the state constructor that takes
				// an AsyncCompletedEventHandler. With the other constructor it stays null.
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
			}
		}
		#endregion

		#region RetrievePropertiesForMailboxSettings
		private MailboxRetrievedValues RetrievePropertiesForMailboxSettingsImpl(MailboxSettings mailboxSettings)
		{
			// The Apply and Retrieve paths both go through this single call, so previewing and
			// applying the same settings use the same retrieval.
			return WorkgroupConfigurationList.RetrievePropertiesForMailboxSettings(_WorkgroupConfiguration.CacheData.ConfigurationManager, mailboxSettings);
		}

		/// <summary>
		/// Gets a <see cref="MailboxRetrievedValues"/> containing possibly retrieved values associated with the given <paramref name="mailboxSettings"/>.
		/// </summary>
		/// <param name="mailboxSettings">The mailbox settings.</param>
		/// <returns>A <see cref="MailboxRetrievedValues"/> object containing possibly retrieved values associated with the given <paramref name="mailboxSettings"/>.</returns>
		public MailboxRetrievedValues RetrievePropertiesForMailboxSettings(MailboxSettings mailboxSettings)
		{
			using (TraceContext.SessionIdFromSession(_WorkgroupConfiguration.CacheData.ConfigurationManager.Session))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("Workgroup='{}', MailboxSettings='{}', InstanceId={}", _WorkgroupConfiguration.CacheData.Id.Id, mailboxSettings, _InstanceId);
				try
				{
					Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");
					// Unlike ApplyMailboxSettings, this only returns the retrieved values; none of
					// the workgroup's properties change.
					var mailboxRetrievedValues = RetrievePropertiesForMailboxSettingsImpl(mailboxSettings);
					TraceTopics.Configuration.status("MailboxRetrievedValues={}", mailboxRetrievedValues);
					return mailboxRetrievedValues;
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Gets a <see cref="MailboxRetrievedValues"/> containing possibly retrieved values associated with the given <paramref name="mailboxSettings"/>.
		/// </summary>
		/// <param name="mailboxSettings">The mailbox settings.</param>
		/// <param name="completedCallback">The completed event handler.</param>
		/// <param name="userState">The asynchronous state object.</param>
		public void RetrievePropertiesForMailboxSettingsAsync(MailboxSettings mailboxSettings, EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> completedCallback, object userState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			long taskId = _AsyncTaskTracker.CreateTaskId();
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			{
				TraceTopics.Configuration.status("Workgroup='{}', MailboxSettings='{}', InstanceId={}", _WorkgroupConfiguration.CacheData.Id.Id, mailboxSettings, _InstanceId);
				try
				{
					Guard.ArgumentNotNull(mailboxSettings, "mailboxSettings");
					var asyncState = new AsyncMailboxPropertiesState(mailboxSettings, taskId, completedCallback, userState);
					// Same flow as ApplyMailboxSettingsAsync, but the state is built with the
					// typed-callback constructor so the retrieved values can be delivered to the
					// caller.
					_AsyncTaskTracker.PerformTask(asyncState, RetrievePropertiesForMailboxSettingsAsyncPerformTask, RetrievePropertiesForMailboxSettingsAsyncCompleted);
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		private void RetrievePropertiesForMailboxSettingsAsyncPerformTask(AsyncMailboxPropertiesState asyncState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceTopics.Configuration.scope())
			{
				TraceTopics.Configuration.status("InstanceId={}", _InstanceId);
				try
				{
					// Stores the result on the shared state, which is the only way it reaches
					// RetrievePropertiesForMailboxSettingsAsyncCompleted. If retrieval throws,
					// MailboxRetrievedValues stays unset.
					asyncState.MailboxRetrievedValues = RetrievePropertiesForMailboxSettingsImpl(asyncState.MailboxSettings);
					TraceTopics.Configuration.status("MailboxRetrievedValues={}", asyncState.MailboxRetrievedValues);
				}
				catch (Exception error)
				{
					TraceTopics.Configuration.exception(error, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Completion half of RetrievePropertiesForMailboxSettingsAsync. It rebuilds the trace
		/// context from the stored task id, because the scopes opened by the starting method are
		/// disposed when that method returns.
		/// </summary>
		private void RetrievePropertiesForMailboxSettingsAsyncCompleted(AsyncMailboxPropertiesState asyncState)
		{
			ConfigurationManager configurationManager = _WorkgroupConfiguration.CacheData.ConfigurationManager;
			using (TraceContext.SessionIdFromSession(configurationManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			{
				// Passes whatever the state holds. After a failed retrieval MailboxRetrievedValues
				// is still null, and the error is whatever asyncState.Exception holds.
				var eventArgs = new RetrievePropertiesForMailboxSettingsCompletedEventArgs(asyncState.MailboxRetrievedValues, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState.RetrievePropertiesForMailboxSettingsCompletedCallback, this, eventArgs, TraceTopics.Configuration, _InstanceId);
			}
		}
		#endregion

		/// <summary>
		/// Carries one async operation's input, its retrieved result and one of two callback types.
		/// The constructor that runs decides which callback is set, and the other one stays null.
		/// </summary>
		private class AsyncMailboxPropertiesState : AsyncTaskState
		{
			public AsyncCompletedEventHandler CompletedCallback { get { return _CompletedCallback; } }
			public EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> RetrievePropertiesForMailboxSettingsCompletedCallback { get { return _RetrievePropertiesForMailboxSettingsCompletedCallback; } }
			public MailboxSettings MailboxSettings { get { return _MailboxSettings; } }
			/// <summary>
			/// Mutable, unlike the other members, because the work delegate fills it in after
			/// construction.
			/// </summary>
			public MailboxRetrievedValues MailboxRetrievedValues { get { return _MailboxRetrievedValues; } set { _MailboxRetrievedValues = value; } }

			private readonly AsyncCompletedEventHandler _CompletedCallback;
			private readonly EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> _RetrievePropertiesForMailboxSettingsCompletedCallback;
			private readonly MailboxSettings _MailboxSettings;
			private MailboxRetrievedValues _MailboxRetrievedValues;

			public AsyncMailboxPropertiesState(MailboxSettings mailboxSettings, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_MailboxSettings = mailboxSettings;
				_CompletedCallback = completedCallback;
			}

			public AsyncMailboxPropertiesState(MailboxSettings mailboxSettings, long taskId, EventHandler<RetrievePropertiesForMailboxSettingsCompletedEventArgs> completedCallback, object userState)
				: base(taskId, userState)
			{
				_MailboxSettings = mailboxSettings;
				_RetrievePropertiesForMailboxSettingsCompletedCallback = completedCallback;
			}
		}

		/// <summary>
		/// Explicit values fix each member's number regardless of declaration order.
		/// </summary>
		internal enum Property
		{
			Mailbox_DisplayName = 7000,
			Mailbox_EmailAddress = 7001,
			Mailbox_Type = 7002,
		}
	}
}
