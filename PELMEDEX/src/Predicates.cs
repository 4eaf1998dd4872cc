using System;

namespace PELMEDEX
{
    /// <summary>
    /// Provides commonly used predicates for generic expressions of the form f(item) => needsToBeRemoved, like RemoveAll.
    /// See Predicate&lt;T&gt; for more information.
    /// </summary>
    public static class Predicates
    {
        /// <summary>
        /// A predicate that is true if T is null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static Predicate<T> IsNull<T>() where T : class
        {
            // This only works for reference types, which the class constraint enforces.
            return (T obj) => obj == null;
        }

        /// <summary>
        /// A predicate that is true if T is not null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static Predicate<T> NotNull<T>() where T : class
        {
            return (T obj) => obj != null;
        }

        /// <summary>
        /// A predicate that is true if bool is true (i.e. itself);
        /// </summary>
        public static Predicate<bool> IsTrue()
        {
            return (bool val) => val;
        }

        /// <summary>
        /// A predicate that is true if bool is false (i.e. !obj);
        /// </summary>
        /// <returns></returns>
        public static Predicate<bool> IsFalse()
        {
            return (bool val) => !val;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is within the supplied range, inclusively.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static Predicate<T> InRangeInclusive<T>(T min, T max) where T : IComparable
        {
            // Both ends are inclusive. For the range 1..5, both 1 and 5 are true, and 0 and 6 are
            // false.
            return (T num) => !(num.CompareTo(min) < 0 || num.CompareTo(max) > 0);
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is within the supplied range, exclusively.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static Predicate<T> InRangeExclusive<T>(T min, T max) where T : IComparable
        {
            // Both ends are exclusive. For the range 1..5, only 2, 3 and 4 are true.
            return (T left) => !(left.CompareTo(min) <= 0 || left.CompareTo(max) >= 0);
        }
        
        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is greater than the supplied right.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="right"></param>
        /// <remarks>Greater than for strings with no right parameter and no context for culture
        /// means the comparison function is the same as typically used for .Net collections.</remarks>
        public static Predicate<T> GreaterThan<T>(T right) where T : IComparable
        {
            // CompareTo is called on the tested item, so a null item throws
            // NullReferenceException.
            return (T left) => left.CompareTo(right) > 0;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is greater than or equal to the supplied right.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="right"></param>
        /// <returns></returns>
        /// <remarks>Greater than or equal for strings with no right parameter and no context for culture
        /// means the comparison function is the same as typically used for .Net collections.</remarks>
        public static Predicate<T> GreaterThanOrEqual<T>(T right) where T : IComparable
        {
            return (T left) => left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is less than the supplied right.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="right"></param>
        /// <returns></returns>
        /// <remarks>Less than for strings with no right parameter and no context for culture
        /// means the comparison function is the same as typically used for .Net collections.</remarks>
        public static Predicate<T> LessThan<T>(T right) where T : IComparable
        {
            return (T left) => left.CompareTo(right) < 0;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is less than or equal to the supplied right.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="right"></param>
        /// <returns></returns>
        /// <remarks>Less than or equal for strings with no right parameter and no context for culture
        /// means the comparison function is the same as typically used for .Net collections.</remarks>
        public static Predicate<T> LessThanOrEqual<T>(T right) where T : IComparable
        {
            return (T left) => left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is equal to the supplied right.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="right"></param>
        /// <returns></returns>
        public static Predicate<T> Equals<T>(T right) where T : IComparable
        {
            // Equality here comes from CompareTo returning 0, not from Equals. Types whose
            // ordering and equality disagree can give different answers.
            return (T left) => left.CompareTo(right) == 0;
        }

        /// <summary>
        /// A predicate creator that produces a specific predicate that indiciates whether
        /// the object is equal to any of the supplied right values.
        /// </summary>
        /// <typeparam name="T">Any comparable type (object must have finite set of values).</typeparam>
        /// <param name="values">The values to compare to the left.</param>
        /// <returns>True if left == right.</returns>
        public static Predicate<T> EqualsAny<T>(params T[] values) where T : IComparable
        {
            // The values array is captured, not copied, so later changes to it affect the
            // predicate. A null array throws when the predicate is called.
            return (T left) =>
            {
                // The scan is linear and stops at the first match. An empty set of values always
                // gives false.
                for (int i = 0; i < values.Length; i++)
                    if (left.CompareTo(values[i]) == 0)
                        return true;
                return false;
            };
        }
    }
}
