using System;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal abstract class ThinBridgeCompatibleMessage : Message
	{
        //since we specialize for ThinBridge, need a common identifier
        public virtual int ThinBridgeMessageId
        {
            get
            {
                // Each request and event must override this; the proxy casts it to Int64 as the
                // message type in the bridge header.
                throw new NotImplementedException("Need to define a ThinBridgeMessageId");
            }
        }
    }
}
