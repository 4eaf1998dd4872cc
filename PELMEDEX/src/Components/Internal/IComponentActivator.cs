/*
 * Creates component instances through a resolver, either fresh or as a shared instance. Activation
 * actions can be added and removed, and HasBeenActivated reports whether activation has happened.
 */
using System;

namespace PELMEDEX.Components.Internal
{
    internal interface IComponentActivator : IDisposable
    {
        object ActivateInstance(IComponentResolver componentResolver);

        object GetOrActivateSharedInstance(IComponentResolver componentResolver);

        void AddActivationAction(Action activationAction);

        void RemoveActivationAction(Action activationAction);

        bool HasBeenActivated { get; }
    }
}
