/*
 * Fallback used by reflection activation for constructor parameters the resolver cannot supply
 * itself. A request for LazyComponent<T>, ComponentNotifier<T> or IEnumerable<T> is answered by
 * calling ResolveLazy, ResolveNotify or ResolveAll on ComponentResolverExtensions, closed over T.
 * The factories are built once in the static constructor by looking those methods up by name and
 * signature, and are tried in order until one accepts the requested type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELMEDEX.Components.Internal
{
    internal static class UnresolvedComponentFactoryRegistry
    {
        private static readonly IEnumerable<IUnresolvedComponentFactory> _UnresolvedComponentFactories;

        static UnresolvedComponentFactoryRegistry()
        {
            _UnresolvedComponentFactories = new List<IUnresolvedComponentFactory>
                                                {
                                                    CreateUnresolvedFactoryFromResolverMethod(typeof (LazyComponent<>),
                                                                                              "ResolveLazy"),
                                                    CreateUnresolvedFactoryFromResolverMethod(typeof (ComponentNotifier<>),
                                                                                              "ResolveNotify"),
                                                    CreateUnresolvedFactoryFromResolverMethod(typeof (IEnumerable<>),
                                                                                              "ResolveAll")
                                                };
        }

        private static GenericUnresolvedComponentFactory CreateUnresolvedFactoryFromResolverMethod(Type methodReturnType, string methodName)
        {
            // Passing the parameter types picks the overload whose only parameter is
            // IComponentResolver, e.g. the one-argument ResolveNotify rather than the one that
            // also takes an Action. If a method is renamed or its signature changes, GetMethod
            // returns null and the static constructor fails, so every later use of this class
            // throws TypeInitializationException.
            MethodInfo method = typeof(ComponentResolverExtensions).GetMethod(methodName, new[] { typeof(IComponentResolver) });
            MethodInfo genericMethodDefinition = method.GetGenericMethodDefinition();

            return new GenericUnresolvedComponentFactory(methodReturnType, genericMethodDefinition);
        }

        public static bool TryResolveComponent(IComponentResolver componentResolver, Type componentType, out object componentObject)
        {
            bool success = false;
            componentObject = null;

            // The three generic definitions differ, so at most one factory can match a given type,
            // and a non-match leaves componentObject null.
            foreach (IUnresolvedComponentFactory unresolvedComponentFactory in _UnresolvedComponentFactories)
            {
                if (unresolvedComponentFactory.TryResolveComponent(componentResolver, componentType, out componentObject))
                {
                    success = true;
                    break;
                }
            }

            return success;
        }

        private interface IUnresolvedComponentFactory
        {
            bool TryResolveComponent(IComponentResolver componentResolver, Type componentType, out object componentObject);
        }

        private class GenericUnresolvedComponentFactory : IUnresolvedComponentFactory
        {
            private readonly Type _GenericTypeDefinition;
            private readonly MethodInfo _GenericMethodDefinition;

            public GenericUnresolvedComponentFactory(Type genericTypeDefinition, MethodInfo genericMethodDefinition)
            {
                _GenericTypeDefinition = genericTypeDefinition;
                _GenericMethodDefinition = genericMethodDefinition;
            }

            bool IUnresolvedComponentFactory.TryResolveComponent(IComponentResolver componentResolver, Type componentType, out object componentObject)
            {
                bool success = false;
                componentObject = null;

                if (componentType.IsGenericType)
                {
                    Type componentGenericTypeDefinition = componentType.GetGenericTypeDefinition();
                    Type[] componentTypeArguments = componentType.GetGenericArguments();

                    // Only an exact definition match counts: IEnumerable<IFoo> is answered by
                    // ResolveAll<IFoo>, but List<IFoo> matches nothing.
                    if (componentGenericTypeDefinition == _GenericTypeDefinition)
                    {
                        // The methods are static, hence the null target. MakeGenericMethod throws
                        // ArgumentException when the type argument breaks the class constraint,
                        // e.g. IEnumerable<int>, and exceptions from the invoked method arrive
                        // wrapped in TargetInvocationException.
                        componentObject = _GenericMethodDefinition.MakeGenericMethod(componentTypeArguments).Invoke(null, new object[] { componentResolver });
                        success = true;
                    }
                }

                return success;
            }
        }
    }
}
