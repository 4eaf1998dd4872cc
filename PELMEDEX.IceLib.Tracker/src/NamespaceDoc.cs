/*
 * Declares an empty, sealed, non-public class in this namespace; it has no members.
 */
namespace PELMEDEX.IceLib.Tracker
{
    sealed class NamespaceDoc
    {

    }

}
