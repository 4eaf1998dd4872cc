/*
 * Generic equality test against a fixed target using EqualityComparer<T>.Default, which handles
 * null on either side; the object overload gives false for arguments that are not a T.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.Patterns.Specification
{
	[Serializable]
	public class EqualsSpecification<T> : ISpecification<T>
	{
		#region Constructors

		public EqualsSpecification(T target)
		{
			this.Target = target;
		}

		#endregion

		#region ISpecification Implementation

		public bool IsSatisfiedBy(T entity)
		{
			bool result = false;

			try
			{
				// Exceptions thrown by a type's own Equals are swallowed and reported as false.
				result = EqualityComparer<T>.Default.Equals(this.Target, entity);
			}
			catch {}

			return result;
		}

		#endregion

		#region Properties

		public T Target { get; set; }

		#endregion

		#region Untyped ISpecification Implementation

		public bool IsSatisfiedBy(object entity)
		{
			return this.IsSatisfiedByObject(entity);
		}

		#endregion
	}
}
