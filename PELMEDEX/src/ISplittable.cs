using System.Collections.Generic;

namespace PELMEDEX
{
    /// <summary>
    /// Generic interface to supply utility methods for ...
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISplittable<T>
    {
        /// <summary>
        /// Gets a value indicating whether this instance can split.
        /// </summary>
        /// <value><c>true</c> if this instance can split; otherwise, <c>false</c>.</value>
        bool CanSplit { get; }

        /// <summary>
        /// Splits this instance by the specified max batch size number if it can.
        /// </summary>
        /// <param name="batchSize">Size of the batch.</param>
        /// <returns></returns>
        IEnumerable<T> Split(int batchSize);
    }
}
