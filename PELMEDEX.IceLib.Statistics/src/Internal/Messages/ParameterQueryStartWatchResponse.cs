using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary>
	/// Reply to the start-watch request. On success it carries the query's current result paths.
	/// </summary>
	internal class ParameterQueryStartWatchResponse : Response
	{
		protected List<AssociatedParameterValuePath> _QueryResults = new List<AssociatedParameterValuePath>();

		/// <summary>
		/// Gets or sets the query results&#46;
		/// </summary>
		public List<AssociatedParameterValuePath> QueryResults
		{
			get { return _QueryResults;  }
			set { _QueryResults = value;  }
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

			writer.Write(_QueryResults.Count);
			for(int cur = 0; cur < _QueryResults.Count; cur++)
			{
				AssociatedParameterValuePath obj = (AssociatedParameterValuePath) _QueryResults[cur];
				obj.SendTo(session, writer);
			}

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
			
			return ReadFromAfterResponse(session, reader);
		}

		internal ParameterQueryStartWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An error response has no result list after the header. Reading one here would
			// consume bytes from the next message.
			if (this.Error.IsInError)
				return this;

			// The count comes from the stream. Zero yields an empty list, and a negative count
			// also yields an empty list because the loop never runs.
			int queryResultsCount = reader.ReadInt32();
			List<AssociatedParameterValuePath> localQueryResults = new List<AssociatedParameterValuePath>();
			for(int cur = 0; cur < queryResultsCount; cur++)
			{
				AssociatedParameterValuePath obj = new AssociatedParameterValuePath();
				obj.ReadFrom(session, reader);
				localQueryResults.Add(obj);
			}
			QueryResults = localQueryResults;

			return this;
		}
	}
}
