/*
 * Activator that calls a caller-supplied function with the resolver on every activation; whether
 * the result is shared is decided by which base-class path the caller uses, not here.
 */
using System;

namespace PELMEDEX.Components.Internal
{
    internal class DelegateComponentActivator : ComponentActivator
    {
        private readonly Func<IComponentResolver, object> _ActivationFunction;

        public DelegateComponentActivator(Func<IComponentResolver, object> activationFunction)
        {
            Guard.ArgumentNotNull(activationFunction, "activationFunction");

            _ActivationFunction = activationFunction;
        }

        protected override object ActivateInstance(IComponentResolver componentResolver)
        {
            return _ActivationFunction(componentResolver);
        }
    }
}
