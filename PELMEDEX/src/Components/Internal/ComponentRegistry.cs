using System;
using System.Collections.Generic;
using System.Linq;

using PELMEDEX.Diagnostics;

namespace PELMEDEX.Components.Internal
{
   /// <summary>
   /// An object to keep track of instances.
   /// </summary>
   internal class ComponentRegistry : IComponentRegistry, IDisposable
   {
      #region Fields

      /// <summary>
      /// Deferred activation is delegated here; the registry only decides when a registration is
      /// ready.
      /// </summary>
      private readonly IComponentActivation _ComponentActivation;
      
      /// <summary>
      /// Whether or not the container has been disposed.
      /// </summary>
      private volatile bool _Disposed;

      /// <summary>
      /// The lock used to mediate critical internal state access.
      /// </summary>
      private readonly object _Lock = new object();
      /// <summary>
      /// Every registration ever added is kept here so that Dispose can reach each activator, even
      /// after its aliases are removed.
      /// </summary>
      private readonly ICollection<ComponentRegistrationData> _ComponentRegistrations = new List<ComponentRegistrationData>();
      /// <summary>
      /// Holds one entry per alias; entries are created either by registration or by an early
      /// registration or activation action.
      /// </summary>
      private readonly Dictionary<ComponentAlias, ComponentAliasInfo> _ComponentAliasToInfo = new Dictionary<ComponentAlias, ComponentAliasInfo>();
      /// <summary>
      /// Conditions sharing a grouping key share one fulfilment state, so fulfilling one value
      /// decides for every condition in the group.
      /// </summary>
      private readonly Dictionary<object, AutoResolveConditionInfo> _AutoResolveConditionGroupingKeyToInfo = new Dictionary<object, AutoResolveConditionInfo>();
      
      #endregion

      #region ES

      public ComponentRegistry(IComponentActivation componentActivation)
      {
         Guard.ArgumentNotNull(componentActivation, "componentActivation");

         _ComponentActivation = componentActivation;
      }


      #endregion

      #region Methods

      /// <summary>
      /// Registers all the given <paramref name="componentRegistrations"/>.
      /// </summary>
      /// <param name="componentRegistrations">The registrations to add.</param>
      void IComponentRegistry.Register(ICollection<ComponentRegistrationData> componentRegistrations)
      {
         Guard.ArgumentNotNull(componentRegistrations, "componentRegistrations");

         lock (_Lock)
         {
            EnsureNotDisposed();

            // All aliases are stored before any condition is processed, so a registration
            // activated by an already fulfilled condition can resolve other members of the same
            // batch.
            foreach (var componentRegistration in componentRegistrations)
            {
               AddRegistrationInsideLock(componentRegistration);
            }
            
            // Conditions already fulfilled activate immediately through a deferred activation,
            // which runs once the lock has been released.
            foreach (var componentRegistration in componentRegistrations)
            {
               AddAutoResolveConditionInsideLock(componentRegistration);
            }
         }

         // Once all registrations are done, we need to see if anything can be immediately resolved based on auto-resolved conditions that have
         // already been fulfilled.
         _ComponentActivation.ProcessDeferredActivations();
      }


      /// <summary>
      /// Gets the registration data associated with <paramref name="componentAlias"/>.
      /// </summary>
      /// <param name="componentAlias">The component alias to try to retrieve a registration for.</param>
      /// <param name="componentRegistration">The registration data returned.</param>
      /// <returns>Whether or not a registration was found for the <paramref name="componentAlias"/>.</returns>
      bool IComponentRegistry.TryGetRegistration(ComponentAlias componentAlias, out ComponentRegistrationData componentRegistration)
      {
         Guard.ArgumentNotNull(componentAlias, "componentAlias");

         lock (_Lock)
         {
            EnsureNotDisposed();

            ComponentAliasInfo info;
            if (_ComponentAliasToInfo.TryGetValue(componentAlias, out info))
            {
               // An alias entry can exist without a usable registration, for example one created
               // only by AddRegistrationAction, so the entry decides the result.
               return info.TryGetComponentRegistration(out componentRegistration);
            }

            CommonTraceTopics.Common.Warning("Did not find registration for alias '{}'.", componentAlias);
            componentRegistration = null;
            return false;
         }
      }


