using System;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides the base class by which component lookups can be performed.
	/// </summary>
	public abstract class ComponentAlias
	{
		/// <summary>
		/// Tests if the specified <see cref="ComponentAlias"/> instances are considered equal.
		/// </summary>
		/// <param name="lhs">The <see cref="ComponentAlias"/> to compare against the right-hand side.</param>
		/// <param name="rhs">The <see cref="ComponentAlias"/> to compare against the left-hand side.</param>
		/// <returns>true if the two instances are equal, otherwise false.</returns>
		public static bool operator ==(ComponentAlias lhs, ComponentAlias rhs)
		{
			// Uses object.Equals, so two null aliases compare equal and alias lookups use value
			// equality.
			return Equals(lhs, rhs);
		}


		/// <summary>
		/// Tests if the specified <see cref="ComponentAlias"/> instances are considered not equal.
		/// </summary>
		/// <param name="lhs">The <see cref="ComponentAlias"/> to compare against the right-hand side.</param>
		/// <param name="rhs">The <see cref="ComponentAlias"/> to compare against the left-hand side.</param>
		/// <returns>true if the two instances are not equal, otherwise false.</returns>
		public static bool operator !=(ComponentAlias lhs, ComponentAlias rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentAlias"/> class.
		/// </summary>
		protected ComponentAlias()
		{
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance.</returns>
		public abstract override int GetHashCode();


		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified <see cref="T:System.Object" /> is equal to this instance, otherwise false.</returns>
		public abstract override bool Equals(object obj);
	}


	/// <summary>
	/// Represents a component alias based on a particular interface type.
	/// </summary>
	public class TypedComponentAlias : ComponentAlias
	{
		#region Properties

		/// <summary>
		/// Gets the component interface type associated with this alias.
		/// </summary>
		public Type ComponentType { get; private set; }

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TypedComponentAlias"/> class.
		/// </summary>
		/// <param name="componentType">The component interface type.</param>
		public TypedComponentAlias(Type componentType)
		{
			Guard.ArgumentNotNull(componentType, "componentType");

			ComponentType = componentType;
		}

		#endregion


		#region Methods

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance.</returns>
		public override Int32 GetHashCode()
		{
			// Hash and equality depend only on ComponentType, so a new alias over the same type
			// finds the registrations stored under an earlier alias.
			return ComponentType.GetHashCode();
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the specified <see cref="T:System.Object" /> is equal to this instance, otherwise false.</returns>
		public override Boolean Equals(Object obj)
		{
			var nameAlias = (obj as TypedComponentAlias);
			if (nameAlias == null)
			{
				return false;
			}

			// Exact Type match only; base types and implemented interfaces do not match.
			return (ComponentType == nameAlias.ComponentType);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override String ToString()
		{
			return "[TypedComponentAlias<" + ComponentType.FullName + ">]";
		}

		#endregion
	}
}
