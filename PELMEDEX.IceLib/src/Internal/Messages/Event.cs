/*
 * Abstract base for event messages that adds no members of its own.
 */
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal abstract class Event : ThinBridgeCompatibleMessage
	{

	}
}
