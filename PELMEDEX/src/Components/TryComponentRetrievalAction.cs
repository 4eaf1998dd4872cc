/*
 * Try-pattern delegate: returns true and outputs the component when it can be retrieved.
 */
namespace PELMEDEX.Components
{
    public delegate bool TryComponentRetrievalAction<TComponent>(out TComponent component) where TComponent : class;
}
