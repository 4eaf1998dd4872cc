/*
 * Checks that a comparable entity is greater than a target by converting the target to the
 * entity's runtime type with Convert.ChangeType; a failed conversion or comparison gives false.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class GreaterThanSpecification : ISpecification<IComparable>
	{
		#region Constructors

		public GreaterThanSpecification(object target)
		{
			this.Target = target;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(IComparable entity)
		{
			bool result = false;

			try
			{
				object targetConverted = Convert.ChangeType(this.Target, entity.GetType());
				// Example: Target "10" with entity int 12 becomes 12.CompareTo(10) > 0, which is
				// true.
				result = (entity.CompareTo(targetConverted) > 0);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public object Target { get; set; }

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
