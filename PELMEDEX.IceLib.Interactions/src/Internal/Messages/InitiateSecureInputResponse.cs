using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This is the response that the server sends back to the client
	/// in response to the request to secure an interaction for
	/// secure input.
	/// </summary>
	internal class InitiateSecureInputResponse : Response
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InitiateSecureInput; } }

	    #region Fields

		/// <summary>
		/// The transaction id that is associated with the interaction's
		/// temporary attributes while the interaction is secured for secure
		/// input.
		/// </summary>
		protected string _TransactionId;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetTransactionId;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "TransactionId" in the message.
		/// </summary>
		public string TransactionId
		{
			get { return _TransactionId; }
			set
			{
				_TransactionId = value;
				_InternalUseOnlyHasSetTransactionId = true;
			}
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// The Response header is written first. A false result from the base stops the
			// transaction id from being written.
			if (!base.SendTo(session, writer))
			{
				return false;
			}
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTransactionId, "TransactionId");
			writer.Write(TransactionId);

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			
			return ReadFromAfterResponse(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the Response data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal InitiateSecureInputResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Check if there were any errors.
			if (Error.IsInError)
			{
				return this;
			}

			// This is read only on success. Callers should check Error before using TransactionId.
			TransactionId = reader.ReadString();

			return this;
		}
	}
}
