/*
 * Try-pattern lookup of a help context value by its key.
 */
namespace PELMEDEX.Documentation
{
    public interface IProvideHelpContext
    {
        bool TryGetContext(string key, out string value);
    }
}
