/*
 * Tests Min <= entity <= Max for a comparable entity after converting both bounds to its runtime
 * type; a failure in conversion or comparison gives false.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class RangeInclusiveSpecification
		: ISpecification<IComparable>
	{
		#region Constructors

		public RangeInclusiveSpecification(object min, object max)
		{
			this.Min = min;
			this.Max = max;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(IComparable entity)
		{
			bool result = false;

			try
			{
				object minConverted = Convert.ChangeType(this.Min, entity.GetType());
				object maxConverted = Convert.ChangeType(this.Max, entity.GetType());

				// !(x > 0) is the same as <= 0, so both ends are included: Min 1 and Max 5 accept
				// 1 and 5 and reject 0 and 6.
				result = (entity.CompareTo(minConverted) >= 0) && !(entity.CompareTo(maxConverted) > 0);
			}
			catch {}

			return result;
		}

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			// This cast is outside any try, so an argument that is not comparable throws instead
			// of returning false.
			return this.IsSatisfiedBy((IComparable)entity);
		}

		#endregion

		#region Properties

		public object Min { get; set; }
		public object Max { get; set; }

		#endregion
	}
}
