/*
 * Generic open-interval check: the entity must compare strictly above Min and strictly below Max.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class RangeExclusiveSpecification<T>
		: ISpecification<T> where T : IComparable<T>
	{
		#region Constructors

		public RangeExclusiveSpecification(T min, T max)
		{
			this.Min = min;
			this.Max = max;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			bool result = false;

			try
			{
				// With Min 1 and Max 5, entities 2 to 4 pass and 1 and 5 fail; a null entity
				// throws on CompareTo and gives false. If Min is above Max, nothing passes.
				result = (entity.CompareTo(this.Min) > 0) && (entity.CompareTo(this.Max) < 0);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public T Min { get; set; }
		public T Max { get; set; }

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
