using System;
using PELMEDEX.Components.Internal;

namespace PELMEDEX.Components
{
	/// <summary>
	/// Provides the base class for a condition by which a registered component will be automatically resolved.
	/// </summary>
	public abstract class AutoResolveCondition
	{
		#region Properties

		/// <summary>
		/// Gets the <see cref="AutoResolveCondition"/> which is always true.
		/// </summary>
		public static AutoResolveCondition Always
		{
			get { return _AlwaysInstance; }
		}

		#endregion


		#region Fields

		/// <summary>
		/// One shared instance, fulfilled by every ComponentContainer when it is built.
		/// </summary>
		private static readonly AutoResolveCondition _AlwaysInstance = new AlwaysAutoResolveCondition();
	
		#endregion


		#region Operators

		/// <summary>
		/// Tests if the specified <see cref="AutoResolveCondition"/> instances are considered equal.
		/// </summary>
		/// <param name="lhs">The <see cref="AutoResolveCondition"/> to compare against the right-hand side.</param>
		/// <param name="rhs">The <see cref="AutoResolveCondition"/> to compare against the left-hand side.</param>
		/// <returns>true if the two instances are equal, otherwise false.</returns>
		public static bool operator ==(AutoResolveCondition lhs, AutoResolveCondition rhs)
		{
			// Uses object.Equals, which handles nulls and then calls the overridden Equals, so ==
			// compares by value.
			return Equals(lhs, rhs);
		}

		/// <summary>
		/// Tests if the specified <see cref="AutoResolveCondition"/> instances are considered not equal.
		/// </summary>
		/// <param name="lhs">The <see cref="AutoResolveCondition"/> to compare against the right-hand side.</param>
		/// <param name="rhs">The <see cref="AutoResolveCondition"/> to compare against the left-hand side.</param>
		/// <returns>true if the two instances are not equal, otherwise false.</returns>
		public static bool operator !=(AutoResolveCondition lhs, AutoResolveCondition rhs)
		{
			return !(lhs == rhs);
		}

		#endregion


		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoResolveCondition"/> class.
		/// </summary>
		protected AutoResolveCondition()
		{
		}

		#endregion


		#region Methods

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


		/// <summary>
		/// Provides a method by which the auto resolve type can perform initialization and register for events.
		/// </summary>
		/// <param name="componentRegistry">The <see cref="IComponentRegistry"/> used to register actions.</param>
		internal virtual void InitializeAutoResolveType(IComponentRegistry componentRegistry)
		{
			// do nothing
		}

		/// <summary>
		/// Gets a key used to group a fulfilled <see cref="AutoResolveCondition"/>, so they are processed in groups grouped by just this key.
		/// </summary>
		/// <returns>The key to group by.</returns>
		internal virtual object GetGroupingKey()
		{
			// By default each condition forms its own group; subclasses return a wider key to
			// batch related conditions together.
			return this;
		}

		#endregion


		#region Nested Types

		private class AlwaysAutoResolveCondition : AutoResolveCondition
		{
			/// <summary>
			/// Returns a hash code for this instance.
			/// </summary>
			/// <returns>A hash code for this instance.</returns>
			public override int GetHashCode()
			{
				// All instances share one hash code, which agrees with Equals treating every
				// instance as equal.
				return typeof(AlwaysAutoResolveCondition).GetHashCode();
			}

			/// <summary>
			/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
			/// </summary>
			/// <param name="obj">The object to compare with the current object.</param>
			/// <returns>true if the specified <see cref="T:System.Object" /> is equal to this instance, otherwise false.</returns>
			public override bool Equals(object obj)
			{
				return (obj is AlwaysAutoResolveCondition);
			}

			/// <summary>
			/// Returns a string that represents the current object.
			/// </summary>
			/// <returns>
			/// A string that represents the current object.
			/// </returns>
			public override String ToString()
			{
				return "[AlwaysAutoResolveCondition]";
			}
		}

		#endregion
	}
}
