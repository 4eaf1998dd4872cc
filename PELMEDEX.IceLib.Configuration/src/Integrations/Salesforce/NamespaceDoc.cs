using System;
using PELMEDEX.IceLib.Configuration.Internal;

/// <summary>
/// CTI configuration for Salesforce
/// </summary>
namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
    /// <summary>
    /// This is a namespace/assembly documentation class.
    /// </summary>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    internal sealed class NamespaceDoc { }
}
