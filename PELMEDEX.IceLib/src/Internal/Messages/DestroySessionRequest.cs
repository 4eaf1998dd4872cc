using System.IO;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
    /// <summary>
    /// Represents a request to destroy a session.
    /// </summary>
    internal class DestroySessionRequest : Request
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
            // No payload: the request is only its base header and message id.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Id 2 is also used by DestroySessionResponse; request and response share an id.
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

			return this.ReadFromAfterRequest(session, reader);
        }

		/// <summary>
		/// Has no body, but is kept so callers can continue parsing after the base Request has been
		/// read.
		/// </summary>
		internal DestroySessionRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			return this;
		}
	}
}
