namespace PELMEDEX.IceLib.Configuration.Feedback
{
    /// <summary>
    /// This is a namespace/assembly documentation class.
    /// </summary>
    internal sealed class NamespaceDoc { }
}
