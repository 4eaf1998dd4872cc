/*
 * Holds and writes the result of a delete request as version, result code, request id, error
 * number and optional error message.
 */
using System;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class DeleteScreenRecordingResponse
    {
        /// <summary>
        /// Numbering starts at 1, so the written codes run 1 to 4 and None is written as 1, not 0.
        /// </summary>
        public enum EResult
        {
            None = 1,
            Success,
            Failure,
            NotFound,
        }

        public int version = 1;
        public EResult result = EResult.None;
        public Guid requestId = Guid.Empty;
        public int errorNum;
        public Exception error;

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version)
                .Write((int)result)
                .Write(requestId)
                .Write(errorNum)
                .Write(error);
        }
    }
}
