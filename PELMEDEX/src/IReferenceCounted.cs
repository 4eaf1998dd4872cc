namespace PELMEDEX
{
    /// <summary>
    /// Generic interface to supply utility methods for ...
    /// </summary>
    public interface IReferenceCounted
    {
        int IncrementReferenceCount();

        int DecrementReferenceCount();
    }
}
