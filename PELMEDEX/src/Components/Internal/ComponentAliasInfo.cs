/*
 * Tracks the registrations made under one alias together with its RegistrationSharing mode, which
 * decides whether a new registration is rejected, replaces the existing ones, or is appended. It
 * also keeps two callback queues: registration actions, run as soon as the alias has any
 * registration, and activation actions, run when the activator of any of its registrations first
 * activates. Activation is linked by subscribing ProcessActivationActions to each registration's
 * activator and unsubscribing it when registrations are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELMEDEX.Components.Internal
{
    internal class ComponentAliasInfo
    {
        private RegistrationSharing _RegistrationSharing;
        private readonly ICollection<ComponentRegistrationData> _ComponentRegistrations = new List<ComponentRegistrationData>();
        private readonly ICollection<Action> _RegistrationActions = new List<Action>();
        private readonly ICollection<Action> _ActivationActions = new List<Action>();

        public ComponentAliasInfo(RegistrationSharing registrationSharing)
        {
            Guard.ArgumentIsValidNonFlagsEnumValue(registrationSharing, "registrationSharing");

            _RegistrationSharing = registrationSharing;
        }

        public void AddComponentRegistration(ComponentRegistrationData componentRegistration, RegistrationSharing registrationSharing)
        {
            Guard.ArgumentNotNull(componentRegistration, "componentRegistration");
            Guard.ArgumentIsValidNonFlagsEnumValue(registrationSharing, "registrationSharing");

            // The mode applied is the one stored so far, not the argument. Example: stored
            // AllowOverride with one registration, and a new one added with Single: the mode
            // becomes Single, the old registration is detached and dropped, the new one is added,
            // and any later add throws DuplicateComponentException. With AllowMultiple the
            // argument is ignored and the registration is appended.
            switch (_RegistrationSharing)
            {
                case RegistrationSharing.Single:
                    if (HaveRegistrations)
                    {
                        throw new DuplicateComponentException(componentRegistration.ComponentType);
                    }
                    break;

                case RegistrationSharing.AllowOverride:
                    _RegistrationSharing = registrationSharing;
                    if (HaveRegistrations)
                    {
                        ClearComponentRegistrations();
                    }
                    break;

                case RegistrationSharing.AllowMultiple:
                    break;
            }

            AddComponentRegistration(componentRegistration);
        }

        public bool TryGetComponentRegistration(out ComponentRegistrationData componentRegistration)
        {
            if(HaveRegistrations)
            {
                // When several registrations exist, the most recently added one is returned.
                componentRegistration = _ComponentRegistrations.Last();
                return true;
            }

            componentRegistration = null;
            return false;
        }

        public IEnumerable<ComponentRegistrationData> ComponentRegistrations
        {
            get { return _ComponentRegistrations; }
        }

        public void AddRegistrationAction(Action registrationAction)
        {
            // Once any registration exists, the action runs at once instead of being queued.
            if(HaveRegistrations)
            {
                registrationAction();
            }
            else
            {
                _RegistrationActions.Add(registrationAction);
            }
        }

        public void AddActivationAction(Action activationAction)
        {
            // Checks every registration's activator, so activation of any one of them counts.
            if (HasBeenActivated)
            {
                activationAction();
            }
            else
            {
                _ActivationActions.Add(activationAction);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[ComponentAliasInfo:");
            sb.Append("RegistrationSharing=");
            sb.Append(_RegistrationSharing);
            sb.Append(" for ");
            foreach (var entry in _ComponentRegistrations)
            {
                sb.Append(entry);
                sb.Append(",");
            }
            sb.Append("]");

            return sb.ToString();
        }

        private bool HaveRegistrations
        {
            get { return _ComponentRegistrations.Count > 0; }
        }

        private bool HasBeenActivated
        {
            get
            {
                foreach (ComponentRegistrationData componentRegistration in _ComponentRegistrations)
                {
                    if(componentRegistration.ComponentActivator.HasBeenActivated)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private void AddComponentRegistration(ComponentRegistrationData componentRegistration)
        {
            // Subscribing before adding means an activator that has already activated runs the
            // pending activation actions at once, through ComponentActivator.AddActivationAction.
            componentRegistration.ComponentActivator.AddActivationAction(ProcessActivationActions);
            _ComponentRegistrations.Add(componentRegistration);
            // Runs any registration actions queued while the alias was empty, then clears them so
            // each runs once.
            ProcessRegistrationActions();
        }

        private void ClearComponentRegistrations()
        {
            foreach (ComponentRegistrationData componentRegistration in _ComponentRegistrations)
            {
                // Each ProcessActivationActions delegate equals the one subscribed earlier because
                // it has the same target and method, so removal detaches it and the old activators
                // no longer trigger this alias.
                componentRegistration.ComponentActivator.RemoveActivationAction(ProcessActivationActions);
            }

            _ComponentRegistrations.Clear();
        }

        private void ProcessRegistrationActions()
        {
            if (_RegistrationActions.Count > 0)
            {
                foreach (Action action in _RegistrationActions)
                {
                    action();
                }

                _RegistrationActions.Clear();
            }
        }

        private void ProcessActivationActions()
        {
            if(_ActivationActions.Count > 0)
            {
                foreach(Action action in _ActivationActions)
                {
                    action();
                }

                _ActivationActions.Clear();
            }
        }
    }
}
