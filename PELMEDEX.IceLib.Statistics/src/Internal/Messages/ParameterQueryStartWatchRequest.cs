using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary>
	/// Request to start watching the results of a query. Its body is only the serialized query.
	/// </summary>
	internal class ParameterQueryStartWatchRequest : Request
	{
		protected AssociatedParameterQuery _Query;
		protected bool _InternalUseOnlyHasSetQuery;

		/// <summary>
		/// Gets or sets the query&#46;
		/// </summary>
		public AssociatedParameterQuery Query
		{
			get { return _Query;  }
			set 
            { 
                _Query = value;   
				// The flag records that Query was assigned, even if it was assigned null. SendTo
				// asserts this flag before writing.
				_InternalUseOnlyHasSetQuery = true;
            }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_ParameterQueryStartWatch; }
		}

		/// <summary>
		/// Sends the message to the session and writes it to the writer&#46;
		/// </summary>
		/// <param name="session">The Session&#46;</param>
		/// <param name="writer">The NotifierWriter&#46;</param>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

            // Query has no default, so sending without assigning it first fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQuery, "Query");
			Query.SendTo(session, writer);

			return true;
		}

		/// <summary>
		/// Reads the message from the specified reader&#46;
		/// </summary>
		/// <param name="session">The ELM session&#46;</param>
		/// <param name="reader">The NotifierReader&#46;</param>
		/// <returns>The Message read&#46;</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return ReadFromAfterRequest(session, reader);
		}

		internal ParameterQueryStartWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// Assigning through the property also sets the flag, so a read message can be sent
			// again.
			Query = new AssociatedParameterQuery();
			Query.ReadFrom(session, reader);

			return this;
		}
	}
}
