/*
 * Whether an entry may only be added, or may also replace an existing one.
 */
namespace PELMEDEX.Compression.Zip
{
    internal enum AddOrUpdateAction
    {
        AddOnly = 0,
        AddOrUpdate = 1
    }
}
