/*
 * Reads a login reply: version, port and a maximum count field as 32-bit integers, then an error
 * number and an optional error.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class CapClientLoginResponse
    {
        public int version;
        public int port;
        public int maxSRecs;
        public int errorNum;
        public Exception error;
        
        internal CapClientLoginResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
            port = reader.ReadInt32();
            maxSRecs = reader.ReadInt32();

            // ReadException first reads a flag and returns null when it is false.
            errorNum = reader.ReadInt32();
            error = reader.ReadException();
        }
    }
}
