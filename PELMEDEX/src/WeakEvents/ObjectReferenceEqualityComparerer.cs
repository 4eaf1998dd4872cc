/*
 * Compares objects by identity rather than by any overridden Equals, hashing with the runtime
 * identity hash, so distinct objects that compare equal stay separate dictionary keys.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#endregion

namespace PELMEDEX.WeakEvents
{
	public class ObjectReferenceEqualityComparerer<T> : EqualityComparer<T> where T : class
	{
		private static IEqualityComparer<T> _DefaultComparer;

		public static IEqualityComparer<T> Default
		{
			get
			{
				// Built on first read and reused afterwards.
				return _DefaultComparer ?? (_DefaultComparer = new ObjectReferenceEqualityComparerer<T>());
			}
		}

		public override bool Equals(T x, T y)
		{
			return Object.ReferenceEquals(x, y);
		}

		public override int GetHashCode(T obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
