/*
 * Namespace holder for the reporting configuration types.
 */
namespace PELMEDEX.IceLib.Configuration.Reporting
{
    internal sealed class NamespaceDoc
    {

    }
}
