using System;
using PELMEDEX.Components.Internal;

namespace PELMEDEX.Components
{
	/// <summary>
	/// This condition allows for component instance relationships to be declared.
	/// In other words, a deferred registration can be fulfilled by an instance of another component being activated.
	/// 
	/// This coupling of behavior via the registration framework reduces coupling of the actual code and allows for similar problems
	/// to be resolved via the same fundamental logic.
	/// </summary>
	public class ComponentActivationAutoResolveCondition : AutoResolveCondition
	{
		private readonly Type _ActivatedComponentType;


		/// <summary>
		/// Internal constructor: callers outside the assembly get this condition through
		/// AutoResolveWhenActivated. The type is not checked for null here, so a null type would
		/// throw later, in GetHashCode or in the TypedComponentAlias constructor.
		/// </summary>
		internal ComponentActivationAutoResolveCondition(Type activatedComponentType)
		{
			_ActivatedComponentType = activatedComponentType;
		}

		internal override void InitializeAutoResolveType(IComponentRegistry componentRegistry)
		{
			// Fulfils the condition each time the watched type is activated.
			componentRegistry.AddActivationAction(new TypedComponentAlias(_ActivatedComponentType), () =>
			{
				componentRegistry.FulfillAutoResolveCondition(this);
			});
		}

		public override Int32 GetHashCode()
		{
			// Mixes the class hash with the watched type so conditions on different types spread
			// across hash buckets.
			return typeof(ComponentActivationAutoResolveCondition).GetHashCode() ^
				_ActivatedComponentType.GetHashCode();
		}

		public override Boolean Equals(Object obj)
		{
			var condition = obj as ComponentActivationAutoResolveCondition;
			return ((condition != null) && (condition._ActivatedComponentType == _ActivatedComponentType));
		}

		public override String ToString()
		{
			return "[ComponentActivationAutoResolveCondition<" + _ActivatedComponentType.FullName + ">]";
		}
	}


	/// <summary>
	/// Generic convenience form; it is equal to the non-generic condition for the same type,
	/// because Equals compares only the Type.
	/// </summary>
	internal class ComponentActivationAutoResolveCondition<TActivatedComponent> : ComponentActivationAutoResolveCondition
		where TActivatedComponent : class
	{
		public ComponentActivationAutoResolveCondition()
			: base(typeof(TActivatedComponent))
		{
		}
	}
}
