/*
 * A specification on objects that rejects every input, including null.
 */
using System;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class FalseSpecification
		:ISpecification<object>
	{
		#region ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return false;
		}

		#endregion

	}
}
