using System;
using System.Collections.Generic;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides methods by which components can be resolved.
	/// </summary>
	public interface IComponentResolver
	{
		/// <summary>
		/// Attempts to resolve a single component that has been registered with the specified alias.
		/// </summary>
		/// <param name="componentAlias">The component alias that determines the registered component's interface type.</param>
		/// <param name="component">
		/// Output: The component or null if the alias is not registered in the <see cref="IComponentContainer"/>.
		/// </param>
		/// <returns>True if the alias is registered or can now be resolved, otherwise false.</returns>
		bool TryResolve(ComponentAlias componentAlias, out Object component);


		/// <summary>
		/// Attempts to resolve all components that have been registered with the specified alias.
		/// </summary>
		/// <typeparam name="TComponent">The component that the return or out value should be cast to.</typeparam>
		/// <param name="componentAlias">The component alias that determines the registered component's interface type.</param>
		/// <returns>An <see cref="IEnumerable&lt;TComponent&gt;"/> containing each component registered under the specified alias.</returns>
		IEnumerable<TComponent> ResolveAll<TComponent>(ComponentAlias componentAlias)
			where TComponent : class;


		/// <summary>
		/// Attempts to resolve the registration notifier that'll provide the best opportunity to retrieve the component that is registered with the specified alias.
		/// </summary>
		/// <typeparam name="TComponent">The component that the return or out value should be cast to.</typeparam>
		/// <param name="componentAlias">The component alias that determines the registered component's interface type.</param>
		/// <returns>
		/// A <see cref="ComponentNotifier&lt;TComponent&gt;"/> that can be used to be notified when a component by the specified alias is registered, but not necessarily activated.
		/// </returns>
		/// <remarks>
		/// If the component does not exist for the specified alias, the component will be registered with your current registration and then be resolved (via <see cref="ComponentAvailable"/> being fired).
		/// </remarks>
		ComponentNotifier<TComponent> ResolveNotify<TComponent>(ComponentAlias componentAlias)
			where TComponent : class;

		/// <summary>
		/// Determines if a component is registered under a particular component alias.
		/// </summary>
		/// <param name="componentAlias">The component alias that determines the registered component's interface type.</param>
		/// <returns>
		/// True if there are any components of the specified alias registered; otherwise false.
		/// </returns>
		bool IsRegistered(ComponentAlias componentAlias);

		/// <summary>
		/// Determines if a registration has activated the underlying component instance (if relevant) yet.
		/// </summary>
		/// <param name="componentAlias">The component alias that determines the registered component's interface type.</param>
		/// <returns>
		/// True if there was registration using the specified alias and the component has been activated; or false if the registration does not
		/// track component instances or no component instance has been activated yet; or false if the alias was not registered.
		/// </returns>
		bool HasBeenActivated(ComponentAlias componentAlias);

		/// <summary>
		/// Occurs when an unregistered component is requested via <see cref="TryResolve"/> so that it can be resolved.
		/// </summary>
		event EventHandler<UnhandledResolveEventArgs> UnhandledResolve;
	}
}
