/*
 * Checks that a comparable entity is less than a target, after converting the target to the
 * entity's runtime type; a failed conversion or comparison gives false.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class LessThanSpecification : ISpecification<IComparable>
	{
		#region Constructors

		public LessThanSpecification(object target)
		{
			this.Target = target;
		}

		#endregion

		#region ISpecification<T> Implementation

		public bool IsSatisfiedBy(IComparable entity)
		{
			bool result = false;

			try
			{
				object targetConverted = Convert.ChangeType(this.Target, entity.GetType());
				// With a string entity this is a string comparison: entity "7" against Target 10
				// compares "7" with "10" and gives false.
				result = (entity.CompareTo(targetConverted) < 0);
			}
			catch {}

			return result;
		}

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			// The cast to IComparable is outside any try, so an argument that is not comparable
			// throws InvalidCastException instead of returning false.
			return this.IsSatisfiedBy((IComparable)entity);
		}

		#endregion

		#region Properties

		public object Target { get; set; }

		#endregion

	}
}
