/*
 * A specification on objects that is satisfied only by a null reference.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class NullSpecification
		: ISpecification<object>
	{
		#region ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return entity == null;
		}

		#endregion

	}
}
