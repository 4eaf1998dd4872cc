/*
 * Abstract base for request messages that adds no members of its own.
 */
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal abstract class Request : ThinBridgeCompatibleMessage
	{

	}
}
