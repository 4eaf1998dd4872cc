namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <exclude/>
    [System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed class NamespaceDoc
    {
    }
}
