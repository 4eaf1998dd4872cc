/*
 * Instance lifetime: one shared instance, or a new one for each resolve.
 */
namespace PELMEDEX.Components.Internal
{
    internal enum InstanceSharing
    {
        SingleInstance = 0,
        InstancePerResolve = 1
    }
}
