namespace PELMEDEX.Reflection
{
    /// <summary>
    /// Reads and writes a property value on a target object, untyped.
    /// </summary>
    public interface IPropertyAccessor
    {
        object Get(object target);

        void Set(object target, object value);
    }
}
