/*
 * Writes a version-1 request to start screen recording for one user, sent as the version followed
 * by the user id.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class ClientStartScreenRecordingRequest
    {
        public int version = 1;
        public string userId = string.Empty;

        internal ClientStartScreenRecordingRequest(string p_userId)
        {
            userId = p_userId;
        }

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version);
            writer.Write(userId);
        }
    }
}
