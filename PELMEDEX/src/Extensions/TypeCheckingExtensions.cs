/*
 * Type compatibility checks built on Type.IsAssignableFrom, so a type counts as inheriting from
 * itself, its base classes and any interface it implements.
 */
using System;

namespace PELMEDEX.Extensions
{
	public static class TypeCheckingExtensions
	{
		public static bool InheritsFrom<T>(this Type childType)
		{
			return typeof (T).IsAssignableFrom(childType);
		}

		public static bool InheritsFrom(this Type childType, Type baseType)
		{
			return baseType.IsAssignableFrom(childType);
		}

		public static bool InheritsFrom<T>(this object target)
		{
			// A null target raises ArgumentNullException here, before GetType is reached.
			target.ThrowIfNull(() => target);

			return InheritsFrom<T>(target.GetType());
		}
	}
}
