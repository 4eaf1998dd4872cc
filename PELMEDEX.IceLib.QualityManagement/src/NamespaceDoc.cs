using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;

[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// The PELMEDEX.IceLib.QualityManagement namespace (along with its 
    /// children) provides a managed implementation of the
    /// support of Screen Recording.
    /// </summary>
    /// <remarks>
    /// Note: This class is not intended to be used by the client.  It contains
    /// only documentation for the IceLib.QualityManagement namespace.
    /// </remarks>
    internal sealed class NamespaceDoc
    {
        /// <summary>
        /// Defines a new instance of NamespaceDoc.
        /// </summary>
        public NamespaceDoc() { }
    }
}
