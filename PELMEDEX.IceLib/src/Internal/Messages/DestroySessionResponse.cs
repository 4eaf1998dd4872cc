using System.IO;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
    /// <summary>
    /// The response to a request to destroy the session.
    /// </summary>
    internal class DestroySessionResponse : Response
    {
        /// <summary>
        /// Writes the message to the Network stream.
        /// </summary>
        /// <param name="session">The session to use when writing this message.</param>
        /// <param name="writer">Stream to write the message to.</param>
        /// <returns>True if the message was successfully sent, False if not. An exception 
        /// will be thrown if the message cannot be sent.</returns>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // No payload beyond the base Response, which also carries any error.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Must match DestroySessionRequest's id of 2 so the pair correlates.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return 2; }
        }

        /// <summary>
        /// Reads the message from the network stream.
        /// </summary>
        /// <param name="session">The session to use when reading this message.</param>
        /// <param name="reader">Stream to read the message from.</param>
        /// <returns>The parsed message.</returns>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);

			return this.ReadFromAfterResponse(session, reader);
        }

		internal DestroySessionResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
            // Both branches return this; the check mirrors the pattern of responses that do read a
            // body after success.
            if (Error.IsInError)
            {
                return this;
            }
			return this;
		}
	}
}
