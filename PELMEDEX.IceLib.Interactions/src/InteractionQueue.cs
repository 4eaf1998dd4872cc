/*
 * Wraps a per-queue cache object supplied by an InteractionsManager and exposes watching (start,
 * change, stop) and contents queries in synchronous and callback-based asynchronous forms. Every
 * public operation opens trace scopes for the session, the queue and, for async calls, a task id.
 * It logs its inputs, delegates to a private Impl method, and on any exception traces it with this
 * object's instance id and rethrows it unchanged. Async variants pack their inputs into the nested
 * state class and hand it to an AsyncTaskTracker with a perform delegate and a completion
 * delegate; the completion delegate raises the caller's callback. Internal On* methods raise the
 * public events, and two internal properties report which kinds of handlers are attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides the ability to monitor changes to the contents of an interaction queue.
    /// 
    /// InteractionQueue and InteractionQueueCache work together to handle events.
    /// 
    /// InteractionQueue is the public interface, which supports modes:
    /// * Collection/Contents based
    /// * Notification/Change based.
    /// 
    /// The InteractionQueue delegates all internal work to *InteractionQueueCache*.
    /// The InteractionQueue handles all event registration/unregistration, but delegates all data
    /// (product addresses, interaction objects) handling to the *InteractionQueueCache*
    /// </summary>
    public class InteractionQueue
    {
        /// <summary>
        /// Per-queue state from InteractionsManager.GetInteractionQueueCache. Properties, queries
        /// and watch calls all forward to it, and watch calls pass this object along as the
        /// watcher. Only the public constructor assigns it; the internal parameterless constructor
        /// leaves it null.
        /// </summary>
        private readonly InteractionQueueCache _InteractionQueueCache;

        /// <summary>
        /// Event trigged when a suspend is applied or removed.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<NotificationsSuspendedEventArgs> NotificationsSuspendedChanged;
        /// <summary>
        /// Event triggered for a collection of items contained in a queue.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<QueueContentsChangedEventArgs> QueueContentsChanged;
        /// <summary>
        /// Event triggered when a new interaction is added to the queue.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<InteractionAttributesEventArgs> InteractionAdded;   // Contents or Notifications
        /// <summary>
        /// Event triggered when an interaction already contained in the queue has changed.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<InteractionAttributesEventArgs> InteractionChanged; // Contents or Notifications
        /// <summary>
        /// Event triggered when an interaction has been removed from this queue.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<InteractionEventArgs> InteractionRemoved;           // Notifications Only
        /// <summary>
        /// Event triggered when a new conference interaction is added to the queue.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<ConferenceInteractionAttributesEventArgs> ConferenceInteractionAdded;
        /// <summary>
        /// Event triggered when an conference interaction already contained in the queue has changed.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<ConferenceInteractionAttributesEventArgs> ConferenceInteractionChanged;
        /// <summary>
        /// Event triggered when a conference interaction has been removed from this queue.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler<ConferenceInteractionEventArgs> ConferenceInteractionRemoved;
        /// <summary>
        /// Event triggered when access to receive server pushed notifications is lost.
        /// </summary>
        /// <remarks>Requires User Session</remarks>
        public event EventHandler LostRights;

        /// <summary>
        /// Built from the manager's session in the public constructor. It issues the task ids and
        /// runs the perform and completed delegate pairs used by every Async method.
        /// </summary>
        private readonly PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncInteractionQueueState> _AsyncTaskTracker;

        /// <summary>
        /// Created by the field initializer, so it exists under both constructors. It is written
        /// into every status, note and exception trace, which lets log lines from different
        /// InteractionQueue objects be told apart.
        /// </summary>
        private readonly PELMEDEX.IceLib.Internal.InstanceId _InstanceId = new PELMEDEX.IceLib.Internal.InstanceId();

        /// <summary>
        /// Assigns nothing, so both the cache and the task tracker remain null for an instance made
        /// this way.
        /// </summary>
        internal InteractionQueue()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="interactionsManager">The interaction manager.</param>
        /// <param name="queueId">The QueueId this object will connect with.</param>
        public InteractionQueue(InteractionsManager interactionsManager, QueueId queueId)
        {
            // The queue-name and topic scopes enclose the whole construction, including the
            // argument checks, so a failed check is logged under this queue.
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(queueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                // Both checks run before interactionsManager.Session is read on the next statement
                // and before the cache lookup.
                Guard.ArgumentNotNull(interactionsManager, "interactionsManager");
                Guard.ArgumentNotNull(queueId, "queueId");

                // The tracker is tied to the manager's session, the same session whose id later
                // wraps every trace from this object.
                _AsyncTaskTracker = new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncInteractionQueueState>(interactionsManager.Session);

                // The session-id scope covers only the status trace and the cache lookup, not the
                // tracker creation above it.
                using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(interactionsManager.Session))
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    // The cache is requested from the manager by queue id. Suspension state,
                    // watched attributes and contents are all read from it afterwards rather than
                    // being held in this object.
                    _InteractionQueueCache = interactionsManager.GetInteractionQueueCache(queueId);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets the InteractionsManager that created this Queue.
        /// </summary>
        public InteractionsManager InteractionsManager
        {
            get
            {
                // Read through the cache on each access rather than stored in this object.
                return _InteractionQueueCache.InteractionsManager;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not updates for this queue are suspended.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                // Read live from the cache each time. StartWatchingImpl checks this value to
                // decide between raising NotificationsSuspendedChanged and replaying the current
                // contents.
                return _InteractionQueueCache.IsSuspended;
            }
        }

        /// <summary>
        /// Gets the place where additional information about a queue suspension state if available.
        /// </summary>
        public string SuspendedAdditionalInformation
        {
            get
            {
                // Paired with IsSuspended when StartWatchingImpl builds the
                // NotificationsSuspendedEventArgs it raises for a watcher that joins later.
                return _InteractionQueueCache.SuspendedAdditionalInformation;
            }
        }

        /// <summary>
        /// Gets the queue that this class is associated with.
        /// </summary>
        public QueueId QueueId
        {
            get
            {
                return _InteractionQueueCache.QueueId;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts this object to its string representation.
        /// </summary>
        /// <returns>A string that represents the current queue object.</returns>
        public override string ToString()
        {
            // Only the queue id's text is used, so two InteractionQueue objects for the same queue
            // produce the same string.
            return _InteractionQueueCache.QueueId.ToString();
        }

        /// <summary>
        /// Check whether the queue is currently being watched.
        /// </summary>
        /// <returns>If watching.</returns>
        public bool IsWatching()
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                try
                {
                    // Passes this object and a null attribute key; the keyed overload below passes
                    // a real key instead.
                    return _InteractionQueueCache.IsWatching(this, null);
                }
                catch (Exception exError)
                {
                    // Traced with the instance id, then rethrown with a bare throw so the caller
                    // sees the original exception and stack trace. Every public and perform method
                    // in this class follows the same pattern.
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Check whether the queue is currently being watched.
        /// </summary>
        /// <param name="attributeName">A specific attribute name to check.</param>
        /// <returns>If watching.</returns>
        public bool IsWatching(string attributeName)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                try
                {
                    // The null check sits inside the try block, so a null name is also traced with
                    // the instance id before it propagates.
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // The name is converted to an AttributeKey by AttributeKey.GetKey before the
                    // cache is asked about this object's watch on that key.
                    return _InteractionQueueCache.IsWatching(this, AttributeKey.GetKey(attributeName));
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Changes the list in place, appending AttributeKey.ObjectType only when Contains finds no
        /// equal key. For example, keys [A] become [A, ObjectType], while [A, ObjectType] stays as
        /// it is. Both StartWatchingImpl and ChangeWatchedAttributesImpl call it on the keys they
        /// add, so every set of added keys they send to the cache includes ObjectType.
        /// </summary>
        private static void EnsureObjectTypeIncluded(List<AttributeKey> attributeKeys)
        {
            // Contains uses the AttributeKey's equality, and the key is appended at the end, after
            // the caller's keys.
            if (!attributeKeys.Contains(AttributeKey.ObjectType))
            {
                attributeKeys.Add(AttributeKey.ObjectType);
            }
        }

        /// <summary>
        /// For a non-empty list, returns a new list in which Distinct keeps the first occurrence of
        /// each key in its original order. For example, [A, B, A] becomes [B]'s predecessor order
        /// [A, B]. A null or empty list is returned as the very same instance.
        /// </summary>
        private static List<AttributeKey> EnsureUnique(List<AttributeKey> attributeKeys)
        {
            // Null and empty inputs skip Distinct and come back unchanged, so the result can be
            // null only when the input was null.
            if (attributeKeys != null && attributeKeys.Count > 0)
            {
                return attributeKeys.Distinct().ToList();
            }
            else
            {
                return attributeKeys;
            }
        }

        #endregion

        #region Start Watching

        // Must be explicitly stopped
        private void StartWatchingImpl(string[]
            attributeNames)
        {
            // Duplicate names are removed first by InteractionsManager.EnsureUnique. The keys are
            // then deduplicated again by this class's EnsureUnique after AttributeKey.GetKeys
            // converts them.
            attributeNames = InteractionsManager.EnsureUnique(attributeNames);

            // ObjectType is appended after deduplication, so it appears exactly once whether or
            // not the caller asked for it.
            List<AttributeKey> attributeKeys = InteractionQueue.EnsureUnique(AttributeKey.GetKeys(attributeNames));
            EnsureObjectTypeIncluded(attributeKeys);

            // The count is read before StartWatching runs. Zero means the cache had no watch
            // before this call. Any other value means this object is joining an existing watch, so
            // the branch below pushes the current state straight to it. For example, a first
            // watcher sees 0 and gets nothing extra, while a second watcher sees 1 and gets either
            // the suspension event or the current contents.
            int watchCountBefore = _InteractionQueueCache.ManagedWatchCount;
            // This object is passed as the watcher, with the deduplicated keys (ObjectType
            // included) copied to an array.
            _InteractionQueueCache.StartWatching(this, attributeKeys.ToArray());

            // Don't do any of this if this was the original registration
            if (watchCountBefore != 0)
            {
                // If the queue is suspended, call the event manually,
                // so the caller knows that no data is coming
                if (IsSuspended)
                {
                    // Raised only on this object, carrying the current suspended flag, which is
                    // true on this branch, and the cache's additional information.
                    OnNotificationsSuspendedChanged(new NotificationsSuspendedEventArgs(this.IsSuspended, SuspendedAdditionalInformation));
                }
                else
                {
                    // This object is passed in so the cache can direct the current contents to it;
                    // this branch runs only when the queue is not suspended.
                    _InteractionQueueCache.NotifyCurrentContents(this);
                }
            }
        }

        /// <summary>
        /// Begin to watch the queue using predetermined contents.
        /// </summary>
        /// <param name="attributeNames">List of attributes to get for the interactions.</param>
        public void StartWatching(string[] attributeNames)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);

                try
                {
                    // Rejects a null array, an empty array or any null member before any watch
                    // state changes; all of this happens inside the try block, so the failure is
                    // traced. ChangeWatchedAttributes, by contrast, accepts null arrays.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    StartWatchingImpl(attributeNames);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Begin to watch the queue using predetermined contents.
        /// </summary>
        /// <param name="attributeNames">List of attributes to get for the interactions.</param>
        /// <param name="completedCallback">The callback to call when the request is completed.</param>
        /// <param name="userState">User state.</param>
        public void StartWatchingAsync(string[] attributeNames, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the scopes so it can go into both the IceLibTaskId
            // trace scope and the state object. The perform and completed handlers reopen that
            // scope from asyncState.TaskId, so their traces match this call's traces.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);

                try
                {
                    // Validation runs on the caller's thread before PerformTask is reached, so
                    // invalid arguments throw from StartWatchingAsync itself rather than being
                    // reported to the callback.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    // The four-argument constructor stores the array reference itself in
                    // StringsValue. Changes the caller makes to the array before the perform
                    // delegate runs are therefore seen by StartWatchingImpl.
                    AsyncInteractionQueueState asyncState = new AsyncInteractionQueueState(attributeNames, taskId, completedCallback, userState);
                    // The tracker receives the state together with the perform and completed
                    // delegates; when and on which thread each one runs is up to the tracker.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the same StartWatchingImpl as the synchronous path. An exception is traced and
        /// rethrown to the tracker, and the completion handler then reports asyncState.Exception to
        /// the callback.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // StringsValue holds the attribute names, which StartWatchingAsync has already
                    // checked to be non-empty and free of nulls.
                    StartWatchingImpl(asyncState.StringsValue);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the state's exception, cancelled flag and user
        /// state. It then raises the CompletedCallback stored at the start of the call, with this
        /// object as sender.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
            }
        }

        #endregion

        #region Change Watched Attributes

        /// <summary>
        /// Change the set of attributes being watched for the
        /// queue's existing interactions.
        /// </summary>
        /// <param name="attributeNamesToAdd">The list of attributes to add to the interactions.</param>
        /// <param name="attributeNamesToRemove">The list of attributes to remove from the interactions.</param>
        /// <param name="replaceExisting">Whether or not to replace the existing watched attributes.</param>
        public void ChangeWatchedAttributes(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                // Traces both arrays and the replace flag before validation, so a call that is
                // rejected is still recorded with its inputs.
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("[{}] [{}] replace={}\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("add=", attributeNamesToAdd), PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting, _InstanceId);

                try
                {
                    // A null add array is allowed and skips the element scan; only a null element
                    // inside a non-null array is rejected.
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string item in attributeNamesToAdd)
                        {
                            if (item == null)
                            {
                                // The exception names the whole array parameter rather than the
                                // position of the null element.
                                throw new ArgumentNullException("attributeNamesToAdd", PELMEDEX.IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // The same rule applies to the remove array: a null array passes, but a null
                    // element throws.
                    if (attributeNamesToRemove != null)
                    {
                        foreach (string item in attributeNamesToRemove)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("attributeNamesToRemove", PELMEDEX.IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // Only element nulls are checked here; deduplication, key conversion and the
                    // ObjectType addition all happen in ChangeWatchedAttributesImpl.
                    ChangeWatchedAttributesImpl(attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Change the set of attributes being watched for the
        /// queue's existing interactions.
        /// </summary>
        /// <param name="attributeNamesToAdd">The list of attributes to add to the interactions.</param>
        /// <param name="attributeNamesToRemove">The list of attributes to remove from the interactions.</param>
        /// <param name="replaceExisting">Whether or not to replace the existing watched attributes.</param>
        /// <param name="completedCallback">The callback to call when the request is completed.</param>
        /// <param name="userState">User state.</param>
        public void ChangeWatchedAttributesAsync(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Same task-id and trace-scope arrangement as StartWatchingAsync, so the perform and
            // completed traces carry this id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("[{}] [{}] replace={}\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("add=", attributeNamesToAdd), PELMEDEX.IceLib.Internal.StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting, _InstanceId);

                try
                {
                    // The element checks are repeated here so that invalid input throws from this
                    // method on the caller's thread instead of reaching the callback.
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string item in attributeNamesToAdd)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("attributeNamesToAdd", PELMEDEX.IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    if (attributeNamesToRemove != null)
                    {
                        foreach (string item in attributeNamesToRemove)
                        {
                            if (item == null)
                            {
                                throw new ArgumentNullException("attributeNamesToRemove", PELMEDEX.IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                            }
                        }
                    }

                    // The six-argument constructor stores the add array as StringsValue, the
                    // remove array as StringsValue2 and the replace flag as BooleanValue.
                    // ChangeWatchedAttributesAsyncPerformTask reads them back in that same order.
                    AsyncInteractionQueueState asyncState = new AsyncInteractionQueueState(attributeNamesToAdd, attributeNamesToRemove, replaceExisting, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedAttributesAsyncPerformTask, ChangeWatchedAttributesAsyncCompleted);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Each array is deduplicated by name, converted to keys, then deduplicated again as keys.
        /// Only the add list then gains ObjectType. For example, add [A, A] with remove [B] reaches
        /// the cache as add [A, ObjectType] and remove [B], along with the replace flag.
        /// </summary>
        private void ChangeWatchedAttributesImpl(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            attributeNamesToAdd = InteractionsManager.EnsureUnique(attributeNamesToAdd);
            attributeNamesToRemove = InteractionsManager.EnsureUnique(attributeNamesToRemove);

            List<AttributeKey> attributeKeysToAdd = InteractionQueue.EnsureUnique(AttributeKey.GetKeys(attributeNamesToAdd));
            List<AttributeKey> attributeKeysToRemove = InteractionQueue.EnsureUnique(AttributeKey.GetKeys(attributeNamesToRemove));

            // Only the additions get ObjectType, so a call with replaceExisting true still lists
            // ObjectType among the keys it supplies.
            EnsureObjectTypeIncluded(attributeKeysToAdd);

            // Both key lists are copied to arrays, and this object is passed so the change applies
            // to this watcher.
            _InteractionQueueCache.ChangeWatchedAttributes(this, attributeKeysToAdd.ToArray(), attributeKeysToRemove.ToArray(), replaceExisting);
        }

        /// <summary>
        /// Perform delegate for ChangeWatchedAttributesAsync; it traces and rethrows in the same
        /// way as the synchronous path.
        /// </summary>
        private void ChangeWatchedAttributesAsyncPerformTask(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // StringsValue is the add list, StringsValue2 is the remove list and
                    // BooleanValue is replaceExisting, matching the order of the state
                    // constructor.
                    ChangeWatchedAttributesImpl(asyncState.StringsValue, asyncState.StringsValue2, asyncState.BooleanValue);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Reports the result through the AsyncCompletedEventHandler given to
        /// ChangeWatchedAttributesAsync, passing the state's exception, cancelled flag and user
        /// state.
        /// </summary>
        private void ChangeWatchedAttributesAsyncCompleted(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
            }
        }

        #endregion

        #region Stop Watching

        /// <summary>
        /// Passes only this object, because stopping takes no attribute list; the cache decides
        /// what ending this watcher's watch involves.
        /// </summary>
        private void StopWatchingImpl()
        {
            _InteractionQueueCache.StopWatching(this);
        }

        /// <summary>
        /// Stop watching this queue.
        /// </summary>
        public void StopWatching()
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Stop watching this queue.
        /// </summary>
        /// <param name="completedCallback">The callback to call when the request is completed.</param>
        /// <param name="userState">User state.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // The three-argument constructor with an AsyncCompletedEventHandler carries no
                    // arrays, so StringsValue, StringsValue2 and BooleanValue stay at their
                    // defaults.
                    AsyncInteractionQueueState asyncState = new AsyncInteractionQueueState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Perform delegate for StopWatchingAsync; it calls the same StopWatchingImpl as
        /// StopWatching.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Raises the StopWatchingAsync caller's callback with the state's exception, cancelled
        /// flag and user state.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, args, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
            }
        }

        #endregion

        #region Get Contents

        /// <summary>
        /// Returns the cache's array directly; the synchronous and async paths each wrap or pass it
        /// on in their own way.
        /// </summary>
        private Interaction[] GetContentsImpl()
        {
            return _InteractionQueueCache.GetContents();
        }

        /// <summary>
        /// Get the current contents of the queue.
        /// </summary>
        /// <returns>List of interactions.</returns>
        public ReadOnlyCollection<Interaction> GetContents()
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // Array.AsReadOnly wraps the array without copying it, so callers cannot
                    // replace elements through the returned collection.
                    return Array.AsReadOnly(GetContentsImpl());
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        /// <summary>
        /// Get the current contents of the queue.
        /// </summary>
        /// <param name="completedCallback">The callback to call when the request is completed.</param>
        /// <param name="userState">User state.</param>
        public void GetContentsAsync(EventHandler<GetContentsCompletedEventArgs> completedCallback, object userState)
        {
            // Same task-id and scope arrangement as the other Async methods, so the perform and
            // completed traces match this call.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // Because completedCallback is an EventHandler<GetContentsCompletedEventArgs>,
                    // this selects the constructor that sets InteractionsCompletedCallback and
                    // leaves CompletedCallback null.
                    AsyncInteractionQueueState asyncState = new AsyncInteractionQueueState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetContentsAsyncPerformTask, GetContentsAsyncCompleted);
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        private void GetContentsAsyncPerformTask(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // The result is stored on the state for GetContentsAsyncCompleted to read. If
                    // GetContentsImpl throws, the property is never assigned and keeps its default
                    // of null.
                    asyncState.InteractionsReturn = GetContentsImpl();
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        private void GetContentsAsyncCompleted(AsyncInteractionQueueState asyncState)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            {
                // Unlike the synchronous GetContents, the raw array is handed to the event args
                // here without an AsReadOnly wrapper.
                GetContentsCompletedEventArgs args = new GetContentsCompletedEventArgs(
                    asyncState.InteractionsReturn,
                    asyncState.Exception,
                    asyncState.Cancelled, asyncState.UserState);
                // Raises InteractionsCompletedCallback, the only callback that the constructor
                // used by GetContentsAsync fills in.
                EventHelper.SafeRaise(asyncState.InteractionsCompletedCallback, this, args, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
            }
        }

        #endregion

        #region GetConferenceContents

        //---------------------------------------------------------------------
        // Gets the conference contents
        //---------------------------------------------------------------------
        private List<ConferenceItemData> GetConferenceContentsImpl(ConferenceId conferenceId)
        {
            // Returns the cache's list for the given conference id; the public overload wraps it.
            return _InteractionQueueCache.GetConferenceContents(conferenceId);
        }

        /// <summary>
        /// Gets all conferences in the queue.
        /// </summary>
        /// <returns>Returns a collection of conferences contained in this queue.</returns>
        public ReadOnlyCollection<ConferenceItemData> GetConferenceContents()
        {
            // Forwards to the keyed overload with ConferenceId(0). The result is whatever the
            // cache returns for that id.
            return GetConferenceContents(new ConferenceId(0));
        }

        /// <summary>
        /// Gets a conference.
        /// </summary>
        /// <returns>Returns a conference contained in this queue.</returns>
        public ReadOnlyCollection<ConferenceItemData> GetConferenceContents(ConferenceId conferenceId)
        {
            using (PELMEDEX.IceLib.Internal.TraceContext.SessionIdFromSession(_InteractionQueueCache.InteractionsManager.Session))
            using (PELMEDEX.IceLib.Internal.TraceContext.ScopedQueueName.create(_InteractionQueueCache.QueueId))
            using (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.scope())
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    // ReadOnlyCollection wraps the list returned by the cache without copying it.
                    return new ReadOnlyCollection<ConferenceItemData>(GetConferenceContentsImpl(conferenceId));
                }
                catch (Exception exError)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Interactions.exception(exError, "InstanceId={}", _InstanceId);

                    throw;
                }
            }
        }

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// True when at least one QueueContentsChanged handler is attached. Inside the class, the
        /// event name reads its delegate field, which is null when no handlers are attached.
        /// </summary>
        internal bool SupportsContentsChangedEvent
        {
            get
            {
                return QueueContentsChanged != null;
            }
        }

        /// <summary>
        /// True when any of the six per-item events, plain or conference, has a handler.
        /// NotificationsSuspendedChanged and LostRights are not counted, and this property and
        /// SupportsContentsChangedEvent can both be true at the same time.
        /// </summary>
        internal bool SupportsIndividualChangedEvent
        {
            get
            {
                return (this.InteractionAdded != null ||
                        this.InteractionChanged != null ||
                        this.InteractionRemoved != null ||
                        this.ConferenceInteractionAdded != null ||
                        this.ConferenceInteractionChanged != null ||
                        this.ConferenceInteractionRemoved != null);
            }
        }

        //---------------------------------------------------------------------
        // Level 3 Events
        //---------------------------------------------------------------------
        internal void OnNotificationsSuspendedChanged(NotificationsSuspendedEventArgs e)
        {
            // Raised through EventHelper.SafeRaise with this object as sender, the Interactions
            // trace topic and the instance id; every On* method below uses the same call.
            EventHelper.SafeRaise(NotificationsSuspendedChanged, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnQueueContentsChanged(QueueContentsChangedEventArgs e)
        {
            EventHelper.SafeRaise(QueueContentsChanged, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnInteractionAdded(InteractionAttributesEventArgs e)
        {
            // The should_trace check skips building the attribute-name list for the trace when
            // note level is off.
            if (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.note("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceCollection<string>("attributeNames=", e.InteractionAttributeNames), _InstanceId);

            EventHelper.SafeRaise(InteractionAdded, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnInteractionChanged(InteractionAttributesEventArgs e)
        {
            if (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.note("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceCollection<string>("attributeNames=", e.InteractionAttributeNames), _InstanceId);

            EventHelper.SafeRaise(InteractionChanged, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnInteractionRemoved(InteractionEventArgs e)
        {
            // Removal args carry no attribute names, so no note trace is written before raising
            // the event.
            EventHelper.SafeRaise(InteractionRemoved, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnConferenceInteractionAdded(ConferenceInteractionAttributesEventArgs e)
        {
            if (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.note("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceCollection<string>("attributeNames=", e.InteractionAttributeNames), _InstanceId);

            EventHelper.SafeRaise(ConferenceInteractionAdded, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnConferenceInteractionChanged(ConferenceInteractionAttributesEventArgs e)
        {
            if (PELMEDEX.IceLib.Internal.TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                PELMEDEX.IceLib.Internal.TraceTopics.Interactions.note("[{}]\nInstanceId={}", PELMEDEX.IceLib.Internal.StreamHelpers.TraceCollection<string>("attributeNames=", e.InteractionAttributeNames), _InstanceId);

            EventHelper.SafeRaise(ConferenceInteractionChanged, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnConferenceInteractionRemoved(ConferenceInteractionEventArgs e)
        {
            // As with plain interactions, conference removal has no attribute-name trace.
            EventHelper.SafeRaise(ConferenceInteractionRemoved, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        internal void OnLostRights(EventArgs e)
        {
            // Raised with whatever EventArgs the caller supplies, with this object as sender.
            EventHelper.SafeRaise(LostRights, this, e, topicTracer: PELMEDEX.IceLib.Internal.TraceTopics.Interactions, instanceId: _InstanceId);
        }

        #endregion

        /// <summary>
        /// Carries one async call's inputs, its callback and, for GetContents, its result. The base
        /// class receives the task id and user state, and the handlers above read TaskId,
        /// UserState, Exception and Cancelled from it. Each constructor fills only the fields its
        /// operation uses; the rest keep their defaults of null or false.
        /// </summary>
        private class AsyncInteractionQueueState : PELMEDEX.IceLib.Internal.AsyncTaskState
        {
            private readonly AsyncCompletedEventHandler _CompletedCallback;
            private readonly EventHandler<GetContentsCompletedEventArgs> _InteractionsCompletedCallback;
            private readonly string[] _StringsValue;
            private readonly string[] _StringsValue2;
            private readonly bool _BooleanValue;

            /// <summary>
            /// The only field that can be set after construction. GetContentsAsyncPerformTask
            /// writes it and GetContentsAsyncCompleted reads it.
            /// </summary>
            private Interaction[] _InteractionsReturn;

            /// <summary>
            /// Used by StopWatchingAsync: only the plain completion callback is set.
            /// </summary>
            public AsyncInteractionQueueState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by GetContentsAsync: only the typed contents callback is set, and
            /// CompletedCallback stays null.
            /// </summary>
            public AsyncInteractionQueueState(long taskId, EventHandler<GetContentsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _InteractionsCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by StartWatchingAsync: the attribute-name array and the plain callback are set.
            /// </summary>
            public AsyncInteractionQueueState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by ChangeWatchedAttributesAsync: the add array, the remove array and the
            /// replace flag are stored in that order, together with the plain callback.
            /// </summary>
            public AsyncInteractionQueueState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _StringsValue2 = stringsValue2;
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }

            public AsyncCompletedEventHandler CompletedCallback
            {
                get { return _CompletedCallback; }
            }

            public EventHandler<GetContentsCompletedEventArgs> InteractionsCompletedCallback
            {
                get { return _InteractionsCompletedCallback; }
            }

            /// <summary>
            /// Holds the start attribute names or the names to add, depending on which constructor
            /// built the state.
            /// </summary>
            public string[] StringsValue
            {
                get { return _StringsValue; }
            }

            /// <summary>
            /// Holds the names to remove; only the six-argument constructor sets it.
            /// </summary>
            public string[] StringsValue2
            {
                get { return _StringsValue2; }
            }

            /// <summary>
            /// Holds replaceExisting for ChangeWatchedAttributesAsync; it is false for states built
            /// by every other constructor.
            /// </summary>
            public bool BooleanValue
            {
                get { return _BooleanValue; }
            }

            public Interaction[] InteractionsReturn
            {
                get { return _InteractionsReturn; }
                // Assigned from the perform delegate, so it can be set after the state object has
                // been handed to the tracker.
                set { _InteractionsReturn = value; }
            }
        }
    }
}
