namespace PELMEDEX.IceLib.Reporting.Interactions.Details
{

    /// <summary>
    /// Contains info about a single interaction, the segments within it, and allows
    /// developers to deconstruct the segments into location/parties/duration/etc.
    /// </summary>
    internal sealed class NamespaceDoc
    { }
}
