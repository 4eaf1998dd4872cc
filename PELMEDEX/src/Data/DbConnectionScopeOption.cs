/*
 * How a connection scope joins an existing one, starts a new one, or suppresses any.
 */
namespace PELMEDEX.Data
{
    public enum DbConnectionScopeOption
    {
        Required = 0,
        RequiresNew = 1,
        Suppress = 2
    }
}
