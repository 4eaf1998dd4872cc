/*
 * Declares generic delegates that return TResult and take zero to four arguments, with one type
 * parameter per argument.
 */
namespace PELMEDEX
{
    public delegate TResult Function<TResult>();
    public delegate TResult Function<T, TResult>(T arg);
    public delegate TResult Function<T1, T2, TResult>(T1 arg1, T2 arg2);
    public delegate TResult Function<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);
    public delegate TResult Function<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

}
