/*
 * Combines functions into a new delegate in which the inner functions run first and their results
 * feed f. Nothing runs until the returned delegate is called.
 */
using System.Linq.Expressions;

namespace PELMEDEX
{
    public static class Functional
    {
        #region Compose

        public static Function<T1, TResult> Compose<T1, T2, TResult>(Function<T2, TResult> f, Function<T1, T2> g)
        {
            return (T1 x) => f(g(x));
        }

        public static Function<T1, T2, TResult> Compose<T1, T2, T3, TResult>(Function<T3, TResult> f, Function<T1, T2, T3> g)
        {
            return (T1 x, T2 y) => f(g(x, y));
        }

        /// <summary>
        /// Both g and h receive the same x: with g = x+1, h = x*2 and f = a+b, an input of 1 gives
        /// 2 + 2 = 4.
        /// </summary>
        public static Function<T1, TResult> Compose<T1, T2, T3, TResult>(Function<T2, T3, TResult> f, Function<T1, T2> g, Function<T1, T3> h)
        {
            return (T1 x) => f(g(x), h(x));
        }

        /// <summary>
        /// Each input goes to its own inner function, x to g and y to h.
        /// </summary>
        public static Function<T1, T2, TResult> Compose<T1, T2, T3, T4, TResult>(Function<T3, T4, TResult> f, Function<T1, T3> g, Function<T2, T4> h)
        {
            return (T1 x, T2 y) => f(g(x), h(y));
        }

        #endregion
    }
}
