// Disable XML comment warnings since not all elements of IceLib are fleshed out yet
#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
    /// <summary>
    /// Contains the documentation for all namespace elements that do not have a class of their own.
    /// </summary>
    internal sealed class NamespaceDoc
    {
    }
}
