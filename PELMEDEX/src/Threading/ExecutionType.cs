/*
 * How work goes to a synchronization context: Post queues it asynchronously, Send waits for it.
 */
namespace PELMEDEX.Threading
{
    internal enum ExecutionType
    {
        Post = 0,
        Send = 1
    }
}
