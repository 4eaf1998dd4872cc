/*
 * Activator for a pre-built object: it hands out that object on its first activation and throws
 * DuplicateComponentException on any later one.
 */
namespace PELMEDEX.Components.Internal
{
    internal class InstanceComponentActivator : ComponentActivator
    {
        private readonly object _Instance;
        /// <summary>
        /// Separate from the base class's private flag of the same name, and only guards against
        /// returning the instance twice.
        /// </summary>
        private volatile bool _HasBeenActivated;

        public InstanceComponentActivator(object instance)
        {
            Guard.ArgumentNotNull(instance, "instance");

            _Instance = instance;
        }

        protected override object ActivateInstance(IComponentResolver componentResolver)
        {
            if(_HasBeenActivated)
            {
                throw new DuplicateComponentException(_Instance.GetType());
            }
            _HasBeenActivated = true;

            return _Instance;
        }
    }
}
