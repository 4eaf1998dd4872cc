namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Contains classes that represent the server-side statistics alerts.
    /// </summary>
    sealed class NamespaceDoc
    { }
}
