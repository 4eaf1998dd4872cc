/*
 * Generic null test for reference types only; through the object overload only null passes,
 * because a non-null argument either fails the cast or is a non-null T.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class NullSpecification<T>
		: ISpecification<T> where T : class
	{
		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			return entity == null;
		}

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
