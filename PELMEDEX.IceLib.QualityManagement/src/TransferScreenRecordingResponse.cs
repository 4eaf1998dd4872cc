/*
 * Writes the reply to a transfer request: version 1, the request id as a length-prefixed Guid, an
 * error number and an optional error message.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class TransferScreenRecordingResponse
    {
        public int version = 1;
        public Guid requestId = Guid.Empty;
     
        public int errorNum;
        public Exception error;

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write(requestId)
                .Write(errorNum)
                .Write(error);
        }
    }    
}
