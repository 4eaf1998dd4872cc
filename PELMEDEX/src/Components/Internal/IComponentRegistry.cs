/*
 * Disposable store of component registrations looked up by ComponentAlias. Register adds a batch,
 * TryGetRegistration finds one and GetRegistrations finds all, and RemoveRegistrations drops an
 * alias. Registration and activation actions attach per alias, and FulfillAutoResolveCondition
 * signals that a condition now holds.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Components.Internal
{
    internal interface IComponentRegistry : IDisposable
    {
        void Register(ICollection<ComponentRegistrationData> componentRegistrations);

        bool TryGetRegistration(ComponentAlias componentAlias, out ComponentRegistrationData componentRegistration);

        IEnumerable<ComponentRegistrationData> GetRegistrations(ComponentAlias componentAlias);

        void FulfillAutoResolveCondition(AutoResolveCondition autoResolveCondition);

        void AddRegistrationAction(ComponentAlias componentAlias, Action registrationAction);

        void AddActivationAction(ComponentAlias componentAlias, Action activationAction);

        void RemoveRegistrations(ComponentAlias componentAlias);
    }
}
