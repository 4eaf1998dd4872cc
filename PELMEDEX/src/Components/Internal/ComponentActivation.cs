/*
 * Activates a registration's component according to its InstanceSharing and tracks, per thread,
 * the chain of types being activated so that cycles and excessive nesting are reported.
 * Activations queued with ActivateInstanceDeferred run only after the outermost activation on the
 * same thread has finished, or when ProcessDeferredActivations is called with no activation in
 * progress.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Components.Internal
{
    internal class ComponentActivation : IComponentActivation
    {
        private readonly IComponentResolver _ComponentResolver;

        /// <summary>
        /// ThreadStatic fields are initialized only on the first thread, so both collections are
        /// created lazily through the properties below rather than with field initializers.
        /// </summary>
        [ThreadStatic]
        private static Stack<Type> _ThreadSpecificActivationStack;

        [ThreadStatic]
        private static Queue<ComponentRegistrationData> _ThreadSpecificDeferredActivations;

        public ComponentActivation(IComponentResolver componentResolver)
        {
            Guard.ArgumentNotNull(componentResolver, "componentResolver");

            _ComponentResolver = componentResolver;
        }

        private static Stack<Type> ThreadSpecificActivationStack
        {
            get
            {
                if(_ThreadSpecificActivationStack == null)
                {
                    _ThreadSpecificActivationStack = new Stack<Type>();
                }

                return _ThreadSpecificActivationStack;
            }
        }

        private static Queue<ComponentRegistrationData> ThreadSpecificDeferredActivations
        {
            get
            {
                if(_ThreadSpecificDeferredActivations == null)
                {
                    _ThreadSpecificDeferredActivations = new Queue<ComponentRegistrationData>();
                }

                return _ThreadSpecificDeferredActivations;
            }
        }

        object IComponentActivation.ActivateInstance(ComponentRegistrationData componentRegistration)
        {
            Guard.ArgumentNotNull(componentRegistration, "componentRegistration");

            return ActivateInstanceInternal(componentRegistration, true);
        }

        private object ActivateInstanceInternal(ComponentRegistrationData componentRegistration, bool processDeferred)
        {
            AddActivationToStack(componentRegistration.ComponentType);

            object instance;
            try
            {
                // An InstanceSharing value outside the two handled cases produces a null instance
                // instead of an exception.
                switch(componentRegistration.InstanceSharing)
                {
                    case InstanceSharing.SingleInstance:
                        instance = componentRegistration.ComponentActivator.GetOrActivateSharedInstance(_ComponentResolver);
                        break;

                    case InstanceSharing.InstancePerResolve:
                        instance = componentRegistration.ComponentActivator.ActivateInstance(_ComponentResolver);
                        break;

                    default:
                        instance = null;
                        break;
                }
            }
            finally
            {
                // Popping in finally keeps the stack balanced when activation throws, and it must
                // come before deferred processing, which runs only once the stack is empty.
                RemoveActivationFromStack();

                if(processDeferred)
                {
                    ProcessAllDeferredActivations();
                }
            }

            return instance;
        }

        void IComponentActivation.ActivateInstanceDeferred(ComponentRegistrationData componentRegistration)
        {
            ThreadSpecificDeferredActivations.Enqueue(componentRegistration);
        }

        void IComponentActivation.ProcessDeferredActivations()
        {
            ProcessAllDeferredActivations();
        }

        private void ProcessAllDeferredActivations()
        {
            // Inside a nested activation this does nothing and leaves the queue for the outermost
            // call. Deferred items run with processDeferred false, and the loop rereads Count, so
            // items enqueued while draining also run here; an exception stops the loop with the
            // rest still queued.
            if(ThreadSpecificActivationStack.Count == 0)
            {
                var deferredActivations = ThreadSpecificDeferredActivations;
                while(deferredActivations.Count > 0)
                {
                    ActivateInstanceInternal(deferredActivations.Dequeue(), false);
                }
            }
        }

        private static void AddActivationToStack(Type componentType)
        {
            Stack<Type> activationStack = ThreadSpecificActivationStack;
            
            // The check comes before the push, so up to 51 types can be on the stack: at Count 50
            // the push makes 51, and the next activation throws.
            if(activationStack.Count > 50)
            {
                throw new StackOverflowException("Component activation depth limit exceeded.");
            }

            // Cycles are detected by type: activating a type already on this thread's stack, e.g.
            // A needing B needing A, throws.
            if(activationStack.Contains(componentType))
            {
                throw new InvalidOperationException("Component activation cyclic dependency found.");
            }

            activationStack.Push(componentType);
        }

        private static void RemoveActivationFromStack()
        {
            ThreadSpecificActivationStack.Pop();
        }
    }
}
