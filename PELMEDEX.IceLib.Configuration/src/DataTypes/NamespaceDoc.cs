/*
 * Holds one empty internal sealed class, with no members or behavior.
 */
namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Internal and sealed, so code outside this assembly can't use it and no class can derive from
    /// it.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
