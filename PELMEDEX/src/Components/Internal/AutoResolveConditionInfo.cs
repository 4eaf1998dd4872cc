/*
 * Holds the state of one auto-resolve condition: whether it has been fulfilled, by which
 * AutoResolveCondition, and the component registrations collected for it. Fulfillment happens only
 * once, while the registration list can be added to and cleared independently of it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PELMEDEX.Components.Internal
{
    internal class AutoResolveConditionInfo
    {
        public bool IsFulfilled { get; private set; }
        public AutoResolveCondition FulfilledValue { get; private set; }

        public void Fulfill(AutoResolveCondition autoResolveCondition)
        {
            Guard.ArgumentNotNull(autoResolveCondition, "autoResolveCondition");

            // A second Fulfill throws InvalidOperationException and keeps the first value; the
            // message names the rejected argument's type.
            if(IsFulfilled)
            {
                throw new InvalidOperationException("AutoResolveCondition already fulfilled for type '" + autoResolveCondition.GetType().Name + "'.");
            }

            IsFulfilled = true;
            FulfilledValue = autoResolveCondition;
        }

        public void AddComponentRegistration(ComponentRegistrationData componentRegistration)
        {
            Guard.ArgumentNotNull(componentRegistration, "componentRegistration");

            _ComponentRegistrations.Add(componentRegistration);
        }

        public IEnumerable<ComponentRegistrationData> ComponentRegistrations
        {
            get { return _ComponentRegistrations; }
        }

        /// <summary>
        /// Clearing registrations leaves IsFulfilled and FulfilledValue unchanged.
        /// </summary>
        public void ClearComponentRegistrations()
        {
            _ComponentRegistrations.Clear();
        }

        private readonly ICollection<ComponentRegistrationData> _ComponentRegistrations = new List<ComponentRegistrationData>();

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[AutoResolveConditionInfo:");
            sb.Append("Fulfilled=");
            sb.Append(IsFulfilled);
            sb.Append(" for ");
            // Every entry, including the last, is followed by a comma.
            foreach (var entry in _ComponentRegistrations)
            {
                sb.Append(entry);
                sb.Append(",");
            }
            sb.Append("]");

            return sb.ToString();
        }
    }
}
