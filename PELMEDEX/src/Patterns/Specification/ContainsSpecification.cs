/*
 * Generic membership test: an entity passes when the held IList<T> contains it, and the object
 * overload goes through IsSatisfiedByObject, so an argument that is not a T gives false.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class ContainsSpecification<T> : ISpecification<T>
	{
		#region Constructors

		public ContainsSpecification(IList<T> list)
		{
			this.List = list;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{	
			bool result = false;

			try
			{
				// A null List throws inside the try and is reported as false.
				result = List.Contains(entity);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public IList<T> List { get; set; }

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
