/*
 * Builds composite specifications fluently. Each And… helper wraps a leaf specification (equality,
 * comparison, range, regex, membership, null or constant) and joins it to the caller with
 * AndSpecification; Or and Not wrap their arguments in OrSpecification and NotSpecification. The
 * enumerable helpers fold lists of specifications into one. The generic helpers work on
 * ISpecification<T>, and a parallel set on the untyped ISpecification uses object-based or
 * converting leaves. IsSatisfiedByObject is the shared bridge that lets each generic leaf answer
 * an untyped object call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace PELMEDEX.Patterns.Specification
{
	public static class SpecificationExtensions
	{
		/// <summary>
		/// Invokes specification IsSatisfiedBy(T entity), returning false if the cast to T fails
		/// </summary>
		internal static bool IsSatisfiedByObject<T>(this ISpecification<T> specification, object entity)
		{
			T convertedEntity = default(T);

			try
			{
				// The cast unboxes or casts the reference without any conversion: an
				// ISpecification<long> given a boxed int 5 fails here and returns false, and so
				// does null for a value-type T, while null passes through for a reference T.
				convertedEntity = (T)entity;
			}
			catch(Exception)
			{
				return false;
			}

			// Only the cast is guarded; exceptions from the specification itself reach the caller.
			return specification.IsSatisfiedBy(convertedEntity);
		}

		#region Generic Extensions

		/// <summary>
		/// The method group binds to ISpecification&lt;T&gt;.IsSatisfiedBy, so the predicate can be
		/// passed to List&lt;T&gt;.FindAll, Exists and similar methods.
		/// </summary>
		public static Predicate<T> ToPredicate<T>(this ISpecification<T> specification)
		{
			return new Predicate<T>(specification.IsSatisfiedBy);
		}

		/// <summary>
		/// Each And, Or and Not call returns a new wrapper object, so a chain such as
		/// a.And(b).Or(c) nests as Or(And(a, b), c).
		/// </summary>
		public static ISpecification<T> And<T>(this ISpecification<T> lhs, ISpecification<T> rhs)
		{
			return new AndSpecification<T>(lhs, rhs);
		}
		public static ISpecification<T> Or<T>(this ISpecification<T> lhs, ISpecification<T> rhs)
		{
			return new OrSpecification<T>(lhs, rhs);
		}
		public static ISpecification<T> Not<T>(this ISpecification<T> specification)
		{
			return new NotSpecification<T>(specification);
		}

		/// <summary>
		/// The right-hand side passes only null entities.
		/// </summary>
		public static ISpecification<T> AndNull<T>(this ISpecification<T> lhs) where T : class
		{
			var rhs = new NullSpecification<T>();

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The reference-type constraint on T is required by NullSpecification&lt;T&gt;.
		/// </summary>
		public static ISpecification<T> AndNotNull<T>(this ISpecification<T> lhs) where T : class
		{
			var rhs = new NullSpecification<T>().Not();

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// Equality uses EqualityComparer&lt;T&gt;.Default, so for strings it is ordinal and
		/// case-sensitive.
		/// </summary>
		public static ISpecification<T> AndEquals<T>(this ISpecification<T> lhs, T target)
		{
			var rhs = new EqualsSpecification<T>(target);

			return new AndSpecification<T>(lhs, rhs);
		}

		public static ISpecification<T> AndNotEquals<T>(this ISpecification<T> lhs, T target)
		{
			var rhs = new EqualsSpecification<T>(target).Not();

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The right-hand side rejects only entities equal to target: with target "a", entity "b"
		/// and null pass and "a" fails; with a null target, every entity passes.
		/// </summary>
		public static ISpecification<T> AndNotEqualsOrNull<T>(this ISpecification<T> lhs, T target) where T : class
		{
			var rhs = new EqualsSpecification<T>(target).Not().Or(new NullSpecification<T>());

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// GreaterThanSpecification compares from the target's side, and the IComparable&lt;T&gt;
		/// constraint comes from that class.
		/// </summary>
		public static ISpecification<T> AndGreaterThan<T>(this ISpecification<T> lhs, T target) where T : IComparable<T>
		{
			var rhs = new GreaterThanSpecification<T>(target);

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// This is built as greater-than Or equals, so the equality half uses Equals through
		/// EqualityComparer&lt;T&gt;.Default, not CompareTo == 0; the two agree for types such as
		/// int whose Equals and CompareTo are consistent.
		/// </summary>
		public static ISpecification<T> AndGreaterThanOrEquals<T>(this ISpecification<T> lhs, T target) where T : IComparable<T>
		{
			var rhs = new GreaterThanSpecification<T>(target).Or(new EqualsSpecification<T>(target));

			return new AndSpecification<T>(lhs, rhs);
		}

		public static ISpecification<T> AndLessThan<T>(this ISpecification<T> lhs, T target) where T : IComparable<T>
		{
			var rhs = new LessThanSpecification<T>(target);

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// This has the same shape as AndGreaterThanOrEquals: target 10 accepts 10 through the
		/// equality half and 7 through LessThanSpecification.
		/// </summary>
		public static ISpecification<T> AndLessThanOrEquals<T>(this ISpecification<T> lhs, T target) where T : IComparable<T>
		{
			var rhs = new LessThanSpecification<T>(target).Or(new EqualsSpecification<T>(target));

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The list is held by reference rather than copied, so later changes to it change the
		/// results, and matching follows the list's own Contains.
		/// </summary>
		public static ISpecification<T> AndContains<T>(this ISpecification<T> lhs, IList<T> list)
		{
			var rhs = new ContainsSpecification<T>(list);

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// A null or empty list makes ContainsSpecification return false for every entity before
		/// Not is applied.
		/// </summary>
		public static ISpecification<T> AndNotContains<T>(this ISpecification<T> lhs, IList<T> list)
		{
			var rhs = new ContainsSpecification<T>(list).Not();

			return new AndSpecification<T>(lhs, rhs);
		}

		#endregion

		#region String / Regex Extensions

		/// <summary>
		/// RegexSpecification rejects null strings, so a null entity never satisfies this
		/// right-hand side.
		/// </summary>
		public static ISpecification<string> AndMatches(this ISpecification<string> lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex);

			return new AndSpecification<string>(lhs, rhs);
		}

		/// <summary>
		/// RegexSpecification returns false for a null string before Not is applied to it.
		/// </summary>
		public static ISpecification<string> AndNotMatches(this ISpecification<string> lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex).Not();

			return new AndSpecification<string>(lhs, rhs);
		}

		/// <summary>
		/// The pattern is compiled into a Regex at this call, so an invalid pattern throws while
		/// the specification is being built.
		/// </summary>
		public static ISpecification<string> AndMatches(this ISpecification<string> lhs, string pattern)
		{
			var rhs = new RegexSpecification(pattern);

			return new AndSpecification<string>(lhs, rhs);
		}

		public static ISpecification<string> AndNotMatches(this ISpecification<string> lhs, string pattern)
		{
			var rhs = new RegexSpecification(pattern).Not();

			return new AndSpecification<string>(lhs, rhs);
		}

		/// <summary>
		/// The right-hand side admits null and any string the regex does not match; a string that
		/// matches fails it.
		/// </summary>
		public static ISpecification<string> AndNotMatchesOrNull(this ISpecification<string> lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex).Not().Or(new NullSpecification<string>());

			return new AndSpecification<string>(lhs, rhs);
		}

		#endregion

		#region Specification Integration Extensions

		/// <summary>
		/// Both bounds are included: min 1 and max 5 accept 1 and 5.
		/// </summary>
		public static ISpecification<T> AndWithinRangeInclusive<T>(this ISpecification<T> lhs, T min, T max) where T : IComparable<T>
		{
			var rhs = new RangeInclusiveSpecification<T>(min, max);

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The closed range is negated, so with min 1 and max 5 only values strictly outside, such
		/// as 0 or 6, are left.
		/// </summary>
		public static ISpecification<T> AndNotWithinRangeInclusive<T>(this ISpecification<T> lhs, T min, T max) where T : IComparable<T>
		{
			var rhs = new RangeInclusiveSpecification<T>(min, max).Not();

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The bounds are excluded: for ints, min 1 and max 5 accept 2 to 4.
		/// </summary>
		public static ISpecification<T> AndWithinRangeExclusive<T>(this ISpecification<T> lhs, T min, T max) where T : IComparable<T>
		{
			var rhs = new RangeExclusiveSpecification<T>(min, max);

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// The open range is negated, so with min 1 and max 5 the bounds 1 and 5 and everything
		/// outside them are left.
		/// </summary>
		public static ISpecification<T> AndNotWithinRangeExclusive<T>(this ISpecification<T> lhs, T min, T max) where T : IComparable<T>
		{
			var rhs = new RangeExclusiveSpecification<T>(min, max).Not();

			return new AndSpecification<T>(lhs, rhs);
		}

		#endregion

		#region Other Boolean Specification Integration Extensions

		/// <summary>
		/// TrueSpecification&lt;T&gt; passes every entity, so the right-hand side never rejects
		/// anything.
		/// </summary>
		public static ISpecification<T> AndTrue<T>(this ISpecification<T> lhs)
		{
			var rhs = new TrueSpecification<T>();

			return new AndSpecification<T>(lhs, rhs);
		}

		/// <summary>
		/// FalseSpecification&lt;T&gt; rejects every entity, so the right-hand side always fails.
		/// </summary>
		public static ISpecification<T> AndFalse<T>(this ISpecification<T> lhs)
		{
			var rhs = new FalseSpecification<T>();

			return new AndSpecification<T>(lhs, rhs);
		}

		#endregion

		#region Untyped Extensions
		#region Untyped Boolean operators

		/// <summary>
		/// The predicate binds to the untyped IsSatisfiedBy(object) of whatever implementation is
		/// passed in.
		/// </summary>
		public static Predicate<object> ToPredicate(this ISpecification specification)
		{
			return new Predicate<object>(specification.IsSatisfiedBy);
		}

		/// <summary>
		/// These untyped operators build AndSpecification, OrSpecification and NotSpecification
		/// over ISpecification, separately from the generic operators.
		/// </summary>
		public static ISpecification And(this ISpecification lhs, ISpecification rhs)
		{
			return new AndSpecification(lhs, rhs);
		}
		public static ISpecification Or(this ISpecification lhs, ISpecification rhs)
		{
			return new OrSpecification(lhs, rhs);
		}
		public static ISpecification Not(this ISpecification specification)
		{
			return new NotSpecification(specification);
		}

		#endregion

		#region Untyped Generic Specification Integration Extensions

		/// <summary>
		/// NullSpecification&lt;object&gt; returns true only for null.
		/// </summary>
		public static ISpecification AndNull(this ISpecification lhs)
		{
			var rhs = new NullSpecification<object>();

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotNull(this ISpecification lhs)
		{
			var rhs = new NullSpecification<object>().Not();

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// Unlike the untyped EqualsSpecification class, EqualsSpecification&lt;object&gt; does no
		/// type conversion: target boxed int 5 does not equal entity boxed long 5, because
		/// Int32.Equals(object) needs another Int32.
		/// </summary>
		public static ISpecification AndEquals(this ISpecification lhs, object target)
		{
			var rhs = new EqualsSpecification<object>(target);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotEquals(this ISpecification lhs, object target)
		{
			var rhs = new EqualsSpecification<object>(target).Not();

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// The rule is the same as in the generic form: only entities equal to target are rejected,
		/// and a null target rejects none.
		/// </summary>
		public static ISpecification AndNotEqualsOrNull(this ISpecification lhs, object target)
		{
			var rhs = new EqualsSpecification<object>(target).Not().Or(new NullSpecification<object>());

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// The target goes into the converting GreaterThanSpecification, which changes it to each
		/// entity's runtime type when evaluated: target 10 against entity 12.5 compares 12.5 with
		/// 10.0.
		/// </summary>
		public static ISpecification AndGreaterThan(this ISpecification lhs, IComparable target)
		{
			var rhs = new GreaterThanSpecification(target);

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// Only the greater-than half converts the target; the equality half needs matching runtime
		/// types, so target int 10 with entity long 10 is neither greater nor equal.
		/// </summary>
		public static ISpecification AndGreaterThanOrEquals(this ISpecification lhs, IComparable target)
		{
			var rhs = new GreaterThanSpecification(target).Or(new EqualsSpecification<object>(target));

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// Target is converted to each entity's type when the specification is evaluated, and a
		/// target that cannot be converted makes the comparison false.
		/// </summary>
		public static ISpecification AndLessThan(this ISpecification lhs, IComparable target)
		{
			var rhs = new LessThanSpecification(target);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndLessThanOrEquals(this ISpecification lhs, IComparable target)
		{
			var rhs = new LessThanSpecification(target).Or(new EqualsSpecification<object>(target));

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// Boxed values in the list compare by Equals, so a stored int 3 matches entity int 3 but
		/// not long 3.
		/// </summary>
		public static ISpecification AndContains(this ISpecification lhs, IList<object> list)
		{
			var rhs = new ContainsSpecification<object>(list);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotContains(this ISpecification lhs, IList<object> list)
		{
			var rhs = new ContainsSpecification<object>(list).Not();

			return new AndSpecification(lhs, rhs);
		}

		#endregion

		#region Untyped String / Regex Extensions

		/// <summary>
		/// RegexSpecification's object overload converts an entity to a string before matching, so
		/// int 42 is tested as "42".
		/// </summary>
		public static ISpecification AndMatches(this ISpecification lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotMatches(this ISpecification lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex).Not();

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// The pattern is compiled at this call, so an invalid pattern throws immediately.
		/// </summary>
		public static ISpecification AndMatches(this ISpecification lhs, string pattern)
		{
			var rhs = new RegexSpecification(pattern);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotMatches(this ISpecification lhs, string pattern)
		{
			var rhs = new RegexSpecification(pattern).Not();

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotMatchesOrNull(this ISpecification lhs, Regex regex)
		{
			var rhs = new RegexSpecification(regex).Not().Or(new NullSpecification<object>());

			return new AndSpecification(lhs, rhs);
		}

		#endregion

		#region Untyped Specification Integration Extensions

		/// <summary>
		/// min and max are kept as given and converted to each entity's runtime type when
		/// evaluated, so min 1 and max 5 also bound a double entity such as 2.5.
		/// </summary>
		public static ISpecification AndWithinRangeInclusive(this ISpecification lhs, IComparable min, IComparable max)
		{
			var rhs = new RangeInclusiveSpecification(min, max);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotWithinRangeInclusive(this ISpecification lhs, IComparable min, IComparable max)
		{
			var rhs = new RangeInclusiveSpecification(min, max).Not();

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndWithinRangeExclusive(this ISpecification lhs, IComparable min, IComparable max)
		{
			var rhs = new RangeExclusiveSpecification(min, max);

			return new AndSpecification(lhs, rhs);
		}

		public static ISpecification AndNotWithinRangeExclusive(this ISpecification lhs, IComparable min, IComparable max)
		{
			var rhs = new RangeExclusiveSpecification(min, max).Not();

			return new AndSpecification(lhs, rhs);
		}

		#endregion

		#region Untyped Other Boolean Specification Integration Extensions

		/// <summary>
		/// TrueSpecification&lt;object&gt; returns true for any object, null included.
		/// </summary>
		public static ISpecification AndTrue(this ISpecification lhs)
		{
			var rhs = new TrueSpecification<object>();

			return new AndSpecification(lhs, rhs);
		}

		/// <summary>
		/// FalseSpecification&lt;object&gt; returns false for any object.
		/// </summary>
		public static ISpecification AndFalse(this ISpecification lhs)
		{
			var rhs = new FalseSpecification<object>();

			return new AndSpecification(lhs, rhs);
		}

		#endregion
		#endregion

		#region Enumerable Extensions

		/// <summary>
		/// Folds left starting from the given specification: s with [a, b] becomes And(And(s, a),
		/// b), and an empty list returns s itself.
		/// </summary>
		public static ISpecification<T> AndAll<T>(this ISpecification<T> specification, IEnumerable<ISpecification<T>> list)
		{
			return list.Aggregate<ISpecification<T>, ISpecification<T>>(specification, (current, spec) => current.And(spec));
		}

		/// <summary>
		/// The same fold with Or: s with [a, b] becomes Or(Or(s, a), b), and an empty list returns
		/// s.
		/// </summary>
		public static ISpecification<T> OrAny<T>(this ISpecification<T> specification, IEnumerable<ISpecification<T>> list)
		{
			return list.Aggregate<ISpecification<T>, ISpecification<T>>(specification, (current, spec) => current.Or(spec));
		}

		/// <summary>
		/// Count() walks the sequence once and Aggregate walks it again, so a lazily generated list
		/// is produced twice; a single element is returned as it is.
		/// </summary>
		public static ISpecification<T> AllSatisfied<T>(this IEnumerable<ISpecification<T>> list)
		{
			// An empty list yields TrueSpecification<T>, which passes every entity.
			if(list.Count() == 0)
			{
				return new TrueSpecification<T>();
			}

			// Aggregate without a seed starts from the first element: [a, b, c] becomes And(And(a,
			// b), c).
			return list.Aggregate((current, spec) => current.And(spec));
		}

		public static ISpecification<T> AnySatisfied<T>(this IEnumerable<ISpecification<T>> list)
		{
			if(list.Count() == 0)
			{
				// An empty list yields TrueSpecification<T> here as well, so every entity passes.
				return new TrueSpecification<T>();
			}
			// [a, b, c] becomes Or(Or(a, b), c).
			return list.Aggregate((current, spec) => current.Or(spec));
		}

		#endregion

	}
}
