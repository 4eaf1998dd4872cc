namespace PELMEDEX.IceLib.UnifiedMessaging
{
    /// <summary>
    /// Declares no members and no behaviour.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
