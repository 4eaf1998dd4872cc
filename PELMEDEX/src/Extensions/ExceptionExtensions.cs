/*
 * Generic guard helpers: ThrowIf runs a predicate and throws the exception built by a factory when
 * it holds, and ThrowIfNull narrows that to null checks, naming the argument from a string or from
 * an expression via Reflection.Name.Of.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Reflection = PELMEDEX.Reflection;

namespace PELMEDEX.Extensions
{
	public static class ExceptionExtensions
	{
		public static bool IsNull<T>(this T target) where T : class
		{
			return target == null;
		}

		public static bool IsDefault<T>(this T target)
		{
			// EqualityComparer<T>.Default handles both kinds of T, so 0 for int and null for a
			// reference type both count as default.
			return EqualityComparer<T>.Default.Equals(target, default(T));
		}

		/// <summary>
		/// The factory runs only when the predicate is true, so no exception object is built on the
		/// passing path.
		/// </summary>
		public static void ThrowIf<T>(this T target, Predicate<T> predicate, Func<Exception> exceptionFactory)
		{
			if (!predicate(target))
			{
				return;
			}

			throw exceptionFactory();
		}

		public static void ThrowIfNull<T>(this T target, string message) where T : class
		{
			// ArgumentNullException's single-string constructor treats this string as the
			// parameter name.
			target.ThrowIf(s => s.IsNull(), () => new ArgumentNullException(message));
		}

		public static void ThrowIfNull<TValueType>(this TValueType target, Expression<Func<TValueType>> propertyExpression) where TValueType : class
		{
			// The name lookup sits inside the lambda, so the expression is inspected only when
			// target is null; its text is the Name.Of result followed by " is null".
			Func<Exception> createException = () => new ArgumentNullException($"{Reflection.Name.Of(propertyExpression)} is null");

			target.ThrowIf(s => s.IsNull(), createException);
		}
	}
}