      /// <summary>
      /// Gets all registrations for <paramref name="componentAlias"/>.
      /// </summary>
      /// <param name="componentAlias">The alias to retrieve all registrations for.</param>
      /// <returns>The found registrations.</returns>
      IEnumerable<ComponentRegistrationData> IComponentRegistry.GetRegistrations(ComponentAlias componentAlias)
      {
         Guard.ArgumentNotNull(componentAlias, "componentAlias");

         lock (_Lock)
         {
            EnsureNotDisposed();

            ComponentAliasInfo info;
            if (_ComponentAliasToInfo.TryGetValue(componentAlias, out info))
            {
               // Copied to an array inside the lock so callers can enumerate it after the lock is
               // released.
               return info.ComponentRegistrations.ToArray();
            }

            // An unknown alias gives an empty sequence, not null.
            return new List<ComponentRegistrationData>();
         }
      }


      /// <summary>
      /// Let's the the container know that the auto-resolve condition has been fulfilled.
      /// </summary>
      /// <param name="autoResolveCondition">The condition that was met.</param>
      void IComponentRegistry.FulfillAutoResolveCondition(AutoResolveCondition autoResolveCondition)
      {
         // Runs ProcessDeferredActivations afterwards, outside the lock.
         FulfillAutoResolveConditionImplementation(autoResolveCondition);
      }


      /// <summary>
      /// Let's the the container know that the auto-resolve condition has been fulfilled.
      /// </summary>
      /// <param name="autoResolveCondition">The condition that was met.</param>
      private void FulfillAutoResolveConditionImplementation(AutoResolveCondition autoResolveCondition)
      {
         Guard.ArgumentNotNull(autoResolveCondition, "autoResolveCondition");
         lock (_Lock)
         {
            EnsureNotDisposed();

            var groupingKey = autoResolveCondition.GetGroupingKey();
            CommonTraceTopics.Common.Note("Fulfilling auto-resolve for condition {}.", autoResolveCondition);

            AutoResolveConditionInfo info;
            if (!_AutoResolveConditionGroupingKeyToInfo.TryGetValue(groupingKey, out info))
            {
               // A condition fulfilled before any registration uses its key still creates the
               // entry, so later registrations see it as fulfilled.
               info = new AutoResolveConditionInfo();
               _AutoResolveConditionGroupingKeyToInfo.Add(groupingKey, info);
            }

            // Records the value for the group; registrations added later are compared against
            // FulfilledValue.
            info.Fulfill(autoResolveCondition);
            
            foreach (var componentRegistration in info.ComponentRegistrations)
            {
               // Only registrations whose condition equals the fulfilled value progress; the rest
               // are dropped from the waiting list and never auto-resolve from this group.
               if (autoResolveCondition.Equals(info.FulfilledValue))
               {
                  FulfillRegistrationAutoResolveConditionInsideLock(componentRegistration, autoResolveCondition);
               }
               else
               {
                  CommonTraceTopics.Common.Note("Component '{}' will not be auto-resolved based on condition {}.", componentRegistration.ComponentType.FullName, autoResolveCondition);
               }
            }
            // Waiting registrations are cleared whether or not they matched, so each is considered
            // only once.
            info.ClearComponentRegistrations();
         }

         // Need to kick off any activations if possible that might have stalled if auto-resolution wasn't available.
         _ComponentActivation.ProcessDeferredActivations();
      }


      /// <summary>
      /// Adds a registration action to the registration action list.
      /// </summary>
      /// <param name="componentAlias">The component alias for which to add a registration action.</param>
      /// <param name="registrationAction">The registration action to add.</param>
      void IComponentRegistry.AddRegistrationAction(ComponentAlias componentAlias, Action registrationAction)
      {
         Guard.ArgumentNotNull(componentAlias, "componentAlias");
         Guard.ArgumentNotNull(registrationAction, "registrationAction");

         lock (_Lock)
         {
            EnsureNotDisposed();

            ComponentAliasInfo info;
            if (!_ComponentAliasToInfo.TryGetValue(componentAlias, out info))
            {
               // Created with AllowOverride so that a real registration arriving later can take
               // this alias.
               info = new ComponentAliasInfo(RegistrationSharing.AllowOverride);
               _ComponentAliasToInfo.Add(componentAlias, info);
            }

            info.AddRegistrationAction(registrationAction);
         }
      }
      
