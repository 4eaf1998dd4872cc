namespace PELMEDEX.Patterns
{
    // <summary>
    // Singleton pattern.
    // </summary>
    // <typeparam name="T">The type to use as the singleton.</typeparam>
    public interface ISingleton<T> {
        /// <summary>
        /// Get-only, so the contract never lets callers replace the instance.
        /// </summary>
        T Instance { get; }
    }
}
