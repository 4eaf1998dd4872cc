/*
 * Callback given the items affected by a list change, as an array.
 */
namespace PELMEDEX.Collections
{
    public delegate void ListChangeHandler<T>(T[] o);
}
