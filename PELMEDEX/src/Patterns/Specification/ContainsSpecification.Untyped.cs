/*
 * Tests whether an object appears in a list of objects by calling the list's own Contains; any
 * exception while searching, such as a null List, yields false.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class ContainsSpecification : ISpecification<object>
	{
		#region Constructors

		public ContainsSpecification(IList<object> list)
		{
			this.List = list;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{	
			bool result = false;

			try
			{
				result = List.Contains(entity);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public IList<object> List { get; set; }

		#endregion

	}
}
