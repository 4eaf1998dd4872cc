/*
 * Marks an object that exposes a name, read through a getter only.
 */
namespace PELMEDEX.Configuration
{
    public interface IObjectWithName
    {
        string Name { get; }
    }
}
