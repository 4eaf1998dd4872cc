/*
 * Generic specification that returns false for every entity; the object overload also ends in
 * false, whether or not the argument casts to T.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class FalseSpecification<T>
		:ISpecification<T>
	{
		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			return false;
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
