namespace PELMEDEX.Reflection
{
    /// <summary>
    /// Creates an object from an array of arguments, returned as object.
    /// </summary>
    public delegate object Instantiator(object[] args);
}
