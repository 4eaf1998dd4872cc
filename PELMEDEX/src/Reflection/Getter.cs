/*
 * Reads a member value from the given instance, returned as object.
 */
namespace PELMEDEX.Reflection
{
    public delegate object Getter(object instance);
}
