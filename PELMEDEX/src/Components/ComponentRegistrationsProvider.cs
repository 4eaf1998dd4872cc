using System;
using PELMEDEX.Components.Internal;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Represents a provider by which one or more component registrations can be provided to a <see cref="IComponentContainer">Component Container</see>.
	/// </summary>
	public abstract class ComponentRegistrationsProvider
	{
		#region Fields

		private IComponentRegistrar _ComponentRegistrar;

		#endregion


		#region Abstract Methods

		/// <summary>
		/// Lists all of the component registrations provided by this provider instance via its <see cref="IComponentRegistrar"/>.
		/// </summary>
		protected abstract void AddRegistrations();

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentRegistrationsProvider"/> class.
		/// </summary>
		protected ComponentRegistrationsProvider()
		{
			// Each provider starts with its own registrar; Register(provider) swaps a child's
			// registrar for this one, so both write to one list.
			_ComponentRegistrar = new ComponentRegistrarImplementation();
		}

		#endregion


		#region Methods

		/// <summary>
		/// Gets the <see cref="IComponentRegistrar"/> that can be used to register components whose provided are to be used.
		/// </summary>
		/// <returns>The shared instance of <see cref="IComponentRegistrar"/> to use to register components.</returns>
		internal IComponentRegistrar GetComponentRegistrar()
		{
			// Runs AddRegistrations on every call, so calling this twice registers everything
			// twice into the same registrar.
			AddRegistrations();
			return _ComponentRegistrar;
		}

		private void SetComponentRegistrar(IComponentRegistrar componentRegistrar)
		{
			_ComponentRegistrar = componentRegistrar;
		}

		/// <summary>
		/// Allows for aggregation of component registration providers by specifying the use of the specified provider for
		/// the component registrations.
		/// </summary>
		/// <param name="provider">The <see cref="ComponentRegistrationsProvider"/> to use to perform your own registrations.</param>
		protected void Register(ComponentRegistrationsProvider provider)
		{
			// The child's registrar is replaced before its registrations run, so they land in this
			// provider's registrar; the child's own registrar is left unused.
			provider.SetComponentRegistrar(_ComponentRegistrar);
			provider.AddRegistrations();
		}

		/// <summary>
		/// Registers a method that provides a component instance.
		/// </summary>
		/// <typeparam name="TComponent">The type of the component that this factory method provides an instance for.</typeparam>
		/// <param name="componentFactory">The factory method that provides the instance when invoked with the specified resolve context.</param>
		/// <returns>
		/// A <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the method with multiple aliases.
		/// </returns>
		protected IComponentRegistrationBuilder<TComponent> Register<TComponent>(Func<IComponentResolver, TComponent> componentFactory)
			where TComponent : class
		{
			return _ComponentRegistrar.Register(componentFactory);
		}

		/// <summary>
		/// Registers a component to be activated through reflection.
		/// </summary>
		/// <typeparam name="TComponent">The CLR type of the component to be instantiated.</typeparam>
		/// <returns>
		/// A <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the specified type with multiple aliases.
		/// </returns>
		protected IComponentRegistrationBuilder<TComponent> RegisterType<TComponent>()
			where TComponent : class
		{
			return _ComponentRegistrar.RegisterType<TComponent>();
		}

		/// <summary>
		/// Registers an existing component instance so that the supplied instance is used each time that a component of a given type is requested.
		/// </summary>
		/// <typeparam name="TComponent">The type of the instance to be created.</typeparam>
		/// <param name="componentInstance">The actual implementation of the component.</param>
		/// <returns>
		/// A <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the specified instance
		/// with multiple aliases.
		/// </returns>
		protected IComponentRegistrationBuilder<TComponent> RegisterInstance<TComponent>(TComponent componentInstance)
			where TComponent : class
		{
			// Fails early on null, before the extension method repeats the same check.
			Guard.ArgumentNotNull(componentInstance, "componentInstance");

			return _ComponentRegistrar.RegisterInstance(componentInstance);
		}

		#endregion
	}
}
