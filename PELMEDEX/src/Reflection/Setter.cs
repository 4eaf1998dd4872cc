namespace PELMEDEX.Reflection
{
    /// <summary>
    /// Writes a value to a member of the given instance.
    /// </summary>
    public delegate void Setter(object instance, object value);
}
