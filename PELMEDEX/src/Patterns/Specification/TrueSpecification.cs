/*
 * Generic specification that accepts every entity; its object overload returns true directly,
 * without checking that the argument is a T.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class TrueSpecification<T>
		: ISpecification<T>
	{
		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			return true;
		}

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return true;
		}

		#endregion
	}
}
