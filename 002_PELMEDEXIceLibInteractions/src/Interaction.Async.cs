using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.KnownFormats;
using PELMEDEX.KnownFormats.Interactions;
using PELMEDEX.KnownFormats.Primitives;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    public abstract partial class Interaction
    {
    }
}
