/*
 * Serves as the component container by pairing a registry with an activation object. Registrations
 * gathered by a registrar are handed to the registry, lookups by alias go to the registry, and
 * each registration found is turned into an instance by the activation object. When a lookup finds
 * no registration, the UnhandledResolve subscribers get a chance to supply the component.
 * Construction also fulfills the Always condition, and disposing the container disposes the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.Collections;
using PELMEDEX.Components.Internal;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides the means by which your application can work with the components registered within.
	/// </summary>
	public class ComponentContainer : IComponentContainer
	{
		#region Fields

		private readonly IComponentRegistry _ComponentRegistry;
		private readonly IComponentActivation _ComponentActivation;

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentContainer"/> class.
		/// </summary>
		public ComponentContainer()
		{
			// The activation object must exist first because the registry's constructor takes it;
			// the activation object in turn is given this container.
			_ComponentActivation = new ComponentActivation(this);
			_ComponentRegistry = new ComponentRegistry(_ComponentActivation);

			// This runs only after both fields are set, since fulfilling a condition goes through
			// _ComponentRegistry.
			FulfillStandardAutoResolveConditions();
		}

		#endregion


		#region AddRegistrations Methods

		void IComponentContainer.AddRegistrations(Action<IComponentRegistrar> registrationAction)
		{
			Guard.ArgumentNotNull(registrationAction, "registrationAction");

			var componentRegistrar = new ComponentRegistrarImplementation();

			// The caller's action fills a fresh registrar, and its registrations reach the
			// registry only after the action returns, so an action that throws adds none of them.
			registrationAction(componentRegistrar);
			AddRegistrationsInternal(componentRegistrar);
		}


		void IComponentContainer.AddRegistrations(ComponentRegistrationsProvider componentRegistrationsProvider)
		{
			Guard.ArgumentNotNull(componentRegistrationsProvider, "componentRegistrationsProvider");

			using (CommonTraceTopics.Common.Scope("Adding component registrations for provider '{}'.", componentRegistrationsProvider.GetType().Name))
			{
				// GetComponentRegistrar runs the provider's AddRegistrations before returning its
				// registrar, so the registrations are complete when they are handed on here.
				var componentRegistrar = componentRegistrationsProvider.GetComponentRegistrar() as ComponentRegistrarImplementation;
				AddRegistrationsInternal(componentRegistrar);
			}
		}

		#endregion


		#region FulfillAutoResolveCondition Methods

		void IComponentContainer.FulfillAutoResolveCondition(AutoResolveCondition autoResolveCondition)
		{
			Guard.ArgumentNotNull(autoResolveCondition, "autoResolveCondition");
			_ComponentRegistry.FulfillAutoResolveCondition(autoResolveCondition);
		}

		#endregion


		#region RemoveRegistrations Methods

		void IComponentContainer.RemoveRegistrations(Type componentType)
		{
			Guard.ArgumentNotNull(componentType, "componentType");
			_ComponentRegistry.RemoveRegistrations(new TypedComponentAlias(componentType));
		}

		#endregion

		private void AddRegistrationsInternal(ComponentRegistrarImplementation componentRegistrar)
		{
			_ComponentRegistry.Register(componentRegistrar.ComponentRegistrations);
		}

		#region TryResolve Methods

		bool IComponentResolver.TryResolve(ComponentAlias componentAlias, out object component)
		{
			return TryResolveImplementation(componentAlias, out component);
		}

		#endregion


		#region ResolveAll Methods

		IEnumerable<TComponent> IComponentResolver.ResolveAll<TComponent>(ComponentAlias componentAlias)
		{
			Guard.ArgumentNotNull(componentAlias, "componentAlias");

			// The lambda only holds the query. Registrations are looked up, and each one is
			// activated and cast to TComponent, only when the delegate is invoked. ToList then
			// activates every registration for the alias at once, and a mismatched instance makes
			// the cast throw.
			var components = new LazyComponentCollection<TComponent>(() =>
			                                                        _ComponentRegistry.GetRegistrations(componentAlias)
				                                                       .Select(r => (TComponent) _ComponentActivation.ActivateInstance(r))
				                                                       .ToList());

			return components;
		}

		#endregion


		#region ResolveNotify Methods

		ComponentNotifier<TComponent> IComponentResolver.ResolveNotify<TComponent>(ComponentAlias componentAlias)
		{
			var componentNotifier = new ComponentNotifier<TComponent>();

			// The action is stored with the registry for this alias rather than run now. When it
			// runs, the notifier receives a factory, and HandleComponentAvailable wraps that
			// factory in a LazyComponent, so the actual resolve waits until Value is read.
			_ComponentRegistry.AddRegistrationAction(componentAlias, () =>
			{
				TryComponentRetrievalAction<TComponent> factoryAction = (out TComponent component) =>
				{
					object resolvedComponent;
					// Resolves by componentAlias, the alias the notifier was requested for.
					var result = ((IComponentResolver)this).TryResolve(componentAlias, out resolvedComponent);
					// If the resolved object is not a TComponent, the component comes out null
					// while result can still be true.
					component = resolvedComponent as TComponent;
					return result;
				};
				componentNotifier.HandleComponentAvailable(factoryAction);
			});

			return componentNotifier;
		}

		#endregion


		#region IsRegistered Methods

		bool IComponentResolver.IsRegistered(ComponentAlias componentAlias)
		{
			Guard.ArgumentNotNull(componentAlias, "componentAlias");

			ComponentRegistrationData registration;

			// Both tests must pass, so a registration entry with no alias registrations in it
			// counts as not registered.
			var result = (_ComponentRegistry.TryGetRegistration(componentAlias, out registration)) &&
			             (registration.ComponentAliasRegistrations.Count() > 0);

			return result;
		}

		#endregion


		#region Component Activation Checks Methods

		bool IComponentResolver.HasBeenActivated(ComponentAlias componentAlias)
		{
			Guard.ArgumentNotNull(componentAlias, "componentAlias");

			ComponentRegistrationData componentRegistration;
			if (_ComponentRegistry.TryGetRegistration(componentAlias, out componentRegistration))
			{
				// Activation is tracked only for SingleInstance sharing; for other modes the question
				// has no single answer, so it throws.
				if (componentRegistration.InstanceSharing != InstanceSharing.SingleInstance)
				{
					throw new InvalidOperationException("Component is not sharing instances.");
				}

				return componentRegistration.ComponentActivator.HasBeenActivated;
			}

			// An alias with no registration gives false rather than an exception.
			return false;
		}

		#endregion


		#region UnhandledResolve Event

		event EventHandler<UnhandledResolveEventArgs> IComponentResolver.UnhandledResolve
		{
			add { InternalUnhandledResolve += value; }
			remove { InternalUnhandledResolve -= value; }
		}

		private event EventHandler<UnhandledResolveEventArgs> InternalUnhandledResolve;

		#endregion


		#region Standard Autoresolve Conditions

		private void FulfillStandardAutoResolveConditions()
		{
			_ComponentRegistry.FulfillAutoResolveCondition(AutoResolveCondition.Always);
		}

		#endregion


		#region Helper Methods

		private bool TryResolveImplementation(ComponentAlias componentAlias, out object component)
		{
			Guard.ArgumentNotNull(componentAlias, "componentAlias");

			bool result;

			ComponentRegistrationData componentRegistration;
			if (_ComponentRegistry.TryGetRegistration(componentAlias, out componentRegistration))
			{
				result = true;
				// A found registration always yields true, whatever instance activation produces.
				component = _ComponentActivation.ActivateInstance(componentRegistration);
			}
			else
			{
				var unhandledResolveArgs = new UnhandledResolveEventArgs(this, componentAlias);
				// The args object is shared with the handlers, and the result is read back from it
				// afterwards. HasBeenResolved is true only when ResolvedComponent is non-null, so
				// if no handler sets it, the method returns false with a null component.
				EventsHelper.RaiseWasCanceled(InternalUnhandledResolve, args => args.HasBeenResolved, this, unhandledResolveArgs);

				component = unhandledResolveArgs.ResolvedComponent;
				result = unhandledResolveArgs.HasBeenResolved;
			}

			return result;
		}
	
		#endregion


		#region IDisposable Members

		void IDisposable.Dispose()
		{
			_ComponentRegistry.Dispose();
		}

		#endregion
	}
}
