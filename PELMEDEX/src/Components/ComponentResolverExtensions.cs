/*
 * Extension methods on IComponentResolver that wrap a CLR type in a TypedComponentAlias and
 * forward to the resolver's alias-based members, adding casting, exceptions, and deferred and
 * factory-style access. The try-style overloads are the base: Resolve throws when TryResolve fails
 * and ResolveOptional yields null. ResolveLazy, ResolveLazyAs, ResolveFactory and ResolveFactoryAs
 * capture the resolver in a delegate, so the lookup happens only when the result is used.
 * RegisterGenericsOnUnhandledResolve hooks the resolver's UnhandledResolve event so that requests
 * for listed types are built by a caller-supplied factory and then registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.Components
{
    public static class ComponentResolverExtensions
    {
        public static bool TryResolve<TComponent>(this IComponentResolver componentResolver, out TComponent component)
            where TComponent : class
        {
            ComponentAlias componentAlias = new TypedComponentAlias(typeof(TComponent));

            return TryResolve(componentResolver, componentAlias, out component);
        }

        public static bool TryResolve(this IComponentResolver componentResolver, Type componentType, out object component)
        {
            ComponentAlias componentAlias = new TypedComponentAlias(componentType);

            return componentResolver.TryResolve(componentAlias, out component);
        }

        /// <summary>
        /// Resolves through the non-generic alias lookup and casts with as, so success reports
        /// whether the resolver found something, not whether it was a TComponent: a registered
        /// object of another type gives true with a null component.
        /// </summary>
        public static bool TryResolve<TComponent>(this IComponentResolver componentResolver,
            ComponentAlias componentAlias, out TComponent component)
            where TComponent : class
        {
            object tempComponent;

            bool success = componentResolver.TryResolve(componentAlias, out tempComponent);
            if (success)
            {
                component = tempComponent as TComponent;
            }
            else
            {
                component = null;
            }

            return success;
        }

        public static TComponent Resolve<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            TComponent component;
            // A failed lookup becomes a MissingComponentException naming TComponent, while a found
            // object of another type comes back as null.
            if(!TryResolve(componentResolver, out component))
            {
                throw new MissingComponentException(typeof(TComponent));
            }

            return component;
        }        

        public static TComponent ResolveOptional<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            TComponent component;
            if(!TryResolve(componentResolver, out component))
            {
                component = null;
            }

            return component;
        }

        /// <summary>
        /// UnresolvedComponentFactoryRegistry finds this one-parameter overload through reflection,
        /// by name and signature, to fill LazyComponent&lt;T&gt; constructor parameters, so its
        /// name and parameter list must stay as they are.
        /// </summary>
        public static LazyComponent<TComponent> ResolveLazy<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            return ResolveLazyAs<TComponent, TComponent>(componentResolver);
        }

        public static LazyComponent<TRequestedComponent> ResolveLazyAs<TRegisteredComponent, TRequestedComponent>(this IComponentResolver componentResolver)
            where TRegisteredComponent : class
            where TRequestedComponent : class
        {            
            // Nothing is resolved until the LazyComponent asks. An attempt fails when the lookup
            // fails or the object is not a TRequestedComponent: a registered Foo requested as an
            // IBar that Foo does not implement gives false.
            return new LazyComponent<TRequestedComponent>((out TRequestedComponent requestedComponent) =>
            {
                TRegisteredComponent registeredComponent;
                bool success = componentResolver.TryResolve(out registeredComponent);

                requestedComponent = registeredComponent as TRequestedComponent;

                return success && requestedComponent != null;
            });            
        }

        /// <summary>
        /// Also found by name and its single IComponentResolver parameter in
        /// UnresolvedComponentFactoryRegistry, for ComponentNotifier&lt;T&gt; parameters.
        /// </summary>
        public static ComponentNotifier<TComponent> ResolveNotify<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            ComponentAlias componentAlias = new TypedComponentAlias(typeof(TComponent));

            return componentResolver.ResolveNotify<TComponent>(componentAlias);
        }

        public static void ResolveNotify<TComponent>(this IComponentResolver componentResolver, Action<LazyComponent<TComponent>> notifyAction)
            where TComponent : class
        {
            ComponentAlias componentAlias = new TypedComponentAlias(typeof(TComponent));

            ComponentNotifier<TComponent> notifier = componentResolver.ResolveNotify<TComponent>(componentAlias);
            // The notifier is used only to attach the handler, and each ComponentAvailable raise
            // passes the event's LazyComponent to notifyAction.
            notifier.ComponentAvailable +=
                delegate(object s, ComponentRegisteredEventArgs<TComponent> e)
                {
                    notifyAction(e.Component);
                };
        }

        /// <summary>
        /// Looked up by name in UnresolvedComponentFactoryRegistry to fill IEnumerable&lt;T&gt;
        /// constructor parameters.
        /// </summary>
        public static IEnumerable<TComponent> ResolveAll<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            return componentResolver.ResolveAll<TComponent>(new TypedComponentAlias(typeof(TComponent)));
        }

        public static Func<TComponent> ResolveFactory<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            // Each call of the returned delegate performs a fresh Resolve and throws
            // MissingComponentException when TComponent is unavailable.
            return () => Resolve<TComponent>(componentResolver);
        }

        public static Func<TRequestedComponent> ResolveFactoryAs<TRegisteredComponent, TRequestedComponent>(this IComponentResolver componentResolver)
            where TRegisteredComponent : class
            where TRequestedComponent : class
        {
            // Throws when TRegisteredComponent is missing, but yields null when the registered
            // object is not a TRequestedComponent.
            return () => componentResolver.Resolve<TRegisteredComponent>() as TRequestedComponent;
        }

        public static bool IsRegistered<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            return componentResolver.IsRegistered(new TypedComponentAlias(typeof(TComponent)));
        }

        public static bool IsRegistered(this IComponentResolver componentResolver, Type componentType)
        {
            return componentResolver.IsRegistered(new TypedComponentAlias(componentType));
        }

        public static bool HasBeenActivated<TComponent>(this IComponentResolver componentResolver)
            where TComponent : class
        {
            return componentResolver.HasBeenActivated(new TypedComponentAlias(typeof(TComponent)));
        }

        public static void RegisterGenericsOnUnhandledResolve(this IComponentResolver componentResolver, Func<IComponentResolver, Type, object> factoryFunction,
            params Type[] genericInterfaceTypes)
        {
            Guard.ArgumentNotNull(genericInterfaceTypes, "genericInterfaceTypes");
            Guard.ArgumentNotNull(factoryFunction, "factoryFunction");

            // The set drops duplicates in the params array, and each call to this method adds
            // another UnhandledResolve handler with its own set.
            var requestedGenericTypes = new HashSet<Type>(genericInterfaceTypes);

            componentResolver.UnhandledResolve +=
                delegate(object s, UnhandledResolveEventArgs e)
                {
                    // Only aliases built from a type can be matched, so other alias kinds are
                    // ignored by this handler.
                    var requestedType = e.RequestedAlias as TypedComponentAlias;
                    if (requestedType == null)
                    {
                        return;
                    }

                    Type unhandledType = requestedType.ComponentType;

                    if(unhandledType == null)
                    {
                        return;
                    }

                    // The first test matches types assignable to a listed type, e.g. listed IFoo
                    // and requested Foo. IsAssignableFrom is false for an open definition such as
                    // IRepository<> against IRepository<Order>, so the second test compares the
                    // requested type's generic definition instead.
                    if (requestedGenericTypes.Any(t => t.IsAssignableFrom(unhandledType))
                        || (unhandledType.IsGenericType 
                            && requestedGenericTypes.Contains(unhandledType.GetGenericTypeDefinition())))
                    {
                        object resolvedComponent = factoryFunction(componentResolver, unhandledType);
                        
                        // A null result leaves the event untouched, so the resolve stays
                        // unhandled.
                        if (resolvedComponent != null)
                        {
                            e.ResolvedComponent = resolvedComponent;

                            // Registers the instance under its runtime type and, through AsType,
                            // under each implemented interface that closes a listed generic
                            // definition, e.g. OrderRepository implementing IRepository<Order>
                            // with IRepository<> listed. Later requests for those types then find
                            // this registration, and listed non-generic types are not added as
                            // aliases.
                            e.Container.AddRegistrations(r =>
                            {
                                var registration = r.RegisterInstance(resolvedComponent.GetType(), resolvedComponent);

                                foreach (Type interfaceType in resolvedComponent.GetType().GetInterfaces())
                                {
                                    if (interfaceType.IsGenericType 
                                        && requestedGenericTypes.Contains(interfaceType.GetGenericTypeDefinition()))
                                    {
                                        registration = registration.AsType(interfaceType);
                                    }
                                }
                            });
                        }
                    }

                };
        }
    }
}
