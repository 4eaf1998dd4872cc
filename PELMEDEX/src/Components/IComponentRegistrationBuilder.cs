/*
 * Fluent builder for one component registration, where every method returns the builder type so
 * calls chain. As and AsType add alias types under a RegistrationSharing rule, SharedInstance and
 * InstancePerResolve choose the instance lifetime, and AutoResolveWhen or AutoResolve mark the
 * component for automatic resolution.
 */
using System;

namespace PELMEDEX.Components
{
    public interface IComponentRegistrationBuilder<TComponent> where TComponent : class
    {
        IComponentRegistrationBuilder<TComponent> As<TComponentAlias>() where TComponentAlias : class;

        IComponentRegistrationBuilder<TComponent> As<TComponentAlias>(RegistrationSharing registrationSharing) where TComponentAlias : class;

        IComponentRegistrationBuilder<TComponent> AsType(Type componentAliasType, RegistrationSharing registrationSharing);

        IComponentRegistrationBuilder<TComponent> SharedInstance();

        IComponentRegistrationBuilder<TComponent> InstancePerResolve();

        IComponentRegistrationBuilder<TComponent> AutoResolveWhen(params AutoResolveCondition[] autoResolveConditions);

        IComponentRegistrationBuilder<TComponent> AutoResolve();
    }
}
