using System;
using System.Collections.Generic;


namespace PELMEDEX.Components.Internal
{
   /// <summary>
   /// Collects registrations without sending them anywhere; a caller reads ComponentRegistrations
   /// later and hands them to the container, so a registration only takes effect once that happens.
   /// </summary>
   internal class ComponentRegistrarImplementation : IComponentRegistrar
   {
      #region Fields

      /// <summary>
      /// The internal collection of registrations, stored until they can be sent to the container.
      /// </summary>
      private readonly ICollection<ComponentRegistrationData> _ComponentRegistrations = new List<ComponentRegistrationData>();

      #endregion

      #region Properties

      /// <summary>
      /// The internal collection of registrations, stored until they can be sent to the container.
      /// </summary>
      public ICollection<ComponentRegistrationData> ComponentRegistrations
      {
         // Returns the live list, not a copy, so anything added through it or through later
         // RegisterWithActivator calls is visible to whoever already holds it.
         get { return _ComponentRegistrations; }
      }

      #endregion

      #region Methods

      /// <summary>
      /// Registers the type (explicitly represented by the <typeparamref name="TComponent"/> type) with the activator.
      /// </summary>
      /// <param name="componentActivatorObject">The component activator "object" -- this must be cast to implement <see cref="IComponentActivator"/> before it is consumed.</param>
      /// <typeparam name="TComponent">The component type to register explicitly.</typeparam>
      /// <returns>An interface to continue the builder pattern for registering the component.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrar.RegisterWithActivator<TComponent>(object componentActivatorObject)
      {
         Guard.ArgumentNotNull(componentActivatorObject, "componentActivatorObject");

         // The activator arrives as object and is checked at run time, so a wrong type is reported
         // as an ArgumentException rather than an InvalidCastException.
         var componentActivator = componentActivatorObject as IComponentActivator;
         if (componentActivator == null)
         {
            throw new ArgumentException("Expected instance of IComponentActivator.");
         }

         // The builder's type parameter is TComponent, so alias calls on it are checked against
         // the explicit component type.
         return RegisterImplementation<TComponent>(typeof (TComponent), componentActivator);
      }


      /// <summary>
      /// Registers the type identified by <paramref name="explicitComponentType"/> with the activator.
      /// </summary>
      /// <param name="explicitComponentType">The component type to register explicitly. -- If this is an open generic type it will be treated as such.</param>
      /// <param name="componentActivatorObject">The component activator "object" -- this must be cast to implement <see cref="IComponentActivator"/> before it is consumed.</param>
      /// <returns>The new builder that was created in order to register the component.</returns>
      IComponentRegistrationBuilder<object> IComponentRegistrar.RegisterWithActivator(Type explicitComponentType, object componentActivatorObject)
      {
         Guard.ArgumentNotNull(explicitComponentType, "explicitComponentType");
         Guard.ArgumentNotNull(componentActivatorObject, "componentActivatorObject");

         var componentActivator = componentActivatorObject as IComponentActivator;
         if (componentActivator == null)
         {
            throw new ArgumentException("Expected instance of IComponentActivator.");
         }

         // With only a Type known at compile time the builder is typed as object; alias checks
         // still use explicitComponentType through the registration data.
         return RegisterImplementation<object>(explicitComponentType, componentActivator);
      }


      /// <summary>
      /// Registers the type identified by <paramref name="explicitComponentType"/> with the activator and the builder type
      /// identified by <typeparamref name="TComponentBuilderType"/>.
      /// </summary>
      /// <param name="explicitComponentType">The component type to register explicitly. -- If this is an open generic type it will be treated as such.</param>
      /// <param name="componentActivator">The component activator to use when instantiating the component.</param>
      /// <typeparam name="TComponentBuilderType">The type of the builder created in order to register the component.</typeparam>
      /// <returns>The new builder that was created in order to register the component.</returns>
      private IComponentRegistrationBuilder<TComponentBuilderType> RegisterImplementation<TComponentBuilderType>(Type explicitComponentType, IComponentActivator componentActivator) where TComponentBuilderType : class
      {
         // Repeats the callers' checks because this is the single point where a registration is
         // created.
         Guard.ArgumentNotNull(explicitComponentType, "explicitComponentType");
         Guard.ArgumentNotNull(componentActivator, "componentActivator");

         var builder = new ComponentRegistrationBuilderImplementation<TComponentBuilderType>(explicitComponentType, componentActivator);

         // The data is stored before the builder is returned, so later builder calls (As,
         // SharedInstance, AutoResolve) change the stored registration in place.
         _ComponentRegistrations.Add(builder.RegistrationData);
         return builder;
      }
      #endregion

   }
}