      /// <summary>
      /// Adds an activation action to the activation action list.
      /// </summary>
      /// <param name="componentAlias">The component alias for which to add an activation action.</param>
      /// <param name="activationAction">The activation action to add.</param>
      void IComponentRegistry.AddActivationAction(ComponentAlias componentAlias, Action activationAction)
      {
         Guard.ArgumentNotNull(componentAlias, "componentAlias");
         Guard.ArgumentNotNull(activationAction, "activationAction");
         lock (_Lock)
         {
            EnsureNotDisposed();

            ComponentAliasInfo info;
            if (!_ComponentAliasToInfo.TryGetValue(componentAlias, out info))
            {
               info = new ComponentAliasInfo(RegistrationSharing.AllowOverride);
               _ComponentAliasToInfo.Add(componentAlias, info);
            }

            info.AddActivationAction(activationAction);
         }
      }


      /// <summary>
      /// Removes all registrations for the given <paramref name="componentAlias"/>.
      /// </summary>
      /// <param name="componentAlias">The alias for which to remove all registration information.</param>
      void IComponentRegistry.RemoveRegistrations(ComponentAlias componentAlias)
      {
         Guard.ArgumentNotNull(componentAlias, "componentAlias");

         lock (_Lock)
         {
            EnsureNotDisposed();

            CommonTraceTopics.Common.Note("Removing registration for alias {}.", componentAlias);

            // Only the alias mapping is removed; the registration stays in _ComponentRegistrations
            // and is still disposed with the registry.
            if (_ComponentAliasToInfo.ContainsKey(componentAlias))
            {
               _ComponentAliasToInfo.Remove(componentAlias);
            }
         }
      }
      #endregion

      /// <summary>
      /// Adds a component registration.
      /// </summary>
      /// <param name="componentRegistration">The registration data for the component being registered.</param>
      private void AddRegistrationInsideLock(ComponentRegistrationData componentRegistration)
      {
         _ComponentRegistrations.Add(componentRegistration);
         // Includes the implicit self-alias when that is still in effect.
         foreach (var componentAliasRegistration in componentRegistration.ComponentAliasRegistrations)
         {
            AddAliasForRegistrationInsideLock(componentRegistration, componentAliasRegistration);
         }
      }


      /// <summary>
      /// Adds an auto-resolve condition registration.
      /// </summary>
      /// <param name="componentRegistration">The registration data for the component being registered.</param>
      private void AddAutoResolveConditionInsideLock(ComponentRegistrationData componentRegistration)
      {
         // Copied to an array because fulfilling a condition removes it from the same
         // registration's collection during this loop.
         var autoResolveConditions = componentRegistration.AutoResolveConditions.ToArray();
         foreach (var autoResolveCondition in autoResolveConditions)
         {
            AddConditionForRegistrationInsideLock(componentRegistration, autoResolveCondition);
         }
      }


      /// <summary>
      /// Adds an alias registration.
      /// </summary>
      /// <param name="componentRegistration">The registration data for the component being registered.</param>
      /// <param name="componentAliasRegistration">The alias registration information.</param>
      private void AddAliasForRegistrationInsideLock(ComponentRegistrationData componentRegistration, ComponentAliasRegistration componentAliasRegistration)
      {
         CommonTraceTopics.Common.Note("Registered component '{}' with alias {}.", componentRegistration.ComponentType.FullName, componentAliasRegistration);

         var componentAlias = componentAliasRegistration.ComponentAlias;
         ComponentAliasInfo info;
         if (!_ComponentAliasToInfo.TryGetValue(componentAlias, out info))
         {
            // The first registration for an alias sets the entry's sharing rule; later
            // registrations pass their own rule to AddComponentRegistration.
            info = new ComponentAliasInfo(componentAliasRegistration.RegistrationSharing);
            _ComponentAliasToInfo.Add(componentAlias, info);
         }

         info.AddComponentRegistration(componentRegistration, componentAliasRegistration.RegistrationSharing);
      }


