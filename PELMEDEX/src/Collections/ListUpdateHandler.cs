/*
 * Callback for an item replaced in a list, given the old and the new item.
 */
namespace PELMEDEX.Collections
{
    public delegate void ListUpdateHandler<T>(T oldItem, T newItem);
}
