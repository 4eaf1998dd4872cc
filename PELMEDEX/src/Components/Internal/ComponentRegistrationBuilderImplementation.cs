using System;

namespace PELMEDEX.Components.Internal
{
   /// <summary>
   /// Defines the actions to go through when creating a component registration.
   /// </summary>
   /// <typeparam name="TComponent">The component being built.</typeparam>
   internal class ComponentRegistrationBuilderImplementation<TComponent> : IComponentRegistrationBuilder<TComponent> where TComponent : class
   {
      #region ES

      /// <summary>
      /// Initializes a new instance of <see cref="ComponentRegistrationBuilderImplementation{TComponent}"/>.
      /// </summary>
      /// <param name="componentActivator">The activator to use when creating instances of the component.</param>
      public ComponentRegistrationBuilderImplementation(IComponentActivator componentActivator) : this(typeof (TComponent), componentActivator)
      {
      }


      /// <summary>
      /// Initializes a new instance of <see cref="ComponentRegistrationBuilderImplementation{TComponent}"/>.
      /// </summary>
      /// <param name="explicitComponentType">The type of the component being built.</param>
      /// <param name="componentActivator">The activator to use when creating instances of the component.</param>
      public ComponentRegistrationBuilderImplementation(Type explicitComponentType, IComponentActivator componentActivator)
      {
         // A null type or activator fails here, before any registration data exists.
         Guard.ArgumentNotNull(explicitComponentType, "explicitComponentType");
         Guard.ArgumentNotNull(componentActivator, "componentActivator");

         _RegistrationData = new ComponentRegistrationData(explicitComponentType, componentActivator);
      }
      #endregion

      #region Methods

      /// <summary>
      /// Registers the component as the alias represented by <typeparamref name="TComponentAlias"/>
      /// and <paramref name="registrationSharing"/>.
      /// </summary>
      /// <typeparam name="TComponentAlias">The type of the alias that the component will also be available as.</typeparam>
      /// <param name="registrationSharing">How registrations with this alias are to be shared.</param>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.As<TComponentAlias>(RegistrationSharing registrationSharing)
      {
         // Both generic and Type-based alias calls go through AsTypeImplementation so the
         // assignability check is applied the same way.
         return AsTypeImplementation(typeof (TComponentAlias), registrationSharing);
      }


      /// <summary>
      /// Registers the component as the alias represented by <typeparamref name="TComponentAlias"/>.
      /// </summary>
      /// <typeparam name="TComponentAlias">The type of the component alias to add for this component.</typeparam>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.As<TComponentAlias>()
      {
         // Cast to the interface because As<TComponentAlias>(RegistrationSharing) is implemented
         // explicitly and cannot be called on this directly.
         var builder = (IComponentRegistrationBuilder<TComponent>)this;
         // An alias added without a sharing argument defaults to RegistrationSharing.Single.
         return builder.As<TComponentAlias>(RegistrationSharing.Single);
      }


      /// <summary>
      /// Registers the component as the alias represented by <paramref name="componentAliasType"/>
      /// and <paramref name="registrationSharing"/>.
      /// </summary>
      /// <param name="componentAliasType">The type of the alias that the component will also be available as.</param>
      /// <param name="registrationSharing">How registrations with this alias are to be shared.</param>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.AsType(Type componentAliasType, RegistrationSharing registrationSharing)
      {
         return AsTypeImplementation(componentAliasType, registrationSharing);
      }
      
      /// <summary>
      /// Marks this component so only one instance is ever created.
      /// </summary>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.SharedInstance()
      {
         // InstanceSharing may be set only once; a second call to SharedInstance or
         // InstancePerResolve throws InvalidOperationException from the registration data.
         _RegistrationData.InstanceSharing = InstanceSharing.SingleInstance;
         return this;
      }
      
      /// <summary>
      /// Marks this component as temporary across resolutions where the same instance may not be returned across resolves
      /// but once an instance is provided, it is reused for any resolutions within the same resolve operation.
      /// </summary>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.InstancePerResolve()
      {
         // Throws if any auto-resolve condition is already present, because auto-resolve requires
         // SingleInstance.
         _RegistrationData.InstanceSharing = InstanceSharing.InstancePerResolve;
         return this;
      }
      
      /// <summary>
      /// Tells the container to resolve the component automatically when the given <paramref name="autoResolveConditions"/> are met.
      /// </summary>
      /// <param name="autoResolveConditions">The conditions when the component should auto-resolve.</param>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.AutoResolveWhen(params AutoResolveCondition[] autoResolveConditions)
      {
         // An empty list is rejected, so this call always adds at least one condition.
         Guard.ArgumentCollectionNotNullOrEmpty(autoResolveConditions, "autoResolveConditions");

         // Each condition must be met before activation; the registry removes them one at a time
         // and activates only when none remain.
         foreach (var autoResolveCondition in autoResolveConditions)
         {
            _RegistrationData.AddAutoResolveCondition(autoResolveCondition);
         }
         
         return this;
      }
      
      /// <summary>
      /// Tells the container to automatically resolve the type as soon as a registration containing it is found during registration.
      /// </summary>
      /// <returns>This builder.</returns>
      IComponentRegistrationBuilder<TComponent> IComponentRegistrationBuilder<TComponent>.AutoResolve()
      {
         // Throws if instance sharing was already set to something other than SingleInstance.
         _RegistrationData.AddAutoResolveCondition(AutoResolveCondition.Always);
         return this;
      }


      /// <summary>
      /// Registers the component as the alias represented by <paramref name="componentAliasType"/>
      /// and <paramref name="registrationSharing"/>.
      /// </summary>
      /// <param name="componentAliasType">The type of the alias that the component will also be available as.</param>
      /// <param name="registrationSharing">How registrations with this alias are to be shared.</param>
      /// <returns>This builder.</returns>
      private IComponentRegistrationBuilder<TComponent> AsTypeImplementation(Type componentAliasType, RegistrationSharing registrationSharing)
      {
         // Rejects values outside the declared RegistrationSharing members before anything is
         // stored.
         Guard.ArgumentIsValidNonFlagsEnumValue<RegistrationSharing>(registrationSharing, "registrationSharing");
         // The component must be assignable to the alias; for example a class implementing IFoo
         // may be aliased as IFoo but not as an unrelated interface.
         if (!componentAliasType.IsAssignableFrom(_RegistrationData.ComponentType))
         {
            throw new InvalidCastException("Component does not implement type '" + componentAliasType.Name + "'.");
         }
         
         // Adding a typed alias stops the automatic self-alias, so if the component's own type is
         // still wanted it has to be added explicitly.
         _RegistrationData.AddComponentAliasRegistration(new ComponentAliasRegistration(new TypedComponentAlias(componentAliasType), registrationSharing));
         return this;
      }

      #endregion

      #region Properties

      /// <summary>
      /// The first <see cref="ComponentRegistrationData"/> that was created during this registration operation.
      /// </summary>
      /// <remarks>
      /// Other registration data may exist as well, in the form of dependent types that might also be registered.
      /// That might change the name of this property in the future.
      /// </remarks>
      public ComponentRegistrationData RegistrationData
      {
         get
         {
            // Always the same instance, so the registrar's stored reference and later builder
            // changes stay in step.
            return _RegistrationData;
         }
      }
      #endregion

      /// <summary>
      /// The internal copy of the registration data.
      /// </summary>
      /// <remarks>
      /// This is set only once at construction, and the <see cref="RegistrationData" /> property get accessor should always
      /// return the same value.
      /// </remarks>
      private readonly ComponentRegistrationData _RegistrationData;
   }
}
