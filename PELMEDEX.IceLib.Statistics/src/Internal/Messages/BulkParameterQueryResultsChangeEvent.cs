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
	/// Event that batches changes for several queries. After the event header it holds a count,
	/// then that many ParameterQueryResultsChanges bodies with no per-item header.
	/// </summary>
	internal class BulkParameterQueryResultsChangeEvent : Event
	{
		protected List<ParameterQueryResultsChanges> _Changes = new List<ParameterQueryResultsChanges>();

		/// <summary>
		/// Gets or sets the changes
		/// </summary>
		public List<ParameterQueryResultsChanges> Changes
		{
			get { return _Changes;  }
			set { _Changes = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinSessionEventIds.eThinSessionEvt_BulkParameterQueryResultsChange; }
		}

		/// <summary>
		/// Sends the message to the session and writes it to the writer&#46;
		/// </summary>
		/// <param name="session">The Session&#46;</param>
		/// <param name="writer">The NotifierWriter&#46;</param>
		/// <returns>A value indicating success&#46;</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// Only this outer event writes a header. Each element writes only its query and path
			// lists.
			writer.Write(_Changes.Count);
			for(int cur = 0; cur < _Changes.Count; cur++)
			{
				ParameterQueryResultsChanges obj = (ParameterQueryResultsChanges) _Changes[cur];
				obj.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>
		/// Reads the event from the specified reader&#46;
		/// </summary>
		/// <param name="session">The ELM session&#46;</param>
		/// <param name="reader">The NotifierReader&#46;</param>
		/// <returns>The Event read&#46;</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			
			return ReadFromAfterEvent(session, reader);
		}

		internal BulkParameterQueryResultsChangeEvent ReadFromAfterEvent(Session session, NotifierReader reader)
		{
			// Each element is read by ParameterQueryResultsChanges.ReadFrom, which reads no header
			// of its own.
			int changesCount = reader.ReadInt32();
			List<ParameterQueryResultsChanges> localChanges = new List<ParameterQueryResultsChanges>();
			for(int cur = 0; cur < changesCount; cur++)
			{
				ParameterQueryResultsChanges obj = new ParameterQueryResultsChanges();
				obj.ReadFrom(session, reader);
				localChanges.Add(obj);
			}
			Changes = localChanges;

			return this;
		}
	}
}
