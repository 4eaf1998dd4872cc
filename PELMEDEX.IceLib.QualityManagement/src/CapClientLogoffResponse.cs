/*
 * Reads a logoff reply in order: version, error number, then an error that is null when the flag
 * before it is false.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class CapClientLogoffResponse
    {
        public int version;
        public int errorNum;
        public Exception error;

        internal CapClientLogoffResponse(NotifierReader reader)
        {
            version = reader.ReadInt32();
            errorNum = reader.ReadInt32();
            error = reader.ReadException();
        }
    }
}