      /// <summary>
      /// Adds an auto-resolve condition.
      /// </summary>
      /// <param name="componentRegistration">The registration data for the component being registered.</param>
      /// <param name="autoResolveCondition">The auto-resolve condition registration information.</param>
      private void AddConditionForRegistrationInsideLock(ComponentRegistrationData componentRegistration, AutoResolveCondition autoResolveCondition)
      {
         CommonTraceTopics.Common.Note("Registered component '{}' with auto-resolve condition {}.", componentRegistration.ComponentType.FullName,autoResolveCondition);

         var conditionGroupingKey = autoResolveCondition.GetGroupingKey();
         AutoResolveConditionInfo info;
         if (!_AutoResolveConditionGroupingKeyToInfo.TryGetValue(conditionGroupingKey, out info))
         {
            info = new AutoResolveConditionInfo();
            _AutoResolveConditionGroupingKeyToInfo.Add(conditionGroupingKey, info);
            // Runs only when the key is first seen, and still inside the lock, so the condition is
            // set up once per grouping key.
            autoResolveCondition.InitializeAutoResolveType(this);
         }
         
         // The group may already have been fulfilled before this registration arrived; in that
         // case it is decided immediately instead of waiting.
         if (info.IsFulfilled)
         {
            if (autoResolveCondition.Equals(info.FulfilledValue))
            {
               FulfillRegistrationAutoResolveConditionInsideLock(componentRegistration, autoResolveCondition);
            }
            else
            {
               CommonTraceTopics.Common.Note("Component '{}' will not be auto-resolved based on condition {}.", componentRegistration.ComponentType.FullName, autoResolveCondition);
            }
         }
         else
         {
            // Kept waiting until FulfillAutoResolveConditionImplementation is called for this
            // grouping key.
            info.AddComponentRegistration(componentRegistration);
         }
      }

      /// <summary>
      /// Fulfills the condition for a given registration.
      /// </summary>
      /// <param name="componentRegistration">The registration data for the component being registered.</param>
      /// <param name="autoResolveCondition">The auto-resolve condition registration information.</param>
      private void FulfillRegistrationAutoResolveConditionInsideLock(ComponentRegistrationData componentRegistration, AutoResolveCondition autoResolveCondition)
      {
         CommonTraceTopics.Common.Note("Auto-resolving component '{}' with condition {}.", componentRegistration.ComponentType.FullName, autoResolveCondition);

         // With several conditions, activation happens only when the last of them has been
         // removed.
         componentRegistration.RemoveAutoResolveCondition(autoResolveCondition);
         bool noMoreConditions = componentRegistration.AutoResolveConditions.Count() == 0;
         if (noMoreConditions)
         {
            try
            {
               // Only queues the activation; it runs later through ProcessDeferredActivations,
               // after the lock is released.
               _ComponentActivation.ActivateInstanceDeferred(componentRegistration);
            }
            catch (Exception e)
            {
               // A failure is logged and not rethrown, so one bad component does not stop the rest
               // of the batch.
               CommonTraceTopics.Common.Exception(e, "Error while auto-resolving component '{}' for condition '{}'.", componentRegistration.ComponentType.Name, autoResolveCondition);
            }
         }
      }

      #region IDisposable Implementation

      /// <summary>
      /// Cleans up the resources used by the ComponentContainer instance.
      /// </summary>
      void IDisposable.Dispose()
      {
         lock (_Lock)
         {
            // A second Dispose throws ObjectDisposedException instead of disposing the activators
            // twice.
            EnsureNotDisposed();

            // Set before the activators are disposed, so any call into this registry from an
            // activator's Dispose fails fast.
            _Disposed = true;

            foreach (var componentRegistration in _ComponentRegistrations)
            {
               componentRegistration.Dispose();
            }
         }
      }
      
      /// <summary>
      /// Checks to see if the container is currently disposing or has already been disposed, and if disposed, throws an exception.
      /// </summary>
      private void EnsureNotDisposed()
      {
         // Volatile, but callers also check it inside the lock, which orders it against Dispose.
         if (_Disposed) 
         {
            throw new ObjectDisposedException("ComponentContainer");
         }
      }
      #endregion IDisposable Implementation
   }
}
