/*
 * A specification on objects that accepts every input, null included.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class TrueSpecification
		: ISpecification<object>
	{

		#region ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return true;
		}

		#endregion
	}
}
