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
	/// Request that adds and removes value watches in one message. Its wire layout is the watch
	/// list (count, then items), then the remove list (count, then items).
	/// </summary>
	internal class StatisticParameterValuesWatchRequest : Request
	{
		protected List<ParameterValueItem> _ValuesToWatch = new List<ParameterValueItem>();
		protected List<ParameterValueItem> _ValuesToRemove = new List<ParameterValueItem>();

		/// <summary>
		/// Gets or sets the list of parameters to watch&#46;
		/// </summary>
		public List<ParameterValueItem> ValuesToWatch
		{
			get { return _ValuesToWatch;  }
			set { _ValuesToWatch = value;  }
		}

		/// <summary>
		/// Gets or sets the list of parameters to stop watching&#46;
		/// </summary>
		public List<ParameterValueItem> ValuesToRemove
		{
			get { return _ValuesToRemove;  }
			set { _ValuesToRemove = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesWatchReq; }
		}

		/// <summary>
		/// Sends the message to the session and writes it to the writer&#46;
		/// </summary>
		/// <param name="session">The Session&#46;</param>
		/// <param name="writer">The NotifierWriter&#46;</param>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// The base writes the common request header first. If it declines, nothing of this
			// message is written.
			if (!base.SendTo(session, writer))
				return false;

			// Each list is prefixed by its element count. An empty list still writes a zero count
			// so the reader stays aligned.
			writer.Write(_ValuesToWatch.Count);
			for(int cur = 0; cur < _ValuesToWatch.Count; cur++)
			{
				ParameterValueItem obj = (ParameterValueItem) _ValuesToWatch[cur];
				obj.SendTo(session, writer);
			}

			// The remove list always follows the watch list. Reversing the order would make the
			// reader fill the wrong list.
			writer.Write(_ValuesToRemove.Count);
			for(int cur = 0; cur < _ValuesToRemove.Count; cur++)
			{
				ParameterValueItem obj = (ParameterValueItem) _ValuesToRemove[cur];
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

			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// Reads the body after the request header. It must read fields in exactly the order SendTo
		/// writes them.
		/// </summary>
		internal StatisticParameterValuesWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			int valuesToWatchCount = reader.ReadInt32();
			// A new list is built and assigned at the end, replacing any previous contents instead
			// of appending to them.
			List<ParameterValueItem> localValuesToWatch = new List<ParameterValueItem>();
			for(int cur = 0; cur < valuesToWatchCount; cur++)
			{
				ParameterValueItem obj = new ParameterValueItem();
				obj.ReadFrom(session, reader);
				localValuesToWatch.Add(obj);
			}
			ValuesToWatch = localValuesToWatch;

			int valuesToRemoveCount = reader.ReadInt32();
			List<ParameterValueItem> localValuesToRemove = new List<ParameterValueItem>();
			for(int cur = 0; cur < valuesToRemoveCount; cur++)
			{
				ParameterValueItem obj = new ParameterValueItem();
				obj.ReadFrom(session, reader);
				localValuesToRemove.Add(obj);
			}
			ValuesToRemove = localValuesToRemove;

			return this;
		}
	}
}
