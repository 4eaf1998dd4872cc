namespace PELMEDEX
{
    /// <summary>
    /// Generic interface to supply utility methods for breaking lists and arrays into equal size chunks.
    /// </summary>
    /// <typeparam name="TEntry"></typeparam>
    public interface IBatchable<TEntry>
    {
    }
}
