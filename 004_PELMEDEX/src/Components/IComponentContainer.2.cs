using System;

namespace PELMEDEX.Components
{
    /// <summary>
    /// Also IDisposable, so owners should dispose it when done.
    /// </summary>
    public interface IComponentContainer : IComponentResolver, IDisposable
    {
        void AddRegistrations(Action<IComponentRegistrar> registrationAction);

        void AddRegistrations(ComponentRegistrationsProvider componentRegistrationsProvider);

        void FulfillAutoResolveCondition(AutoResolveCondition autoResolveCondition);

        void RemoveRegistrations(Type componentType);
    }
}
