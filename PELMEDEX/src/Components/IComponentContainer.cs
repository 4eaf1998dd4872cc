using System;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides the methods by which components are registered with and can be retrieved from an <see cref="IComponentContainer"/>.
	/// </summary>
	public interface IComponentContainer : IComponentResolver, IDisposable
	{
		/// <summary>
		/// Updates the internal registry with registrations provided via the <see cref="IComponentRegistrar"/> that is passed into the
		/// method via the specified <paramref name="registrationAction"/>.
		/// </summary>
		/// <param name="registrationAction">The method in which registrations are performed via the provided registrar.</param>
		void AddRegistrations(Action<IComponentRegistrar> registrationAction);

		/// <summary>
		/// Updates the internal registry with registrations provided via a <see cref="ComponentRegistrationsProvider"/> method.
		/// </summary>
		/// <param name="componentRegistrationsProvider">The component registrations provider.</param>
		void AddRegistrations(ComponentRegistrationsProvider componentRegistrationsProvider);

		/// <summary>
		/// Indicates to the component container that the specified automatic resolve condition has been fulfilled, which triggers immediate
		/// activation of any registration that was dependent on said condition.
		/// </summary>
		/// <param name="autoResolveCondition">The automatic resolve condition.</param>
		void FulfillAutoResolveCondition(AutoResolveCondition autoResolveCondition);

		/// <summary>
		/// Removes all registrations for a component type.
		/// </summary>
		/// <param name="componentType">The Type of component to remove all registrations for.</param>
		void RemoveRegistrations(Type componentType);
	}
}
