/*
 * Namespace holder for the recorder configuration types.
 */
namespace PELMEDEX.IceLib.Configuration.Recorder
{
    internal sealed class NamespaceDoc
    {
        
    }
}
