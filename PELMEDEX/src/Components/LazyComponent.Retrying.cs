/*
 * Defers obtaining a component until first use and caches it afterwards. A failed attempt caches
 * nothing, so every later Value or TryGetValue call runs the factory delegate again. CastTo gives
 * a view that reads through its parent and converts the result with as.
 */
namespace PELMEDEX.Components
{
    public class LazyComponent<TComponent>
        where TComponent : class
    {
        private readonly TryComponentRetrievalAction<TComponent> _FactoryAction;
        private TComponent _Instance;
        private readonly object _InstanceLock = new object();

        public LazyComponent(TryComponentRetrievalAction<TComponent> factoryAction)
        {
            Guard.ArgumentNotNull(factoryAction, "factoryAction");

            _FactoryAction = factoryAction;
        }

        protected LazyComponent()
        {
        }

        public virtual bool IsValueCreated { get; private set; }

        public virtual TComponent Value
        {
            get
            {
                // Uses double-checked locking: after a success the lock is skipped, while on
                // failure Value throws MissingComponentException and the next access retries.
                if(_Instance == null)
                {
                    lock (_InstanceLock)
                    {
                        if(_Instance == null)
                        {
                            if(!_FactoryAction(out _Instance))
                            {
                                throw new MissingComponentException(typeof(TComponent));
                            }

                            IsValueCreated = true;
                        }
                    }
                }

                return _Instance;
            }
        }        

        public virtual bool TryGetValue(out TComponent component)
        {
            bool success;

            // Unlike Value, this always takes the lock, and a failed attempt returns false instead
            // of throwing, leaving the next call free to retry.
            lock(_InstanceLock)
            {
                if(_Instance == null)
                {
                    _FactoryAction(out _Instance);

                    IsValueCreated = _Instance != null;
                }

                component = _Instance;
                success = _Instance != null;
            }

            return success;
        }

        public LazyComponent<TCastTo> CastTo<TCastTo>() where TCastTo : class
        {
            return new CastedLazyComponent<TCastTo>(this);
        }

        /// <summary>
        /// Built with the protected constructor, so it has no factory of its own and relies on
        /// overriding Value and TryGetValue to read from the parent.
        /// </summary>
        private class CastedLazyComponent<TCastTo> : LazyComponent<TCastTo>
            where TCastTo : class
        {
            private readonly LazyComponent<TComponent> _Parent;

            public CastedLazyComponent(LazyComponent<TComponent> parent)
            {
                _Parent = parent;
            }

            public override TCastTo Value
            {
                get
                {
                    return _Parent.Value as TCastTo;
                }
            }

            public override bool TryGetValue(out TCastTo component)
            {
                TComponent parentComponent;
                bool success = _Parent.TryGetValue(out parentComponent);

                // Success reflects the parent's result, so a parent value that is not a TCastTo
                // still gives true with a null component.
                component = parentComponent as TCastTo;

                return success;
            }
        }
    }
}
