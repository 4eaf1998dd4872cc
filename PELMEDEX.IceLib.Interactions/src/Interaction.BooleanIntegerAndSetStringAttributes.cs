using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// An abstract representation of an Interaction (Email, Call, and Chat). This contains abstract interfaces
	/// to retrieve and perform Interaction common tasks.  Derived classes will contain more useful interfaces.
	/// </summary>
	public abstract partial class Interaction
	{
		/// <summary>
		/// Asynchronously gets an interaction attribute of type Boolean
		/// </summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="completedCallback">(Optional) This event handler is called after the method has completed.</param>
		/// <param name="userState">(Optional) The userState that is returned in the callback event handler.</param>
		/// <exception cref="ArgumentNullException">Thrown when the attributeName is null</exception>
		/// <remarks>The attributeName parameter cannot be null</remarks>
		public void GetBooleanAttributeAsync(string attributeName, EventHandler<GetAttributeCompletedEventArgs<bool>> completedCallback, object userState)
		{
			// The task id is created before the trace scopes open so the id can be attached to
			// every trace line of this call. It is created even when validation below fails.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncInteractionState asyncState;

			// These scopes tag trace output with the session, task and interaction ids, and they
			// are disposed in reverse order when the block exits.
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");

					// Create state object
					asyncState = new AsyncInteractionState(attributeName, taskId, completedCallback, userState);

					// Use task tracker to manage the async task
					_AsyncTaskTracker.PerformTask(asyncState,
						GetBooleanAttributeAsyncPerformTask,
						GetBooleanAttributeAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// A null name is thrown synchronously to the caller and never reaches the
					// completion callback. Using throw with no operand keeps the original stack
					// trace.
					throw;
				}
			}
		}

		/// <summary>Perform the get boolean attribute async task. This function is called by the AsyncTask function.</summary>
		/// <param name="asyncState">State object for the current async interaction state</param>
		private void GetBooleanAttributeAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
			
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// The result is stored on the shared state object so the completion handler
					// can put it into the event args.
					asyncState._BooleanReturn = this.GetBooleanAttributeImpl(AttributeKey.GetKey(asyncState._StringValue));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// The exception is traced and then rethrown to the task tracker, which owns
					// what happens to it next.
					throw;
				}
			}
		}

		/// <summary>This function is an event handler for the get boolean attribute async task completing</summary>
		/// <param name="asyncState">The state of the async task before it completed</param>
		private void GetBooleanAttributeAsyncCompleted(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				// Fire the onCompleted event.  Return the same attribute name and boolean attribute value
				GetAttributeCompletedEventArgs<bool> getAttributeCompletedEventArgs = new GetAttributeCompletedEventArgs<bool>(
					asyncState._StringValue,
					asyncState._BooleanReturn,
					asyncState.Exception,
					asyncState.Cancelled,
					asyncState.UserState);
				// The callback is optional and may be null; the raise goes through
				// EventHelper.SafeRaise with the trace topic and instance id rather than a direct
				// invoke.
				EventHelper.SafeRaise(asyncState._GetBooleanAttributeCompletedCallback, this, getAttributeCompletedEventArgs,
				                      TraceTopics.Interactions, _InstanceId);
			}
		}

		/// <summary>Try to get a watched interaction attribute of type Boolean; returns false if the attribute
		/// is not being watched. Watched attributes can be be configured via <see cref="WatchConfiguration.InteractionAttributes"/>.</summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="value">outvariable of retrieved Boolean value of <paramref name="attributeName"/>. If method returns <c>false</c> then <paramref name="value"/> is assigned <c>default(bool)</c>.</param>
		/// <returns><c>true</c> if attribute value was retrieved; otherwise, <c>false</c> if attribute is not being watched.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributeName"/> parameter is <c>null</c></exception>
		/// <exception cref="ArgumentOutOfRangeException">The attribute going to be returned is not of type <see cref="System.Boolean"/>.</exception>
		/// <seealso cref="WatchConfiguration.InteractionAttributes"/>
		public bool TryGetWatchedBooleanAttribute(string attributeName, out bool value)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");
					// Attempt to get the attribute from cache (Must be enabled via WatchConfiguration.InteractionAttributes)
					value = _InteractionCache.GetAttributeAsBool(AttributeKey.GetKey(attributeName), true);

					// This is reached only when the cache held the attribute. The true argument
					// lets an unwatched attribute surface as NotCachedException instead of another
					// failure.
					return true;
				}
				catch (NotCachedException)
				{
					// An unwatched attribute is an expected outcome for a Try method, so it is
					// traced only at verbose level and not as an exception.
					TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "The following attribute is not being watched:  {}, InstanceId={}.", attributeName, _InstanceId);
					// The out parameter must be assigned on every path, and false is
					// default(bool), as the contract promises.
					value = false;
					return false;
				}
				catch (Exception ex)
				{
					// Any failure other than not-watched, such as a type mismatch, is traced and
					// rethrown to the caller.
					TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>Gets an interaction attribute of type Boolean.  Only watched attributes are
		/// returned. Watched attributes can be be configured via <see cref="WatchConfiguration.InteractionAttributes"/>.
		/// If the attribute provided is not currently watched an exception(timeout exception) will
		/// be thrown. <see cref="ArgumentOutOfRangeException"/>.</summary>
		/// <param name="attributeName">The attribute name. </param>
		/// <returns>The attribute returned will be of type <see cref="System.Boolean"/>.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributeName"/> parameter is <c>null</c></exception>
		/// <exception cref="ArgumentOutOfRangeException">The attribute going to be returned is not of type <see cref="System.Boolean"/>.</exception>
		/// <remarks>This is a live object property. No request will be made.</remarks>
		/// <seealso cref="WatchConfiguration.InteractionAttributes"/>
		public bool GetWatchedBooleanAttribute(string attributeName)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");

					// This reads from the cache only and makes no server request.
					return GetWatchedBooleanAttributeImpl(AttributeKey.GetKey(attributeName));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>Gets an interaction attribute of type Boolean. Always reads from the cache.
		/// This function is used by the watched and cached interaction attributes.</summary>
		/// <param name="attributeKey">The attribute name. </param>
		internal bool GetWatchedBooleanAttributeImpl(AttributeKey attributeKey)
		{
			// Check input and throw ArgumentException if fail test
			Guard.ArgumentNotNull(attributeKey, "attributeKey");

			// Always return as the type desired by the caller
			bool value = _InteractionCache.GetAttributeAsBool(attributeKey);
			// The value is passed through the sensitive-attribute masking before tracing; only the
			// attribute name is logged unmasked.
			TraceTopics.Interactions.note("Attribute:{}, Returning: {}, InstanceId={}", attributeKey.Name, _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, value.ToString()), _InstanceId);

			return value;
		}

		/// <summary>Gets an interaction attribute of type Integer.</summary>
		/// <param name="attributeKey">The case-sensitive attribute name</param>
		/// <remarks>The request sends a message on this <see cref="Interaction"/>'s session.</remarks>
		private int GetIntegerAttributeImpl(AttributeKey attributeKey)
		{
			// If watched, return it, no matter what type is supplied...
			if (_InteractionCache.IsAttributeWatched(attributeKey))
			{
				// A watched attribute is answered from the cache with no server round-trip, and
				// the caller's expected type is ignored here.
				return GetWatchedIntegerAttributeImpl(attributeKey);
			}

			TraceTopics.Interactions.note("Fetching unwatched attribute.  Attribute={}, InstanceId={}", attributeKey, _InstanceId);

			// Make a request to get the real attribute.
			_InteractionCache.InteractionsManager.Session.CheckSession();

			// Create a message to query the server for the attribute
			Message queryMessage = CreateQueryMessage(attributeKey);
			// This blocks the calling thread until the server responds, which is why the async
			// variants push this work onto the task tracker.
			Message responseMessage = _InteractionCache.InteractionsManager.Session.SendMessage(queryMessage);

			// Read the attribute from the payload, it will be returned as a string
			string attributeValue = ReadAttribute(_InteractionCache.InteractionsManager.Session.CultureInfo, responseMessage);
			// The value goes through the sensitive-attribute context before it is traced, so
			// masked attributes never reach the log in clear text.
			TraceTopics.Interactions.note("Attribute={}, Returning={}, InstanceId={}", attributeKey, _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, attributeValue), _InstanceId);
			// Always return as the type desired by the caller
			return Convert.ToInt32(attributeValue, CultureInfo.InvariantCulture);
		}

		/// <summary>Gets an interaction attribute of type Integer.</summary>
		/// <param name="attributeName">The case-sensitive attribute name</param>
		/// <remarks>The request sends a message on this <see cref="Interaction"/>'s session. Type
		/// must match otherwise you will get an invalid type error.</remarks>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributeName"/> parameter is <c>null</c></exception>
		public int GetIntegerAttribute(string attributeName)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");

					// The name becomes an AttributeKey before the lookup, and names are
					// case-sensitive.
					return GetIntegerAttributeImpl(AttributeKey.GetKey(attributeName));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>Asynchronously gets an interaction attribute of type Integer.</summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="completedCallback">(Optional) This event handler is called after the method has completed.</param>
		/// <param name="userState">(Optional) The userState that is returned in the callback event handler.</param>
		/// <exception cref="ArgumentNullException">Thrown when the attributeName is null</exception>
		/// <remarks>The attributeName parameter cannot be null</remarks>
		public void GetIntegerAttributeAsync(string attributeName, EventHandler<GetAttributeCompletedEventArgs<int>> completedCallback, object userState)
		{
			// The task id is created before the trace scopes open so the id can be attached to
			// every trace line of this call. It is created even when validation below fails.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncInteractionState asyncState;

			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");

					// Create state object
					asyncState = new AsyncInteractionState(attributeName, taskId, completedCallback, userState);

					// Use task tracker to manage the async task
					_AsyncTaskTracker.PerformTask(asyncState,
						GetIntegerAttributeAsyncPerformTask,
						GetIntegerAttributeAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// Validation failures surface synchronously here, not in the callback, and the
					// original stack trace is kept.
					throw;
				}
			}
		}

		/// <summary>Perform the get integer attrubute async task. This function is called by the AsyncTask function.</summary>
		/// <param name="asyncState">State object for the current async interaction state</param>
		private void GetIntegerAttributeAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// The result is stored on the shared state object for the completion handler
					// to report.
					asyncState._IntegerReturn = GetIntegerAttributeImpl(AttributeKey.GetKey(asyncState._StringValue));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// The exception is traced and then rethrown to the task tracker, which owns
					// what happens to it next.
					throw;
				}
			}
		}

		/// <summary>This function is an event handler for the get integer attribute async task completing</summary>
		/// <param name="asyncState">The state of the async task before it completed</param>
		private void GetIntegerAttributeAsyncCompleted(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				// Fire the onCompleted event.  Return the same attribute name and integer attribute value
				GetAttributeCompletedEventArgs<int> getAttributeCompletedEventArgs = new GetAttributeCompletedEventArgs<int>(asyncState._StringValue, asyncState._IntegerReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is optional and may be null; the raise goes through
				// EventHelper.SafeRaise rather than a direct invoke.
				EventHelper.SafeRaise(asyncState._GetIntegerAttributeCompletedCallback, this, getAttributeCompletedEventArgs,
				                      TraceTopics.Interactions, _InstanceId);
			}
		}

		/// <summary>Gets an interaction attribute of type Integer.  Only watched attributes are
		/// returned. Watched attributes can be be configured via <see cref="WatchConfiguration.InteractionAttributes"/>.
		/// If the attribute provided is not currently watched an exception(timeout exception) will
		/// be thrown. <see cref="ArgumentOutOfRangeException"/></summary>
		/// <param name="attributeName">The attribute name</param>
		/// <returns>The attribute returned will be of <see cref="System.Int32"/>.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributeName"/> parameter is <c>null</c></exception>
		/// <exception cref="ArgumentOutOfRangeException">The attribute going to be returned is not of type <see cref="System.Int32"/>.</exception>
		/// <remarks>This is a live object property.  No request will be made.</remarks>
		/// <seealso cref="WatchConfiguration.InteractionAttributes"/>
		public int GetWatchedIntegerAttribute(string attributeName)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");

					// This reads from the cache only and makes no server request.
					return this.GetWatchedIntegerAttributeImpl(AttributeKey.GetKey(attributeName));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>Try to get a watched interaction attribute of type Integer; returns false if the attribute
		/// is not being watched. Watched attributes can be be configured via <see cref="WatchConfiguration.InteractionAttributes"/>.</summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="value">outvariable of retrieved Integer value of <paramref name="attributeName"/>. If method returns <c>false</c> then <paramref name="value"/> is assigned <c>default(Int32)</c>.</param>
		/// <returns><c>true</c> if attribute value was retrieved; otherwise, <c>false</c> if attribute is not being watched.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributeName"/> parameter is <c>null</c></exception>
		/// <exception cref="ArgumentOutOfRangeException">The attribute going to be returned is not of type <see cref="System.Int32"/>.</exception>
		/// <seealso cref="WatchConfiguration.InteractionAttributes"/>
		public bool TryGetWatchedIntegerAttribute(string attributeName, out int value)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");
					// Attempt to get the attribute from cache (Must be enabled via WatchConfiguration.InteractionAttributes)
					value = _InteractionCache.GetAttributeAsInt32(AttributeKey.GetKey(attributeName), true);
					// This is reached only when the cache held the attribute. The true argument
					// lets an unwatched attribute surface as NotCachedException.
					return true;
				}
				catch (NotCachedException)
				{
					// An unwatched attribute is an expected outcome here, so it is traced at
					// verbose level and not rethrown.
					TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "The following attribute is not being watched:  {}, InstanceId={}.", attributeName, _InstanceId);
					// Zero is default(int), as the out-parameter contract promises.
					value = 0;
					return false;
				}
				catch (Exception ex)
				{
					// Any failure other than not-watched, such as a type mismatch, is traced and
					// rethrown to the caller.
					TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
					throw;
				}
			}
		}

		/// <summary>Gets an interaction attribute of type Integer. Always reads from cache.
		/// This function is used by the watched and cached interaction attributes.</summary>
		/// <param name="attributeKey">The case-sensitive attribute name.</param>
		internal int GetWatchedIntegerAttributeImpl(AttributeKey attributeKey)
		{
			// Check input and throw ArgumentException if fail test
			Guard.ArgumentNotNull(attributeKey, "attributeKey");

			// Always return as the type desired by the caller
			int value = _InteractionCache.GetAttributeAsInt32(attributeKey);
			// The value is passed through the sensitive-attribute masking before tracing; only the
			// attribute name is logged unmasked.
			TraceTopics.Interactions.note("Attribute:{}, Returning: {}, InstanceId={}", attributeKey.Name, _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, value.ToString()), _InstanceId);

			return value;
		}

		/// <summary>Internal function to set an interaction attribute of type String.</summary>
		/// <param name="attributeKey">The case-sensitive attribute name</param>
		/// <param name="attributeValue">The new value of the attribute</param>
		/// <remarks>The request sends a message on this <see cref="Interaction"/>'s session.</remarks>
		private void SetStringAttributeImpl(AttributeKey attributeKey, string attributeValue)
		{
			// The session is checked before the message is built, so a dead session fails here and
			// never reaches the send.
			_InteractionCache.InteractionsManager.Session.CheckSession();

			// Create a message to the server to set the attribute
			Message setAttributeMessage = CreateApplyMessage(attributeKey, attributeValue, InternalAppendMode.None, null);
			Message responseMessage = _InteractionCache.InteractionsManager.Session.SendMessage(setAttributeMessage);

			// Check for and process errors
			StreamErrorInformation.ReadAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, responseMessage.Payload.Reader);

			// The per-attribute error list is read only after the single error block has passed,
			// from the same payload reader. The two reads must stay in this order because each one
			// consumes its part of the stream.
			StreamErrorInformation.ReadListAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, responseMessage.Payload.Reader);

			// Update the attribute cache
			_InteractionCache.UpdateAttributeCache(attributeKey, attributeValue);
		}

		/// <summary>Sets an interaction attribute of type String.</summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="attributeValue">The new value of the attribute</param>
		/// <exception cref="System.ArgumentNullException">Thrown when either the <paramref name="attributeName"/> or the <paramref name="attributeValue"/> parameter is <c>null</c></exception>
		/// <remarks>The request sends a message on this <see cref="Interaction"/>'s session.</remarks>
		public void SetStringAttribute(string attributeName, string attributeValue)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				using (TraceTopics.Interactions.scope())
				{
					try
					{
						// Check input and throw ArgumentException if fail test
						Guard.ArgumentNotNull(attributeName, "attributeName");
						// A null value is rejected before any message is sent.
						Guard.ArgumentNotNull(attributeValue, "attributeValue");
						SetStringAttributeImpl(AttributeKey.GetKey(attributeName), attributeValue);
					}
					catch (Exception e)
					{
						TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
						throw;
					}
				}
			}
		}


		/// <summary>Asynchronously sets an interaction attribute of type String.</summary>
		/// <param name="attributeName">The attribute name</param>
		/// <param name="attributeValue">The new value of the attribute</param>
		/// <param name="completedCallback">(Optional) This event handler is called after the method has completed.</param>
		/// <param name="userState">(Optional) The userState that is returned in the callback event handler.</param>
		/// <exception cref="ArgumentNullException">Thrown when the attributeName is null</exception>
		/// <exception cref="ArgumentNullException">Thrown when the attributeValue is null</exception>
		/// <remarks>The attributeName parameter cannot be null</remarks>
		public void SetStringAttributeAsync(string attributeName, string attributeValue, AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before the trace scopes open so the id can be attached to
			// every trace line of this call. It is created even when validation below fails.
			long taskId = _AsyncTaskTracker.CreateTaskId();
			AsyncInteractionState asyncState;

			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(taskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentNotNull(attributeName, "attributeName");
					// A null value is rejected before any message is sent, so the task is never
					// created.
					Guard.ArgumentNotNull(attributeValue, "attributeValue");

					// Create state object
					asyncState = new AsyncInteractionState(attributeName, attributeValue, taskId, completedCallback, userState);

					// Use task tracker to manage the async task
					_AsyncTaskTracker.PerformTask(asyncState, SetStringAttributeAsyncPerformTask, SetStringAttributeAsyncCompleted);
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// A null name or value is thrown synchronously here, so no task is started and
					// the callback is never raised.
					throw;
				}
			}
		}

		/// <summary>Performs the set string attribute async task.  This function
		/// is called by the AsyncTask funtion.</summary>
		/// <param name="asyncState">State object for the current async interaction state</param>
		private void SetStringAttributeAsyncPerformTask(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
				try
				{
					// _StringValue holds the attribute name and _StringValue2 the new value,
					// matching the order given to the state constructor.
					this.SetStringAttributeImpl(AttributeKey.GetKey(asyncState._StringValue), asyncState._StringValue2);
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					// The exception is traced and then rethrown to the task tracker, which owns
					// what happens to it next.
					throw;
				}
			}
		}

		/// <summary>This function is an event handler for the set string attribute async task completing</summary>
		/// <param name="asyncState">The state of the async task before it completed</param>
		private void SetStringAttributeAsyncCompleted(AsyncInteractionState asyncState)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			{
				// Fire the onCompleted event
				AsyncCompletedEventArgs setAttributeCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// A set has no result value, so plain AsyncCompletedEventArgs carries only the
				// error, cancellation flag and user state.
				EventHelper.SafeRaise(asyncState._CompletedCallback, this, setAttributeCompletedEventArgs,
				                      TraceTopics.Interactions, _InstanceId);
			}
		}

		/// <summary>Internal function to set a collection of interaction attributes all of type String.</summary>
		/// <param name="attributes">The collection of interaction attributes to set.</param>
		private void SetStringAttributesImpl(IDictionary<AttributeKey, string> attributes)
		{
			// The session is checked before the message is built, so a dead session fails here and
			// never reaches the send.
			_InteractionCache.InteractionsManager.Session.CheckSession();

			// Create a message to the server to set the attributes
			var setAttributesMessage = CreateApplyMessage(attributes, InternalAppendMode.None, null);
			var responseMessage = _InteractionCache.InteractionsManager.Session.SendMessage(setAttributesMessage);

			// Check for and process errors
			StreamErrorInformation.ReadAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, responseMessage.Payload.Reader);
			// The per-attribute error list is read after the single error block, from the same
			// reader, so the two reads must stay in this order. Either read can throw, and then
			// the cache update below is skipped for every attribute in the batch.
			StreamErrorInformation.ReadListAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, responseMessage.Payload.Reader);

			// Update the attribute cache
			_InteractionCache.UpdateAttributeCache(attributes);
		}

		/// <summary>
		/// Sets a collection of interaction attributes all of type String.
		/// </summary>
		/// <param name="attributes">The collection of interaction attributes to set.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="attributes"/> parameter is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown when the <paramref name="attributes"/> collection is empty or contains an item with a null key or null value.</exception>
		/// <remarks>No error is thrown from this method if all of the attribute names are valid.  However it is important to
		/// note that sometimes the server may not let an attribute to be changed at a specific point in time in the interaction
		/// lifetime or it may silently dis-allow the change.</remarks>
		public void SetStringAttributes(IDictionary<string, string> attributes)
		{
			using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
			using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
			using (TraceTopics.Interactions.scope())
			{
				// Values are masked through the sensitive-attribute context before they are
				// traced. The trace is written before validation, so it also records rejected
				// input.
				TraceTopics.Interactions.status("attributes={}, InstanceId={}", AttributeKey.ToTraceValues(_InteractionCache.InteractionsManager.SensitiveAttributeDataContext, "attributes=[", "]", attributes, ", "), _InstanceId);
				try
				{
					// Check input and throw ArgumentException if fail test
					Guard.ArgumentCollectionNotNullOrEmpty(attributes, "attributes");
					// Every entry is checked before anything is sent, so a single null key or
					// value rejects the whole batch and no attribute is changed.
					foreach (KeyValuePair<string, string> item in attributes)
					{
						Guard.ArgumentNotNull(item.Key, "key");
						Guard.ArgumentNotNull(item.Value, "value");
					}
					// All names are converted to keys and sent in one message, so the server
					// applies them as a single request.
					SetStringAttributesImpl(AttributeKey.GetValues(attributes));
				}
				catch (Exception e)
				{
					TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
					throw;
				}
			}
		}
	}
}
