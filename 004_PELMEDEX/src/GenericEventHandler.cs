namespace PELMEDEX
{
    /// <summary>
    /// Callbacks taking one to four typed arguments and returning nothing.
    /// </summary>
    public delegate void GenericEventHandler<T>(T t);
    public delegate void GenericEventHandler<T, U>(T t, U u);
    public delegate void GenericEventHandler<T, U, V>(T t, U u, V v);
    public delegate void GenericEventHandler<T, U, V, W>(T t, U u, V v, W w);
}
