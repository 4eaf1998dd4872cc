/*
 * Registers a component with an activator object and returns a builder for further setup; the Type
 * overload yields an object-typed builder.
 */
using System;

namespace PELMEDEX.Components
{
    public interface IComponentRegistrar
    {
        IComponentRegistrationBuilder<TComponent> RegisterWithActivator<TComponent>(object componentActivatorObject) where TComponent : class;

        IComponentRegistrationBuilder<object> RegisterWithActivator(Type componentType, object componentActivatorObject);
    }
}
