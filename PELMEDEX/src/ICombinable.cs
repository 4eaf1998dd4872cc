namespace PELMEDEX
{

    /// <summary>
    /// Generic interface to supply utility methods for ...
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICombinable<T>
    {
        /// <summary>
        /// Gets a value indicating whether this instance can combine.
        /// </summary>
        /// <value><c>true</c> if this instance can combine; otherwise, <c>false</c>.</value>
        bool CanCombine { get; }

        /// <summary>
        /// Determines whether this instance and the specified batch exceeds the specified batch size.
        /// </summary>
        /// <param name="batchSize">Size of the batch.</param>
        /// <returns>
        /// 	<c>true</c> if this instance and the specified batch exceeds the specified batch size; otherwise, <c>false</c>.
        /// </returns>
        bool ExceedsBatchSize(int batchSize);

        /// <summary>
        /// Determines whether this instance can combine with the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="batchSize">Size of the batch.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can combine with the specified other; otherwise, <c>false</c>.
        /// </returns>
        bool CanCombineWith(T other, int batchSize);

        /// <summary>
        /// Combines the with.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="batchSize">Size of the batch.</param>
        bool CombineWith(T other, int batchSize);
    }
}
