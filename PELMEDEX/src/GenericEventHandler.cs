/*
 * Declares seven void delegate types that share one name and differ only in how many type
 * parameters they take, so a caller picks the one matching its argument count.
 */
namespace PELMEDEX
{
    /// <summary>
    /// Callbacks taking one to seven typed arguments and returning nothing.
    /// </summary>
    public delegate void GenericEventHandler<T>(T t);
    /// <summary>
    /// Each argument has its own type parameter, so GenericEventHandler&lt;string, int&gt; takes a
    /// string and then an int.
    /// </summary>
    public delegate void GenericEventHandler<T, U>(T t, U u);
    public delegate void GenericEventHandler<T, U, V>(T t, U u, V v);
    public delegate void GenericEventHandler<T, U, V, W>(T t, U u, V v, W w);
    public delegate void GenericEventHandler<T, U, V, W, X>(T t, U u, V v, W w, X x);
    public delegate void GenericEventHandler<T, U, V, W, X, Y>(T t, U u, V v, W w, X x, Y y);
    public delegate void GenericEventHandler<T, U, V, W, X, Y, Z>(T t, U u, V v, W w, X x, Y y, Z z);
}
