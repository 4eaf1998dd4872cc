using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("StandInServer")]
[assembly: InternalsVisibleTo("PELMEDEX.Tests")]

namespace PELMEDEX.IceLib.Data
{
    /// <exclude/>
    /// <summary>
    /// Defines the namespace documentation
    /// </summary>
    sealed class NamespaceDoc
    {
    }
}
namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <exclude/>
    /// <summary>
    /// Defines the namespace documentation
    /// </summary>
    sealed class NamespaceDoc
    {
    }
}
