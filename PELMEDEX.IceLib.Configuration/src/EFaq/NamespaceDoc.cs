namespace PELMEDEX.IceLib.Configuration.EFaq
{
    /// <summary>
    /// This is a namespace/assembly documentation class.
    /// </summary>
    internal sealed class NamespaceDoc { }
}
