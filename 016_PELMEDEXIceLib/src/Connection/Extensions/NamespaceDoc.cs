namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// This empty type carries no behaviour.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
