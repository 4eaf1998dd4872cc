/*
 * Declares an empty sealed class in the reporting metadata namespace.
 */
namespace PELMEDEX.IceLib.Reporting.Metadata
{
    sealed class NamespaceDoc
    {
    }
}
