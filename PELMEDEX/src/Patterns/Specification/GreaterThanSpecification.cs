/*
 * Generic greater-than test against a fixed target using IComparable<T>.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class GreaterThanSpecification<T> : ISpecification<T> where T : IComparable<T>
	{
		#region Constructors

		public GreaterThanSpecification(T target)
		{
			this.Target = target;
		}

		#endregion

		#region ISpecification<T> Implementation

		public bool IsSatisfiedBy(T entity)
		{
			bool result = false;

			try
			{
				// This is written from the target's side: Target.CompareTo(entity) < 0 means
				// entity > Target, so Target 10 gives true for entity 12 and false for entity 10.
				// A null Target throws and gives false.
				result = (this.Target.CompareTo(entity) < 0);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public T Target { get; set; }

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
