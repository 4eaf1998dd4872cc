/*
 * Creates, looks up and shares Interaction objects for one session, and holds the registries that
 * other interaction features read. The shared tables are keyed by wire ID, and their factories
 * pick a concrete interaction class from the interaction type. When the type is unknown, it is
 * asked of the server first. WorkItem interactions come from a registered IInteractionProvider
 * instead, and the ProcessAutomation assembly is loaded by reflection so that it can supply one.
 * Lazily built caches, email resolvers and agent help responses are also kept here, so that other
 * code in this class can reach them through one manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.EFaq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    public partial class InteractionsManager
    {
        #region Internal object accessors
        /// <summary>
        /// Builds the cache on first use and reuses it afterwards. The holder object is both the
        /// lock and the storage, so concurrent callers get one instance. A new cache is made
        /// whenever Target holds no EFaqServerListCache.
        /// </summary>
        internal EFaqServerListCache GetEFaqServerListCache()
        {
            EFaqServerListCache cache;
            lock (_EFaqServerCache)
            {
                cache = _EFaqServerCache.Target as EFaqServerListCache;
                if (cache == null)
                {
                    // The eFAQ cache is built from this manager, not from the session.
                    cache = new EFaqServerListCache(this);
                    _EFaqServerCache.Target = cache;
                }
            }
            return cache;
        }

        /// <summary>
        /// Works like the eFAQ accessor, locking on its own holder. The difference is that this
        /// cache is built from the Session rather than from the manager.
        /// </summary>
        internal ScreenPopCache GetScreenPopCache()
        {
            ScreenPopCache cache;
            lock (_ScreenPopCache)
            {
                cache = _ScreenPopCache.Target as ScreenPopCache;
                if (cache == null)
                {
                    cache = new ScreenPopCache(Session);
                    _ScreenPopCache.Target = cache;
                }
            }
            return cache;
        }

        /// <summary>
        /// Works like the eFAQ accessor, building the cache from this manager when Target is empty.
        /// </summary>
        internal AssistanceListCache GetAssistanceListCache()
        {
            AssistanceListCache cache;
            lock (_AssistanceListCache)
            {
                cache = _AssistanceListCache.Target as AssistanceListCache;
                if (cache == null)
                {
                    cache = new AssistanceListCache(this);
                    _AssistanceListCache.Target = cache;
                }
            }
            return cache;
        }
        #endregion

        /// <summary>
        /// Gives the resolver the next correlation ID and stores it under that ID. The caller's
        /// CorrelationId is overwritten, so read it back after this call to find the resolver
        /// later.
        /// </summary>
        internal void RegisterEmailResolver(EmailResolver emailResolver)
        {
            // Register our correlation ID.
            TraceTopics.Interactions.note("correlationId={}", emailResolver.CorrelationId);
            lock (_EmailResolvers)
            {
                // The post-increment hands out the current counter value and then advances it. For
                // example, a counter at 5 gives this resolver 5, and the next resolver gets 6.
                // Doing this inside the lock keeps two registrations from getting the same ID.
                emailResolver.CorrelationId = _NextEmailResolverID++;
                // The factory only runs when no entry already has this ID, so an existing entry
                // for that ID is left in place.
                _EmailResolvers.GetOrCreate(emailResolver.CorrelationId, () => emailResolver);
            }
        }

        /// <summary>
        /// Looks up a resolver registered earlier by its correlation ID, without removing it. When
        /// nothing is registered under the ID, the result is whatever TryGet leaves in the out
        /// variable.
        /// </summary>
        internal EmailResolver GetEmailResolver(uint correlationId)
        {
            TraceTopics.Interactions.note("correlationId={}", correlationId);
            EmailResolver emailResolver;
            _EmailResolvers.TryGet(correlationId, out emailResolver);
            return emailResolver;
        }

        /// <summary>
        /// Appends the response to a collection that GetAgentHelpResponses later reads as a
        /// snapshot.
        /// </summary>
        internal void RegisterAgentHelpResponse(AgentHelpResponse agentHelpResponse)
        {
            TraceTopics.Interactions.note("Invoked.");
            _AgentHelpResponses.Add(agentHelpResponse);
        }

        /// <summary>
        /// Copies every stored response into a new array through PerformAction. Callers get a
        /// snapshot they can hold or change without touching the stored collection, and an empty
        /// collection yields an empty array.
        /// </summary>
        internal AgentHelpResponse[] GetAgentHelpResponses()
        {
            TraceTopics.Interactions.note("Invoked.");
            List<AgentHelpResponse> responses = new List<AgentHelpResponse>();
            _AgentHelpResponses.PerformAction(responses.Add);
            return responses.ToArray();
        }

        /// <summary>
        /// Returns the Interaction given its wire level id.  Returns null 
        /// if this interaction is not currently known.
        /// </summary>
        /// <remarks>
        /// This method is not in the public interface.  In the future when we
        /// fully support unshared Interactions, this method will be private.
        /// </remarks>
        internal Interaction GetSharedInteraction(uint wireId)
        {
            // Opens a trace context for this wire ID so that every trace line inside the block
            // carries it.
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.note("Invoked.");

                // Get the item, if any.
                lock (_SharedInteractions)
                {
                    // When the ID is absent, item is left as TryGet sets it, and that value is
                    // returned.
                    Interaction item;
                    _SharedInteractions.TryGet(wireId, out item);
                    return item;
                }
            }
        }

        /// <summary>
        /// Returns the shared object for a wire ID, creating and storing it on first request. The
        /// type is fetched from the server because the caller does not supply one.
        /// </summary>
        private Interaction GetOrCreateSharedInteraction(uint wireId)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.status("Invoked.");

                // Create the item if it does not already exist.
                lock (_SharedInteractions)
                {
                    // The factory runs inside the _SharedInteractions lock and may make a blocking
                    // server request through FetchInteractionType. GetOrCreate holds its lock while
                    // it runs, so callers asking for the same wire ID wait for this result rather
                    // than create a second object.
                    return _SharedInteractions.GetOrCreate(wireId, () =>
                        {
                            // Query the interaction type.
                            InteractionType type = FetchInteractionType(wireId);

                            // Create an Interaction of the proper type.
                            Interaction interaction = CreateInteraction(new InteractionId(wireId), type);
                            // CreateInteraction returns null for unsupported types. The null check
                            // keeps IsShared from being set on nothing, and only objects made here
                            // are marked as shared.
                            if (interaction != null)
                                interaction.IsShared = true;

                            return interaction;
                        });
                }
            }
        }

        /// <summary>
        /// Produces a new, unshared Interaction object for the ID, with its type resolved as
        /// cheaply as possible.
        /// </summary>
        private Interaction CreateInteractionImpl(InteractionId interactionId)
        {
            var interactionType = InteractionType.None;
            var sharedInteraction = GetSharedInteraction(interactionId.WireId );

            // The type already held by the shared object is trusted only when its cache watches
            // the ObjectType attribute, because only then is that value kept current. In every
            // other case, including when no shared object exists, the type costs a server round
            // trip.
            if (sharedInteraction != null && sharedInteraction.InteractionCache != null && sharedInteraction.InteractionCache.IsAttributeWatched(AttributeKey.ObjectType ) )
            {
                interactionType = sharedInteraction.InteractionType;   
            }
            else
            {
                interactionType = FetchInteractionType(interactionId.WireId);
            }

            // The result is not stored in _SharedInteractions and IsShared is not set on it, so
            // each call returns a separate object.
            return CreateInteraction(interactionId, interactionType);
        }
		
		/// <summary>
        /// Creates an Interaction object tied to the InteractionId specified.
        /// </summary>
        /// <param name="interactionId">The InteractionId.</param>
        /// <returns>An Interaction object tied to the InteractionId specified.</returns>
        public Interaction CreateInteraction(InteractionId interactionId)
        {
            // The argument is checked before any trace scope opens, because the scopes read
            // interactionId.WireId.
            Guard.ArgumentNotNull(interactionId, "interactionId");

            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.InteractionId.create(interactionId.WireId))
                {
                    using (TraceTopics.Interactions.scope())
                    {
                        TraceTopics.Interactions.status("Invoked.");
                        try
                        {
                            return CreateInteractionImpl(interactionId);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Interactions.exception(ex);
                            // A bare throw rethrows the original exception with its stack trace
                            // after it has been traced.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an <see cref="Interaction"/> object tied to the <see cref="InteractionId"/> specified. 
		/// This method occurs asynchronously.
        /// </summary>
        /// <param name="interactionId">The <see cref="InteractionId"/>.</param>
        /// <param name="completedCallback">The callback to be called when the task executes.</param>
        /// <param name="userState"> value to be passed to the callback.</param>
        public void CreateInteractionAsync(InteractionId interactionId, EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            Guard.ArgumentNotNull(interactionId, "interactionId");

            // The task ID is made before the trace scopes, so the ID can go into the trace
            // context. The same ID is carried in the state, so the worker and completion methods
            // trace under it too.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    using (TraceContext.InteractionId.create(interactionId.WireId))
                    {
                        TraceTopics.Interactions.status("Invoked.");
                        try
                        {
                            // The state object carries the interaction ID, task ID, callback and
                            // user state to the worker method and the completion method.
                            AsyncInteractionsManagerState asyncState = 
                                new AsyncInteractionsManagerState(interactionId, taskId, completedCallback, userState);
                            // PerformTask takes the worker method first and the completion method
                            // second. The completion method reads the result that the worker
                            // stored in the state.
                            _AsyncTaskTracker.PerformTask(
                                asyncState,
                                CreateInteractionAsyncPerformTask,
                                CreateInteractionAsyncCompleted);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Interactions.exception(ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's behalf and stores the created interaction in the state for
        /// CreateInteractionAsyncCompleted. It restores the trace scopes because the work does not
        /// run inside the caller's scopes.
        /// </summary>
        private void CreateInteractionAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceContext.InteractionId.create(asyncState._InteractionIdValue.WireId))
                    {
                        using (TraceTopics.Interactions.scope())
                        {
                            TraceTopics.Interactions.status("Invoked.");
                            try
                            {
                                asyncState._InteractionReturn = CreateInteractionImpl(asyncState._InteractionIdValue);
                            }
                            catch (Exception ex)
                            {
                                TraceTopics.Interactions.exception(ex);
                                // The exception is traced here and rethrown. The completion method
                                // then reads the outcome from asyncState.Exception and
                                // asyncState.Cancelled, not from a return value.
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the completion arguments from the state and raises the caller's callback. If the
        /// worker threw, _InteractionReturn still holds whatever it had before the work, and the
        /// Exception property is what tells the caller.
        /// </summary>
        private void CreateInteractionAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceContext.InteractionId.create(asyncState._InteractionIdValue.WireId))
                    {
                        InteractionCompletedEventArgs args = new InteractionCompletedEventArgs(
                            asyncState._InteractionReturn, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                        // SafeRaise is given the trace topic, so a failure raised from the
                        // callback can be traced instead of stopping the completion path.
                        EventHelper.SafeRaise(asyncState._InteractionCompletedCallback, this, args, TraceTopics.Interactions);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the server for one attribute, the ObjectType of the interaction, and converts its
        /// text value to an InteractionType. It returns None when the response has no attributes or
        /// has no ObjectType entry. Server errors are thrown by SendMessageAndThrowIfError.
        /// </summary>
        private InteractionType FetchInteractionType(uint wireId)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                var retval = InteractionType.None;
                try
                {
                    TraceTopics.Interactions.status("Invoked.");

                    // Create the message.
                    var message = _Session.CreateMessage(InteractionsMethod.GetInteractionAttributes);
                    // The request payload is the wire ID, then an attribute count of 1, then the
                    // ID of the single attribute key. The count must match the number of keys that
                    // follow it.
                    message.Payload.Writer
                        .Write(wireId)
                        .Write(1)
                        .Write(AttributeKey.ObjectType.Id);

                    // Send it.
                    var responseMessage = _Session.SendMessageAndThrowIfError(message);

                    // Read the response.
                    var attributes = AttributeKey.ReadAttributes(responseMessage.Payload.Reader);

                    // Look at the return for the interaction type.
                    if (attributes != null)
                    {
                        string value;
                        if (attributes.TryGetValue(AttributeKey.ObjectType, out value))
                        {
                            retval = Interaction.ToInteractionType(value);
                            // The level check skips the ToString call when note-level tracing is
                            // off.
                            if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note) == true)
                            {
                                TraceTopics.Interactions.note("Type={}", retval.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }

                return retval;
            }
        }

        /// <summary>
        /// Same get-or-create as the private overload, but the caller already knows the type. The
        /// factory therefore makes no server request while the _SharedInteractions lock is held.
        /// InvitePartyImpl uses this overload with InteractionType.Call.
        /// </summary>
        internal Interaction GetOrCreateSharedInteraction(uint wireId, InteractionType interactionType)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.status("Invoked. intType={}", interactionType.ToString());

                // Create the item if it does not already exist.
                lock (_SharedInteractions)
                {
                    // The factory only runs when the wire ID is not yet in the table, so a type
                    // passed with a known ID is ignored and the existing object is returned.
                    return _SharedInteractions.GetOrCreate(wireId, () =>
                        {
                            // Create an Interaction of the proper type.
                            Interaction interaction = CreateInteraction(
                                new InteractionId(wireId), interactionType);
                            if (interaction != null)
                                interaction.IsShared = true;

                            return interaction;
                        });
                }
            }
        }

        /// <summary>
        /// Keeps a table separate from _SharedInteractions, so the same wire ID can have one object
        /// here and another in the plain shared table. The given cache is handed to the new object
        /// only on first creation for a wire ID.
        /// </summary>
        internal Interaction GetOrCreateSharedAttributeMonitorInteraction(uint wireId, InteractionType interactionType, MonitoredInteractionAttributesCache cache)
        {
            using (TraceContext.InteractionId.create(wireId))
            {
                TraceTopics.Interactions.status("Invoked. intType={}", interactionType.ToString());

                // Create the item if it does not already exist.
                lock (_SharedAttributeMonitorInteractions)
                {
                    return _SharedAttributeMonitorInteractions.GetOrCreate(wireId, () =>
                    {
                        // Create an Interaction of the proper type.
                        Interaction interaction = CreateSharedAttributeMonitorInteraction(
                            new InteractionId(wireId), interactionType, cache);
                        if (interaction != null)
                            interaction.IsShared = true;

                        return interaction;
                    });
                }
            }
        }

        /// <summary>
        /// Asks the provider registered for the type to build the interaction. It returns null and
        /// traces the reason when there is no usable provider.
        /// </summary>
        Interaction GetInteractionFromInteractionProvider(InteractionType interactionType,  InteractionId interactionId, bool useInteractionCache, InteractionCache cache)
        {
            var result = new ManagedWeakReferenceFailure();
            IInteractionProvider provider = null;
            Interaction interaction = null;

            // The lock covers both the lazy ProcessAutomation load and the lookup, so a provider
            // registered during the load is seen by the TryGet that follows it.
            lock (_InteractionProviders)
            {
                // Try to load ProcessAutomation if it has never been successfully loaded.
                if (_SuccessfullyLoadedProcessManager == false) TryLoadProcessAutomation();
                // TryGet reports why it failed through result: no key, a collected reference, or a
                // wrong type. Each reason is traced below, and interaction stays null.
                if (_InteractionProviders.TryGet(interactionType, out provider, out result))
                {
                    // useInteractionCache chooses the provider overload that takes the caller's
                    // cache. Without it, the provider builds a plain interaction.
                    interaction = ( useInteractionCache) ? provider.CreateInteraction(interactionId, interactionType, cache) : provider.CreateInteraction(interactionId, interactionType);
                }
                else
                {
                    switch (result)
                    {
                        case ManagedWeakReferenceFailure.KeyNotFound:
                            TraceTopics.Interactions.error("Interaction type {} does not have a provider. "
                                + "Make sure appropriate manager object is created before you start watching.",
                                interactionType.ToString());
                            break;
                        case ManagedWeakReferenceFailure.WeakReferenceWasGarbageCollected:
                            TraceTopics.Interactions.error("provider for {} went out of scope", interactionType);
                            break;
                        case ManagedWeakReferenceFailure.WeakReferenceWasNotOfTheExpectedType:
                            // Should not happen.
                            TraceTopics.Interactions.error("Invalid provider for {}", interactionType);
                            break;
                    }
                }
            }
            return interaction;
        }

        /// <summary>
        /// Maps an InteractionType to its concrete class. The built-in classes are constructed
        /// directly, and WorkItem is delegated to a registered provider with no cache. Any other
        /// value, including the None returned when the server gave no type, is traced as
        /// unsupported and yields null.
        /// </summary>
        Interaction CreateInteraction(InteractionId interactionId, InteractionType interactionType)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. InteractionType={}", interactionType);

                Interaction toReturn = null;
                switch (interactionType)
                {
                    case InteractionType.Call:
                        toReturn = new CallInteraction(this, interactionId);
                        break;
                    case InteractionType.Callback:
                        toReturn = new CallbackInteraction(this, interactionId);
                        break;
                    case InteractionType.Chat:
                        toReturn = new ChatInteraction(this, interactionId);
                        break;
                    case InteractionType.Email:
                        toReturn = new EmailInteraction(this, interactionId);
                        break;
                    case InteractionType.Generic:
                        toReturn = new GenericInteraction(this, interactionId);
                        break;
                    case InteractionType.Monitor:
                        toReturn = new MonitorInteraction(this, interactionId);
                        break;
                    case InteractionType.Recorder:
                        toReturn = new RecorderInteraction(this, interactionId);
                        break;
                    case InteractionType.WorkItem:
                        // This interaction may overridden by the IInteractionProvider object.
                        toReturn = GetInteractionFromInteractionProvider(interactionType, interactionId, false, null);
                        break;
                    default:
                        TraceTopics.Interactions.error("unsupported interaction type.");
                        break;
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Matches CreateInteraction, except that each class is built with the given
        /// InteractionCache when one is supplied. With a null cache it falls back to the plain
        /// constructors, so this behaves like CreateInteraction.
        /// </summary>
        Interaction CreateSharedAttributeMonitorInteraction(InteractionId interactionId, InteractionType interactionType, InteractionCache cache)
        {
            using (TraceContext.InteractionId.create(interactionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. intTyptype={}", interactionType);

                Interaction toReturn = null;
                switch (interactionType)
                {
                    case InteractionType.Call:
                        toReturn = cache == null ? new CallInteraction(this, interactionId) : new CallInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Callback:
                        toReturn = cache == null ? new CallbackInteraction(this, interactionId) : new CallbackInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Chat:
                        toReturn = cache == null ? new ChatInteraction(this, interactionId) : new ChatInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Email:
                        toReturn = cache == null ? new EmailInteraction(this, interactionId) : new EmailInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Generic:
                        toReturn = cache == null ? new GenericInteraction(this, interactionId) : new GenericInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Monitor:
                        toReturn = cache == null ? new MonitorInteraction(this, interactionId) : new MonitorInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.Recorder:
                        toReturn = cache == null ? new RecorderInteraction(this, interactionId) : new RecorderInteraction(this, interactionId, cache);
                        break;
                    case InteractionType.WorkItem:
                        // This interaction may overridden by the IInteractionProvider object.
                        toReturn = GetInteractionFromInteractionProvider(interactionType, interactionId, cache != null, cache);
                        break;
                    default:
                        TraceTopics.Interactions.error("unsupported interaction type.");
                        break;
                }

                return toReturn;
            }
        }

        // Try to force load the ProcessAutomation object for automatically startig the process.
        void TryLoadProcessAutomation()
        {
            // Without a session there is nothing to pass to GetInstance, so the attempt stops
            // before any file access.
            if (_Session == null) return;
            TraceTopics.Interactions.status("Invoked.");

            var paths = new string[]
            {
                Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PELMEDEX.IceLib.ProcessAutomation.dll")
                ,Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"bin"), "PELMEDEX.IceLib.ProcessAutomation.dll")
            };

            Assembly assembly = null;
            Type typeProcessManager = null;
            string assemblyPath = null;

            foreach (var path in paths)
            {
                if (File.Exists(path))
                {
                    assemblyPath = path;
                    break;
                }
            }

            // assemblyPath stays null when neither candidate file exists, and the full list of
            // searched paths is traced.
            if (string.IsNullOrEmpty(assemblyPath) == true)
            {
                TraceTopics.Interactions.error("Could not find the ProcessAutomation assembly in the desired paths:\r\n{}",
                    StreamHelpers.TraceArray(null, paths, Environment.NewLine));
                return;
            }

            try
            {
                assembly = Assembly.LoadFile(assemblyPath);
                TraceTopics.Interactions.verbose("Successfully loaded the ProcessAutomation assembly from \"{}\".", assemblyPath);
            }
            catch (FileLoadException)
            {
                TraceTopics.Interactions.error("Could not load assembly \"{}\".", assemblyPath);
            }
            catch (BadImageFormatException)
            {
                TraceTopics.Interactions.error("Bad Image Format when loading assembly \"{}\".", assemblyPath);
            }
            catch (Exception)
            {
                TraceTopics.Interactions.error("An unexpected error occurred loading assembly \"{}\".", assemblyPath);
            }

            // Each catch above leaves assembly null, so every load failure stops here.
            if (assembly == null) return;
            try
            {
                // GetType with only a name returns null when the type is absent, which is handled
                // by the null check below rather than by the catch.
                typeProcessManager = assembly.GetType("PELMEDEX.IceLib.ProcessAutomation.ProcessManager");

            }
            catch (Exception)
            {
                TraceTopics.Interactions.error("An unexpected error occurred loading the ProcessManager object from \"{}\".", assemblyPath);
            }
            if (typeProcessManager == null)
            {
                TraceTopics.Interactions.error("Could not load the ProcessManager object from \"{}\".", assemblyPath);
                return;
            }

            try
            {
                object[] parameters = new object[1];
                parameters[0] = _Session;
                // A null target with InvokeMethod binds to a static member. The single parameter
                // is the session, so a GetInstance that takes one session argument is required.
                object returnResult = typeProcessManager.InvokeMember("GetInstance",
                    BindingFlags.InvokeMethod
                    , null, null, parameters);
                if (returnResult == null)
                {
                    TraceTopics.Interactions.error("Received NULL return while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
                }
            }
            catch (MethodAccessException)
            {
                TraceTopics.Interactions.error("MethodAccessException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (MissingFieldException)
            {
                TraceTopics.Interactions.error("MissingFieldException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (MissingMethodException)
            {
                TraceTopics.Interactions.error("MissingMethodException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (TargetException)
            {
                TraceTopics.Interactions.error("TargetException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (AmbiguousMatchException)
            {
                TraceTopics.Interactions.error("AmbiguousMatchException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (NotSupportedException)
            {
                TraceTopics.Interactions.error("NotSupportedException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
            catch (InvalidOperationException)
            {
                TraceTopics.Interactions.error("InvalidOperationException while invoking ProcessManager.GetInstance() from \"{}\".", assemblyPath);
            }
        }

        /// <summary>
        /// Stores the provider for the type, unless a live provider is already registered for it.
        /// Storing a provider marks ProcessAutomation as loaded, which stops further
        /// TryLoadProcessAutomation attempts.
        /// </summary>
        internal void RegisterInteractionProvider(InteractionType type, IInteractionProvider provider)
        {
            lock (_InteractionProviders)
            {
                IInteractionProvider temp;
                var error = new ManagedWeakReferenceFailure();

                // The lookup is used only for its failure reason. A provider that is found, or one
                // of the wrong type, leads to the exception below.
                _InteractionProviders.TryGet(type, out temp, out error);
                // Currently we only support registering interaction providers for InteractionTypes that don't exist already or has been collected.
                if (error == ManagedWeakReferenceFailure.KeyNotFound || error == ManagedWeakReferenceFailure.WeakReferenceWasGarbageCollected)
                {
                    _InteractionProviders.Add(type, provider);
                    _SuccessfullyLoadedProcessManager = true;
                }
                else
                {
                    throw new InvalidOperationException(Localization.LoadString(_Session, "OVERRIDE_INTERACTION_PROVIDER"));
                }
            }
        }

        /// <summary>
        /// Sends the conference add-party request and returns the new call as a shared Call
        /// interaction. The payload is the target interaction's wire ID, a false flag, the dial
        /// target, then the converted call stage as an int. The response starts with the new call's
        /// wire ID.
        /// </summary>
        Interaction InvitePartyImpl(InteractionId inviteTo, InvitePartyParameters inviteParameters)
        {
            Message message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConferenceAddPartyByDialString);
            message.Payload.Writer.Write(inviteTo.WireId);
            message.Payload.Writer.Write(false);
            message.Payload.Writer.Write(inviteParameters.Target);
            message.Payload.Writer.Write((int)ToInternalMakeCallParams(inviteParameters.CallMadeStage));
            Message response = _Session.SendMessageAndThrowIfError(message);
            uint interactionWireId = response.Payload.Reader.ReadUInt32();

            // Passing the type directly skips a type query, because the response is known to
            // describe a call.
            return GetOrCreateSharedInteraction(interactionWireId, InteractionType.Call);
        }

        /// <summary>Invite party to the call specified and start placing a new call.</summary>
        /// <param name="inviteTo">The peer interaction to conference with.</param>
        /// <param name="inviteParameters">The parameters required for making a call. Cannot be <a href="http://msdn2.microsoft.com/en-us/library/5b471zdz.aspx">null</a>.</param>
        /// <returns>An <a href="mtc_PELMEDEX_IceLib_Interactions_Interaction.htm">Interaction</a> object of the call created.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="inviteTo">inviteTo</paramref> or <paramref name="inviteParameters">inviteParameters</paramref> cannot be <a href="http://msdn2.microsoft.com/en-us/library/5b471zdz.aspx">null</a>.</exception>
        public Interaction InviteParty(InteractionId inviteTo, InvitePartyParameters inviteParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            {
                using (TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("Invoked. [inviteTo={}, inviteParameters={}]", inviteTo, inviteParameters);
                    try
                    {
                        // The guards sit inside the try, so argument errors are traced before
                        // being rethrown, just like server errors.
                        Guard.ArgumentNotNull(inviteTo, "inviteTo");
                        Guard.ArgumentNotNull(inviteParameters, "inviteParameters");

                        // Only Allocated and Completed may be passed on. Started is turned away
                        // here, before any message is sent.
                        if (inviteParameters.CallMadeStage == CallMadeStage.Started)
                        {
                            throw new NotSupportedException("CallMadeStage.Started is not supported here, use CallMadeStage.Allocated or CallMadeStage.Completed");
                        }

                        var interaction = InvitePartyImpl(inviteTo, inviteParameters);
                        // This trace reads interaction.InteractionId, so the interaction must not
                        // be null at this point.
                        TraceTopics.Interactions.status("Returning: {}", interaction.InteractionId.WireId);
                        return interaction;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex);
                        throw;
                    }
                }
            }
        }            
    }
}
