namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Holds the documentation of the namespace.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
