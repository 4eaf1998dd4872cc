using System;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides extensions methods for <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> to allow for easier registration syntax.
	/// </summary>
	public static class ComponentRegistrationBuilderExtensions
	{
		/// <summary>
		/// Changes the component registration as a service of its own implementation type, rather than the service interface type.
		/// </summary>
		/// <typeparam name="TComponent">The <see cref="Type"/> of the implementation.</typeparam>
		/// <param name="componentRegistrationBuilder">The <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that is being modified.</param>
		/// <returns>The <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that was passed in.</returns>
		public static IComponentRegistrationBuilder<TComponent> AsSelf<TComponent>(this IComponentRegistrationBuilder<TComponent> componentRegistrationBuilder)
			where TComponent : class
		{
			// Defaults to Single sharing, so one instance is reused for every resolve.
			return componentRegistrationBuilder.As<TComponent>(RegistrationSharing.Single);
		}

		/// <summary>
		/// Changes the component registration as a service of its own implementation type, rather than the service interface type.
		/// </summary>
		/// <typeparam name="TComponent">The <see cref="Type"/> of the implementation.</typeparam>
		/// <param name="componentRegistrationBuilder">The <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that is being modified.</param>
		/// <param name="registrationSharing">A value that determines how instances will be allocated.</param>
		/// <returns>The <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that was passed in.</returns>
		public static IComponentRegistrationBuilder<TComponent> AsSelf<TComponent>(this IComponentRegistrationBuilder<TComponent> componentRegistrationBuilder, RegistrationSharing registrationSharing)
			where TComponent : class
		{
			// Rejects undefined RegistrationSharing values before they reach the builder.
			Guard.ArgumentIsValidNonFlagsEnumValue<RegistrationSharing>(registrationSharing, "registrationSharing");

			return componentRegistrationBuilder.As<TComponent>(registrationSharing);
		}

		#region AsType

		/// <summary>
		/// Changes the component registration to be a service of the specified service type instead of the service interface type.
		/// </summary>
		/// <typeparam name="TComponent">The <see cref="Type"/> of the implementation.</typeparam>
		/// <param name="componentRegistrationBuilder">The <see cref="IComponentRegistrationBuilder&lt;Object&gt;"/> that is being modified.</param>
		/// <param name="componentAliasType">The Type of the alias.</param>
		/// <returns>The <see cref="IComponentRegistrationBuilder&lt;TComponent&gt;"/> that was passed in.</returns>
		public static IComponentRegistrationBuilder<TComponent> AsType<TComponent>(
			this IComponentRegistrationBuilder<TComponent> componentRegistrationBuilder, 
			Type componentAliasType)
			where TComponent : class
		{
			// Defaults to Single sharing, the same default as AsSelf.
			return componentRegistrationBuilder.AsType(componentAliasType, RegistrationSharing.Single);
		}

		#endregion

		/// <summary>
		/// Causes the component registration to defer its activation (but not registration) until a specific type of component is activated.
		/// </summary>
		/// <typeparam name="TComponent">The component type of this <paramref name="componentRegistrationBuilder"/>.</typeparam>
		/// <param name="componentRegistrationBuilder">The registration to modify so that it autoresolves its activation when needed.</param>
		/// <param name="activatedComponentType">The type of the component that must be activated before this registration's activation is automatically resolved.</param>
		/// <returns>The component registration builder.</returns>
		public static IComponentRegistrationBuilder<TComponent> AutoResolveWhenActivated<TComponent>(
			this IComponentRegistrationBuilder<TComponent> componentRegistrationBuilder,
			Type activatedComponentType)
			where TComponent : class
		{
			// The condition is passed to the builder as soon as it is built; its activation hook
			// is wired up later by the registry, through InitializeAutoResolveType.
			return componentRegistrationBuilder.AutoResolveWhen(new ComponentActivationAutoResolveCondition(activatedComponentType));
		}
	}
}
