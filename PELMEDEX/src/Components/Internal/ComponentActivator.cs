/*
 * Base class for activators: subclasses supply ActivateInstance, and this class adds a lazily
 * created shared instance, a one-time activated flag, and actions that run on first activation.
 * Both the per-resolve and shared paths set the flag and run the queued actions before calling the
 * subclass, so those actions run even if that first activation then throws.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Components.Internal
{
    internal abstract class ComponentActivator : IComponentActivator, IDisposable
    {
        private readonly object _SharedInstanceLock = new object();
        private volatile object _SharedInstance;
        private readonly ICollection<Action> _ActivationActions = new List<Action>();
        private volatile bool _HasBeenActivated;

        protected ComponentActivator()
        {
        }

        protected abstract object ActivateInstance(IComponentResolver componentResolver);

        object IComponentActivator.ActivateInstance(IComponentResolver componentResolver)
        {
            Guard.ArgumentNotNull(componentResolver, "componentResolver");

            UpdateActivatedState();

            return ActivateInstance(componentResolver);
        }

        object IComponentActivator.GetOrActivateSharedInstance(IComponentResolver componentResolver)
        {
            Guard.ArgumentNotNull(componentResolver, "componentResolver");

            // Uses double-checked locking, and the volatile field lets the unlocked read see a
            // fully published instance. If the subclass returns null, the next call tries again.
            if(_SharedInstance == null)
            {
                lock(_SharedInstanceLock)
                {
                    if(_SharedInstance == null)
                    {
                        UpdateActivatedState();

                        _SharedInstance = ActivateInstance(componentResolver);
                    }
                }
            }

            return _SharedInstance;
        }

        void IComponentActivator.AddActivationAction(Action activationAction)
        {
            lock(_ActivationActions)
            {
                // After first activation, a new action runs at once while the lock is held,
                // instead of being queued.
                if(_HasBeenActivated)
                {
                    activationAction();
                }
                else
                {
                    _ActivationActions.Add(activationAction);
                }
            }
        }

        void IComponentActivator.RemoveActivationAction(Action activationAction)
        {
            lock (_ActivationActions)
            {
                // Removal relies on delegate equality, which ComponentAliasInfo uses to detach its
                // handler.
                _ActivationActions.Remove(activationAction);
            }
        }

        bool IComponentActivator.HasBeenActivated
        {
            get { return _HasBeenActivated; }
        }

        private void UpdateActivatedState()
        {
            if(!_HasBeenActivated)
            {
                lock(_ActivationActions)
                {
                    if(!_HasBeenActivated)
                    {
                        _HasBeenActivated = true;

                        if(_ActivationActions.Count > 0)
                        {
                            // Actions run inside the lock, so they cannot interleave with
                            // AddActivationAction, and clearing the list afterwards makes each run
                            // once.
                            foreach(Action action in _ActivationActions)
                            {
                                action();
                            }

                            _ActivationActions.Clear();
                        }
                    }
                }
            }
        }

        void IDisposable.Dispose()
        {
            // Only the shared instance is disposed; instances created per resolve are not tracked
            // here.
            lock(_SharedInstanceLock)
            {
                var disposableInstance = _SharedInstance as IDisposable;
                if(disposableInstance != null)
                {
                    disposableInstance.Dispose();
                }
            }
        }
    }
}
