/*
 * Builds components by reflection from the public constructor with the most parameters. Each
 * parameter is filled by trying, in order, the resolver, the generic fallbacks in
 * UnresolvedComponentFactoryRegistry, and finally reflective construction of the parameter type
 * itself, recursing as deep as needed. Failures are traced and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Components.Internal
{
    internal class ReflectionComponentActivator : ComponentActivator
    {
        private readonly Type _ComponentType;

        public ReflectionComponentActivator(Type componentType)
        {
            Guard.ArgumentNotNull(componentType, "componentType");

            _ComponentType = componentType;
        }

        protected override object ActivateInstance(IComponentResolver componentResolver)
        {
            return ActivateInstanceOfType(componentResolver, _ComponentType);
        }

        private static object ActivateInstanceOfType(IComponentResolver componentResolver, Type componentType)
        {
            object component;

            IEnumerable<ConstructorInfo> constructors = componentType.GetConstructors();
            ConstructorInfo constructor;
            // A type with no public constructors, such as an interface, reaches this point when
            // TryResolveParameter recurses on an unregistered interface parameter, and the
            // exception then surfaces through the caller's catch.
            if(!TrySelectConstructor(constructors, out constructor))
            {
                CommonTraceTopics.Common.Error("Unable to resolve public constructor for component type '{}'", componentType.Name);
                throw new InvalidOperationException("Unable to resolve public constructor for component type '" + componentType.Name + "'.");
            }
            
            ParameterInfo[] constructorParameters = constructor.GetParameters();

            if(constructorParameters.Length == 0)
            {
                component = Activator.CreateInstance(componentType);
            }
            else
            {
                var resolvedParameters = new List<object>(constructorParameters.Length);

                foreach (ParameterInfo methodParameter in constructorParameters)
                {
                    object parameterObject;

                    // Catches both the MissingComponentException thrown below and failures from
                    // nested resolution, traces them with the component and parameter names, and
                    // rethrows with throw so the original stack trace is kept.
                    try
                    {
                        if(!TryResolveParameter(componentResolver, methodParameter.ParameterType, out parameterObject))
                        {
                            throw new MissingComponentException(methodParameter.ParameterType);
                        }
                    }
                    catch(Exception e)
                    {
                        CommonTraceTopics.Common.Exception(e, "Unable to resolve component type '{}' parameter '{}' of type '{}'.", componentType.Name, methodParameter.Name, methodParameter.ParameterType);
                        throw;
                    }

                    resolvedParameters.Add(parameterObject);
                }

                component = constructor.Invoke(resolvedParameters.ToArray());
            }

            return component;
        }

        /// <summary>
        /// Ties on parameter count keep the order in which GetConstructors returns them, because
        /// OrderByDescending is a stable sort.
        /// </summary>
        private static bool TrySelectConstructor(IEnumerable<ConstructorInfo> constructors, out ConstructorInfo constructor)
        {
            // Select the constructor with the most parameters
            constructor = constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();

            return constructor != null;
        }

        private static bool TryResolveParameter(IComponentResolver componentResolver, Type parameterType, out object parameterObject)
        {
            bool success = componentResolver.TryResolve(parameterType, out parameterObject);
            
            if(!success)
            {
                success = UnresolvedComponentFactoryRegistry.TryResolveComponent(componentResolver, parameterType, out parameterObject);
            }

            if(!success)
            {
                // As a last resort, constructs the parameter's own type by reflection, e.g. an
                // unregistered concrete Logger parameter is built from its own widest public
                // constructor. This path bypasses the resolver's registrations and sharing.
                parameterObject = ActivateInstanceOfType(componentResolver, parameterType);
                success = parameterObject != null;
            }

            return success;
        }
    }
}
