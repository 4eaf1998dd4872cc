/*
 * Compares an object with a stored target after converting the target to the entity's runtime
 * type, so loosely typed values can match; any failure counts as a mismatch.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class EqualsSpecification : ISpecification
	{
		#region Constructors

		public EqualsSpecification(object target)
		{
			this.Target = target;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			bool result = false;

			try
			{
				// Example: Target "5" against entity int 5 converts to 5 and matches, while a null
				// entity throws on GetType and gives false.
				object targetConverted = Convert.ChangeType(this.Target, entity.GetType());
				result = EqualityComparer<object>.Default.Equals(targetConverted, entity);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public object Target { get; set; }

		#endregion

	}
}
