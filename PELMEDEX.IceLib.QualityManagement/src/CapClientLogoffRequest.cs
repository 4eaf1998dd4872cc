/*
 * Writes a logoff message for a user: version 2, the user id, then a session id that stays 0
 * unless a caller sets it.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class CapClientLogoffRequest
    {
        private int version = 2;

        private string userId;
        public int sessionId = 0;

        internal CapClientLogoffRequest(string p_userId)
        {
            userId = p_userId;
        }

        internal void serialize(NotifierWriter writer)
        {
            writer.Write(version).Write(userId).Write(sessionId);
        }
    }
}
