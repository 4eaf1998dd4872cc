using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELMEDEX.Components.Internal
{
   /// <summary>
   /// A list of registration information to be given when a new component is sent to the container.
   /// </summary>
   internal class ComponentRegistrationData : IDisposable
   {
      #region Fields

      /// <summary>
      /// Whether or not <see cref="InstanceSharing"/> was modified from the default value.
      /// </summary>
      private bool _InstanceSharingWasChanged;

      /// <summary>
      /// Explicit aliases only; the implicit self-alias is added when ComponentAliasRegistrations
      /// is read.
      /// </summary>
      private readonly ICollection<ComponentAliasRegistration> _ComponentAliasRegistrations = new List<ComponentAliasRegistration>();

      /// <summary>
      /// Conditions still outstanding; the registry removes each one once it is fulfilled.
      /// </summary>
      private readonly ICollection<AutoResolveCondition> _AutoResolveConditions = new List<AutoResolveCondition>();

      /// <summary>
      /// Left at the enum default until set; the auto-resolve checks compare against
      /// SingleInstance.
      /// </summary>
      private InstanceSharing _InstanceSharing;

      /// <summary>
      /// Cleared by the first typed alias added and never set again.
      /// </summary>
      private bool _AutoIncludeSelfAsTypedAlias = true;

      private static readonly Type _TypedComponentAliasType = typeof(TypedComponentAlias);
      #endregion

      #region ES

      /// <summary>
      /// Initializes a new instance of <see cref="ComponentRegistrationData"/> with the given <paramref name="componentType"/>
      /// and <paramref name="componentActivator"/>.
      /// </summary>
      /// <param name="componentType">The actual type of the component.</param>
      /// <param name="componentActivator">The activator to use when constructing an instance of the component.</param>
      public ComponentRegistrationData(Type componentType, IComponentActivator componentActivator)
      {
         Guard.ArgumentNotNull(componentType, "componentType");
         Guard.ArgumentNotNull(componentActivator, "componentActivator");

         ComponentType = componentType;
         ComponentActivator = componentActivator;
      }
      #endregion

      #region Properties

      /// <summary>
      /// The actual type of the component.
      /// </summary>
      public Type ComponentType
      {
         get; private set;
      }


      /// <summary>
      /// The activator to use when constructing an instance of the component.
      /// </summary>
      public IComponentActivator ComponentActivator
      {
         get; private set;
      }


      /// <summary>
      /// Gets the aliases in which this component is also known by.
      /// </summary>
      public IEnumerable<ComponentAliasRegistration> ComponentAliasRegistrations
      {
         get
         {
            // Builds a new list each time, so callers never change the stored list by modifying
            // the result.
            if (_AutoIncludeSelfAsTypedAlias)
            {
               var copy = new List<ComponentAliasRegistration>(_ComponentAliasRegistrations);
               // The self-alias always uses RegistrationSharing.Single.
               copy.Add(new ComponentAliasRegistration(new TypedComponentAlias(ComponentType), RegistrationSharing.Single));
               return copy;
            }
            // With explicit typed aliases present, the stored collection itself is returned.
            return _ComponentAliasRegistrations;
         }
      }

      /// <summary>
      /// Gets how instances are shared between different resolutions.
      /// </summary>
      public InstanceSharing InstanceSharing
      {
         get { return _InstanceSharing; }
         set 
         {
            // A second assignment throws even when the value is the same.
            if (_InstanceSharingWasChanged)
            {
               throw new InvalidOperationException("Instance sharing was already configured.");
            }
            // Auto-resolve and a non-SingleInstance setting cannot be combined; whichever is
            // configured second throws.
            if (value != InstanceSharing.SingleInstance && _AutoResolveConditions.Count > 0)
            {
               throw new InvalidOperationException("InstancePerResolve not allowed with AutoResolve.");
            }
            // Set only after both checks pass, so a rejected value leaves the property still
            // assignable.
            _InstanceSharingWasChanged = true;
            _InstanceSharing = value;
         }
      }


      /// <summary>
      /// The conditions that must be met for the component to auto-resolve.
      /// </summary>
      public IEnumerable<AutoResolveCondition> AutoResolveConditions
      {
         get
         {
            return _AutoResolveConditions;
         }
      }
      #endregion

      #region Methods

      /// <summary>
      /// Adds a component alias registration.
      /// </summary>
      /// <param name="registration">The registration to add.</param>
      public void AddComponentAliasRegistration(ComponentAliasRegistration registration)
      {
         Guard.ArgumentNotNull(registration, "registration");

         // Any typed alias, whether of the component's own type or not, turns off the automatic
         // self-alias.
         if (_TypedComponentAliasType.IsAssignableFrom(registration.ComponentAlias.GetType()))
         {
            _AutoIncludeSelfAsTypedAlias = false;
         }

         _ComponentAliasRegistrations.Add(registration);
      }


      /// <summary>
      /// Adds an auto-resolve condition for this registration.
      /// </summary>
      /// <param name="autoResolveCondition">The condition to add.</param>
      public void AddAutoResolveCondition(AutoResolveCondition autoResolveCondition)
      {
         Guard.ArgumentNotNull(autoResolveCondition, "autoResolveCondition");

         // Compares the current value, so conditions added before any sharing setting are checked
         // against the enum default.
         if (_InstanceSharing != InstanceSharing.SingleInstance)
         {
            throw new InvalidOperationException("InstancePerResolve not allowed with AutoResolve.");
         }

         _AutoResolveConditions.Add(autoResolveCondition);
      }


      /// <summary>
      /// Removes the given auto-resolve condition from this registration.
      /// </summary>
      /// <param name="autoResolveCondition">The condition to remove.</param>
      public void RemoveAutoResolveCondition(AutoResolveCondition autoResolveCondition)
      {
         Guard.ArgumentNotNull(autoResolveCondition, "autoResolveCondition");
         // Removing a condition that is not present leaves the list unchanged.
         _AutoResolveConditions.Remove(autoResolveCondition);
      }


      /// <summary>
      /// Cleans up unmanaged resources.
      /// </summary>
      public void Dispose()
      {
         // Releases the activator each time this is called; the registry calls it once per stored
         // registration on its own disposal.
         ComponentActivator.Dispose();
      }


      /// <summary>
      /// Provides a string-representation of this class.
      /// </summary>
      /// <returns>A string representation of this class.</returns>
      public override string ToString()
      {
         StringBuilder builder = new StringBuilder("[ComponentRegistrationData:ComponentType=");
         builder.Append(ComponentType);
         builder.Append(", via ");
         builder.Append(ComponentActivator);
         builder.Append(", with ");
         builder.Append(_InstanceSharing);
         builder.Append(",");
         
         // Shows "as self" when the implicit alias is still in effect, even though it is not
         // stored in the alias list.
         if (_AutoIncludeSelfAsTypedAlias)
         {
            builder.Append(" as self, ");
         }
         foreach (ComponentAliasRegistration alias in _ComponentAliasRegistrations)
         {
            builder.Append(" as ");
            builder.Append(alias);
            builder.Append(",");
         }

         foreach (AutoResolveCondition condition in _AutoResolveConditions)
         {
            builder.Append(" auto-resolved when ");
            builder.Append(condition);
            builder.Append(",");
         }
         
         builder.Append("]");
         return builder.ToString();
      }
      #endregion
   }
}
