using System;
using PELMEDEX.Components.Internal;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides easy-to-use extension methods for registering components without having to specify a particular <see cref="IComponentActivator"/> type.
	/// </summary>
	public static class ComponentRegistrarExtensions
	{
		/// <summary>
		/// Registers a component activated by a delegate.
		/// </summary>
		/// <typeparam name="TComponent">The type of the component that this factory method provides an instance for.</typeparam>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <param name="componentFactory">The factory method that provides the instance.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the method with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<TComponent> Register<TComponent>(this IComponentRegistrar componentRegistrar, Func<IComponentResolver, TComponent> componentFactory)
			where TComponent : class
		{
			// Boxes the typed factory into an object factory so one activator type can serve every
			// TComponent.
			return componentRegistrar.RegisterWithActivator<TComponent>(new DelegateComponentActivator((r) => (Object)componentFactory(r)));
		}

		/// <summary>
		/// Registers a component activated by a delegate, when the developer does not know the <see cref="Type"/> until run-time.
		/// Use of this overload does not provide any type-checking to ensure consistency between the type and the delegate.
		/// </summary>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <param name="componentType">The type of the component that the delegate will return.</param>
		/// <param name="componentFactory">The factory method that provides the instance.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that can be used to register the method with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<Object> Register(this IComponentRegistrar componentRegistrar, Type componentType, Func<IComponentResolver, Object> componentFactory)
		{
			return componentRegistrar.RegisterWithActivator(componentType, new DelegateComponentActivator(componentFactory));
		}

		/// <summary>
		/// Registers a component activated through reflection.
		/// </summary>
		/// <typeparam name="TComponent">The CLR type of the component to be created.</typeparam>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the type with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<TComponent> RegisterType<TComponent>(this IComponentRegistrar componentRegistrar)
			where TComponent : class
		{
			// Always activates the exact type TComponent through reflection.
			return componentRegistrar.RegisterWithActivator<TComponent>(new ReflectionComponentActivator(typeof(TComponent)));
		}

		/// <summary>
		/// Registers a component activated through reflection, when the developer does not know the <see cref="Type"/> until run-time.
		/// </summary>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <param name="componentType">The CLR type of the component to be created.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that can be used to register the type with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<Object> RegisterType(this IComponentRegistrar componentRegistrar, Type componentType)
		{
			return componentRegistrar.RegisterWithActivator(componentType, new ReflectionComponentActivator(componentType));
		}

		/// <summary>
		/// Registers a component activated using an instance that already exists.
		/// </summary>
		/// <typeparam name="TComponent">The interface type of the component to be created.</typeparam>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <param name="componentInstance">The actual implementation of the component.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that can be used to register the instance with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<TComponent> RegisterInstance<TComponent>(this IComponentRegistrar componentRegistrar, TComponent componentInstance)
			where TComponent : class
		{
			// Checked here so a null instance fails at registration instead of at resolve time.
			Guard.ArgumentNotNull(componentInstance, "componentInstance");

			return componentRegistrar.RegisterWithActivator<TComponent>(new InstanceComponentActivator(componentInstance));
		}

		/// <summary>
		/// Registers a component activated using an instance that already exists, when the developer does not know the <see cref="Type"/> until run-time.
		/// </summary>
		/// <param name="componentRegistrar">The <see cref="IComponentRegistrar"/> to register the component with.</param>
		/// <param name="componentType">The type of the instance to be created.</param>
		/// <param name="componentInstance">The actual implementation of the component.</param>
		/// <returns>
		/// An <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that can be used to register the instance with multiple aliases.
		/// </returns>
		public static IComponentRegistrationBuilder<Object> RegisterInstance(this IComponentRegistrar componentRegistrar, Type componentType, Object componentInstance)
		{
			// Unlike the generic overload, the instance is not null-checked here, and it is not
			// checked against componentType.
			return componentRegistrar.RegisterWithActivator(componentType, new InstanceComponentActivator(componentInstance));
		}
	}
}
