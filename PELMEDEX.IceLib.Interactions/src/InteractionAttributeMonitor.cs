using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Represents a client side interaction attribute monitor.
	/// </summary>
	public class InteractionAttributeMonitor
	{
		/// <summary>
		/// All watch state and the cached interactions live in this cache object. This class only
		/// checks arguments, writes traces and raises events, and every member delegates to the
		/// cache.
		/// </summary>
		private readonly InteractionAttributeMonitorCache _InteractionAttributeMonitorCache;

		/// <summary>
		/// Runs the Async variants in the background. It also issues the task ids that tag their
		/// trace entries.
		/// </summary>
		private readonly AsyncTaskTracker<AsyncInteractionAttributeMonitorState> _AsyncTaskTracker;

		/// <summary>
		/// Tags every trace line from this instance, so that several monitors on the same monitor
		/// id can be told apart in the log.
		/// </summary>
		private readonly InstanceId _InstanceId = new InstanceId();

		#region Public Methods and Properties

		internal InteractionAttributeMonitorCache InteractionAttributeMonitorCache
		{
			get
			{
				return _InteractionAttributeMonitorCache;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionAttributeMonitor"/> class.
		/// </summary>
		/// <param name="interactionsManager">The interactions manager that owns this attribute monitor.</param>
		/// <param name="monitorId">The monitor ID of the attribute monitor.</param>
		/// <exception cref="ArgumentNullException">Value cannot be null.</exception>
		public InteractionAttributeMonitor(InteractionsManager interactionsManager, AttributeMonitorId monitorId)
		{
			// These trace scopes are opened before the null checks, so the trace for a failed
			// check still carries the monitor id.
			using (TraceContext.AttributeMonitorId.create(monitorId))
			using (TraceTopics.Interactions.scope())
			{
				Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
				Guard.ArgumentNotNull(monitorId, "monitorId");

				// This line reads interactionsManager.Session, so it must stay after the null
				// check on interactionsManager.
				using (TraceContext.SessionIdFromSession(interactionsManager.Session))
				{
					TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

					// The cache is requested from the manager rather than built here. The manager
					// decides which cache object goes with monitorId.
					_InteractionAttributeMonitorCache = interactionsManager.GetInteractionAttributeMonitorCache(monitorId, true);
					// The tracker is bound to the manager's session, not to this monitor.
					_AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionAttributeMonitorState>(
						interactionsManager.Session);
				}
			}
		}

		/// <summary>
		/// Gets the interactions manager owning the interaction attribute monitor.
		/// </summary>
		/// <value>The interactions manager.</value>
		public InteractionsManager InteractionsManager
		{
			get
			{
				return _InteractionAttributeMonitorCache.InteractionsManager;
			}
		}

		/// <summary>
		/// Gets the attribute monitor Id.
		/// </summary>
		/// <value>Attribute monitor Id.</value>
		public AttributeMonitorId AttributeMonitorId
		{
			get
			{
				return _InteractionAttributeMonitorCache.AttributeMonitorId;
			}
		}

		/// <summary>
		/// Gets the cached interactions.
		/// </summary>
		/// <value>The attributable interactions.</value>
		public ReadOnlyCollection<Interaction> CachedInteractions
		{
			get 
			{
				// List.AsReadOnly wraps the list rather than copying it. Callers see whatever list
				// the cache returns, but they cannot change it through this wrapper.
				return _InteractionAttributeMonitorCache.CachedInteractions.AsReadOnly();
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return _InteractionAttributeMonitorCache.AttributeMonitorId.ToString();
		}
		#endregion

		#region Events
		/// <summary>
		/// This event is raised when an interaction is added to the attribute monitor.
		/// </summary>
		public event EventHandler<InteractionAttributesEventArgs> InteractionAdded;

		/// <summary>
		/// This event is raised when an interaction is updated in the attribute monitor.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// This can happen for a number of reasons including:</para>
		/// 	<list type="bullet">
		/// 		<item>
		/// 			<description>Watched attribute was updated.</description>
		/// 		</item>
		/// 		<item>
		/// 			<description>Watching all attributes, and a new attribute was set on the interaction.</description>
		/// 		</item>
		/// 	</list>
		/// </remarks>
		public event EventHandler<InteractionAttributesEventArgs> InteractionChanged;

		/// <summary>
		/// This event is raised when an interaction is removed from the attribute monitor.
		/// </summary>
		public event EventHandler<InteractionAttributesEventArgs> InteractionRemoved;

		/// <summary>
		/// This event is raised when rights are lost and the attribute monitor is invalid.
		/// </summary>
		public event EventHandler<EventArgs> LostRights;
		#endregion

		#region Watching
		/// <summary>
		/// Checks if this instance is watching all attributes.
		/// </summary>
		/// <returns><c>true</c> if this instance is watching all attributes; otherwise, <c>false</c>.</returns>
		public bool IsWatching()
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				try
				{
					// Passing null as the key asks about watching all attributes, not one named
					// attribute.
					bool isWatchingThis = _InteractionAttributeMonitorCache.IsWatching(this, null);
					return isWatchingThis;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Checks if this instance is watching the specified attribute name.
		/// </summary>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns><c>true</c> if this instance is watching the specified attribute name; otherwise, <c>false</c>.</returns>
		public bool IsWatching(string attributeName)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				try
				{
					Guard.ArgumentNotNull(attributeName, "attributeName");
					// The name is turned into an AttributeKey, the same form StartWatching and
					// ChangeWatchedAttributes pass to the cache.
					bool isWatchingSpecifiedAttribute = _InteractionAttributeMonitorCache.IsWatching(this, AttributeKey.GetKey(attributeName));
					return isWatchingSpecifiedAttribute;
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs start watching interaction attributes.
		/// </summary>
		/// <param name="attributeNames">The attribute names.</param>
		private void StartWatchingImpl(string[] attributeNames)
		{
			// The cache is updated before the replay below. A listener that queries IsWatching
			// during the replay therefore already sees the new watch.
			_InteractionAttributeMonitorCache.StartWatching(this, AttributeKey.GetKeys(attributeNames).ToArray());

			// Interactions that are already cached are replayed as InteractionAdded events, so
			// this instance's listeners learn about them as if they had just arrived. Each event
			// carries the names the caller passed in, not the full watched set. With an empty
			// cache no events are raised. On the async path these events fire on the task's
			// thread.
			List<Interaction> existingInteractions = _InteractionAttributeMonitorCache.CachedInteractions;
			// The loop would also do nothing on an empty list. The count check only skips starting
			// the enumeration.
			if (existingInteractions.Count > 0)
			{
				foreach (Interaction interaction in existingInteractions)
				{
					OnInteractionAdded(new InteractionAttributesEventArgs(interaction, attributeNames));
				}
			}
		}

		/// <summary>
		/// Starts the watching interaction attributes.
		/// </summary>
		/// <param name="attributeNames">The attribute names.</param>
		/// <exception cref="ArgumentNullException">Reference cannot be null.</exception>
		public void StartWatching(string[] attributeNames)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);
				try
				{
					// A null array, an empty array or a null element is rejected here, before the
					// cache is touched. ChangeWatchedAttributes accepts null and empty arrays.
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");
					StartWatchingImpl(attributeNames);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					// A bare throw rethrows after tracing and keeps the original stack trace.
					// Every catch in this class follows the same pattern: trace the exception and
					// rethrow it.
					throw;
				}
			}
		}

		/// <summary>
		/// Starts the watching interaction attributes.
		/// </summary>
		/// <param name="attributeNames">The attribute names.</param>
		/// <param name="completedCallback">Optional. Callback for when the task completes.</param>
		/// <param name="userState">Optional. State that is returned in callback. Can be used to identify task.</param>
		/// <exception cref="ArgumentNullException">Reference cannot be null.</exception>
		public void StartWatchingAsync(string[] attributeNames, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is taken before any check runs, so that the trace scope below can tag
			// the invocation. An id is used up even when the arguments are rejected.
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				TraceTopics.Interactions.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);
				try
				{
					// The arguments are checked on the caller's thread. A bad argument therefore
					// throws from this call and never reaches completedCallback.
					Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

					AsyncInteractionAttributeMonitorState state =
						new AsyncInteractionAttributeMonitorState(attributeNames, taskId, completedCallback, userState);

					// PerformTask is given both the work delegate and the completion delegate. The
					// completion delegate reads the exception and cancellation status back from
					// the same state object.
					_AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when StartWatchingAsync is called.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void StartWatchingAsyncPerformTask(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// _StringsValue1 holds the attribute names given to the two-array-free
					// constructor. The arguments were already checked in StartWatchingAsync.
					StartWatchingImpl(asyncState._StringsValue1);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when StartWatchingAsync completes.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void StartWatchingAsyncCompleted(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				// Errors thrown by the work delegate reach the caller only through this event args
				// object, taken from the state, because the catch in the work delegate rethrows
				// them to the tracker.
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through the same helper as the public events, so it is
				// traced with this instance's id.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
			}
		}

		/// <summary>
		/// Performs watch interaction attributes.
		/// </summary>
		/// <param name="attributeNamesToAdd">The list of attribute names to add that are watched.</param>
		/// <param name="attributeNamesToRemove">The list of attribute names to remove that are watched.</param>
		/// <param name="replaceExisting">If set to <c>true</c> it will replace the currently watched attributes.</param>
		private void ChangeWatchedAttributesImpl(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		{
			_InteractionAttributeMonitorCache.ChangeWatchedAttributes(
				this,
				AttributeKey.GetKeys(attributeNamesToAdd).ToArray(),
				AttributeKey.GetKeys(attributeNamesToRemove).ToArray(),
				replaceExisting);
		}

		/// <summary>
		/// Changes watched interaction attributes.
		/// </summary>
		/// <param name="attributeNamesToAdd">The list of attribute names to add that are watched.</param>
		/// <param name="attributeNamesToRemove">The list of attribute names to remove that are watched.</param>
		/// <param name="replaceExisting">If set to <c>true</c> it will replace the currently watched attributes.</param>
		public void ChangeWatchedAttributes(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("Invoked. [{}] [{}] replace={}, InstanceId={}",
					StreamHelpers.TraceArray("add=", attributeNamesToAdd),
					StreamHelpers.TraceArray("remove=", attributeNamesToRemove),
					replaceExisting, _InstanceId);

				try
				{
					// Either array may be null, and either may be empty. Only null elements are
					// rejected. The cache receives key arrays built from whatever arrays were
					// passed.
					if (attributeNamesToAdd != null)
					{
						foreach (string attr in attributeNamesToAdd)
						{
							if (attr == null)
							{
								throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement()); 
							}
						}
					}

					if (attributeNamesToRemove != null)
					{
						foreach (string attr in attributeNamesToRemove)
						{
							if (attr == null)
							{
								throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement()); 
							}
						}
					}

					// With replaceExisting set, the cache is told to replace the current watch set
					// instead of adjusting it. Unlike StartWatching, no InteractionAdded replay
					// happens here.
					ChangeWatchedAttributesImpl(attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs change watched interaction attributes.
		/// </summary>
		/// <param name="attributeNamesToAdd">The list of attribute names to add that are watched.</param>
		/// <param name="attributeNamesToRemove">The list of attribute names to remove that are watched.</param>
		/// <param name="replaceExisting">If set to <c>true</c> it will replace the currently watched attributes.</param>
		/// <param name="completedCallback">Optional. Callback for when the task completes.</param>
		/// <param name="userState">Optional. State that is returned in callback. Can be used to identify task.</param>
		public void ChangeWatchedAttributesAsync(string[] attributeNamesToAdd, string[] attributeNamesToRemove,
			bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				TraceTopics.Interactions.status("Invoked. [{}] [{}] replace={}, InstanceId={}",
					StreamHelpers.TraceArray("add=", attributeNamesToAdd),
					StreamHelpers.TraceArray("remove=", attributeNamesToRemove),
					replaceExisting, _InstanceId);

				try
				{
					// These are the same element checks as in ChangeWatchedAttributes. They run on
					// the caller's thread so that bad elements throw synchronously.
					if (attributeNamesToAdd != null)
					{
						foreach (string attr in attributeNamesToAdd)
						{
							if (attr == null)
							{
								throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
							}
						}
					}

					if (attributeNamesToRemove != null)
					{
						foreach (string attr in attributeNamesToRemove)
						{
							if (attr == null)
							{
								throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
							}
						}
					}

					// The order here fixes the field mapping: the add names go to _StringsValue1,
					// the remove names to _StringsValue2, and replaceExisting to _BooleanValue.
					AsyncInteractionAttributeMonitorState state = new AsyncInteractionAttributeMonitorState(attributeNamesToAdd,
						attributeNamesToRemove,
						replaceExisting,
						taskId,
						completedCallback,
						userState);

					_AsyncTaskTracker.PerformTask(state, ChangeWatchedAttributesAsyncPerformTask, ChangeWatchedAttributesAsyncCompleted);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when ChangeWatchedAttributesAsync is called.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void ChangeWatchedAttributesAsyncPerformTask(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// These fields must match the constructor order used in
					// ChangeWatchedAttributesAsync: add names, then remove names, then replace.
					ChangeWatchedAttributesImpl(asyncState._StringsValue1, asyncState._StringsValue2, asyncState._BooleanValue);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when ChangeWatchedAttributesAsync completes.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void ChangeWatchedAttributesAsyncCompleted(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
			}
		}
		#endregion

		#region Stop Watching

		/// <summary>
		/// Performs stop watching interaction attributes.
		/// </summary>
		private void StopWatchingImpl()
		{
			// The cache is given this instance so that it affects only what this monitor watches.
			_InteractionAttributeMonitorCache.StopWatching(this);
		}

		/// <summary>
		/// Stops watching interaction attributes.
		/// </summary>
		public void StopWatching()
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					StopWatchingImpl();
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Performs stop watching interaction attributes.
		/// </summary>
		/// <param name="completedCallback">Optional. Callback for when the task completes.</param>
		/// <param name="userState">Optional. State that is returned in callback. Can be used to identify task.</param>
		public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			long taskId = _AsyncTaskTracker.CreateTaskId();

			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// The state built for stopping carries no attribute data, only the task id,
					// the callback and the user state.
					AsyncInteractionAttributeMonitorState state =
						new AsyncInteractionAttributeMonitorState(taskId, completedCallback, userState);

					_AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when StopWatchingAsync is called.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void StopWatchingAsyncPerformTask(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					StopWatchingImpl();
				}
				catch (Exception exc)
				{
					TraceTopics.Interactions.exception(exc, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}

		/// <summary>
		/// Task for AsyncTaskTracker that is performed when StopWatchingAsync completes.
		/// </summary>
		/// <param name="asyncState">Async state.</param>
		private void StopWatchingAsyncCompleted(AsyncInteractionAttributeMonitorState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionAttributeMonitorCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.AttributeMonitorId.create(_InteractionAttributeMonitorCache.AttributeMonitorId))
			{
				AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
			}
		}
		#endregion

		#region Event Trigger Methods
		/// <summary>
		/// These methods are internal so that the cache can raise this instance's events. SafeRaise
		/// is used to raise them, with trace output tagged by the instance id.
		/// </summary>
		internal void OnInteractionAdded(InteractionAttributesEventArgs e)
		{
			EventHelper.SafeRaise(InteractionAdded, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnInteractionUpdated(InteractionAttributesEventArgs e)
        {
			EventHelper.SafeRaise(InteractionChanged, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnInteractionRemoved(InteractionAttributesEventArgs e)
        {
			EventHelper.SafeRaise(InteractionRemoved, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnLostRights(EventArgs e)
		{
			EventHelper.SafeRaise(LostRights, this, e, TraceTopics.Interactions, _InstanceId);
        }
		#endregion

		/// <summary>
		/// This one type carries state for all three async operations. Which fields are set depends
		/// on the constructor. Stopping sets none of the string or boolean fields. Starting sets
		/// only _StringsValue1. Changing sets all three, with add names in _StringsValue1 and
		/// remove names in _StringsValue2.
		/// </summary>
		private class AsyncInteractionAttributeMonitorState : AsyncTaskState
		{
			/// <summary>
			/// This may be null, because the callback is optional on every Async method.
			/// </summary>
			public readonly AsyncCompletedEventHandler _CompletedCallback;
			public readonly string[] _StringsValue1;
			public readonly string[] _StringsValue2;
			public readonly bool _BooleanValue;

			public AsyncInteractionAttributeMonitorState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
			}

			public AsyncInteractionAttributeMonitorState(string[] stringValues, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
				_StringsValue1 = stringValues;
			}

			public AsyncInteractionAttributeMonitorState(string[] stringValues1, string[] stringValues2,
				bool boolValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_CompletedCallback = completedCallback;
				_StringsValue1 = stringValues1;
				_StringsValue2 = stringValues2;
				_BooleanValue = boolValue;
			}
		}
	}
}
