using System;
using PELMEDEX.Components.Internal;

namespace PELMEDEX.Components
{
	/// <summary>
	/// WHEN ACTIVATED doesn't work with singleton or burst instance sharing because they behave like the component is already active.
	/// To work around that logic, this class was created to FIRE when COMPONENT REGISTERED.
	/// By FIRING upon component registration, it forces a check to see if all "auto fulfillment" conditions are satified to automatically activate any
	/// pending deferred registrations.
	/// </summary>
	/// <typeparam name="TActivatedComponent">
	/// The component type used to trigger the auto fulfillment.
	/// The type does NOT need to have been previously registered nor will this trigger the component type to be activated.
	/// </typeparam>
	public class ComponentRegistrationAutoResolveCondition<TActivatedComponent> : AutoResolveCondition
		where TActivatedComponent : class
	{
		/// <summary>
		/// Fires on registration rather than activation, so shared instances that already count as
		/// active still trigger fulfilment. TActivatedComponent does not need to be registered
		/// beforehand, and this registration does not activate it.
		/// </summary>
		internal override void InitializeAutoResolveType(IComponentRegistry componentRegistry)
		{
			componentRegistry.AddRegistrationAction(new TypedComponentAlias(typeof(TActivatedComponent)), () =>
			{
				componentRegistry.FulfillAutoResolveCondition(this);
			});
		}

		public override Int32 GetHashCode()
		{
			// One hash per closed generic type, in keeping with Equals treating every instance as
			// equal.
			return typeof(ComponentRegistrationAutoResolveCondition<TActivatedComponent>).GetHashCode();
		}

		public override Boolean Equals(Object obj)
		{
			var condition = obj as ComponentRegistrationAutoResolveCondition<TActivatedComponent>;
			return (condition != null);
		}

		public override String ToString()
		{
			return "[ComponentRegistrationAutoResolveCondition<" + (typeof(TActivatedComponent)).FullName + ">]";
		}
	}
}
