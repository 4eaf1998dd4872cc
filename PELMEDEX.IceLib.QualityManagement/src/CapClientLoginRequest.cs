/*
 * Carries a user id in a login message and writes version, user id, then a session id that stays 0
 * unless set.
 */
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class CapClientLoginRequest
    {
        public int version = 2;
        public string userId = string.Empty;
        public int sessionId = 0;

        internal CapClientLoginRequest(string p_userId)
        {
            userId = p_userId;
        }

        internal void serialize(NotifierWriter writer)
        {
            // The fields carry no names, so they go out in exactly this order.
            writer.Write(version).Write(userId).Write(sessionId);
        }
    }
}
