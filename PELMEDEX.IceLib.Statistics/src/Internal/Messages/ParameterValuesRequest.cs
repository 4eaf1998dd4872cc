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
	/// Request for the values of specific parameters. Its body is one counted list of items.
	/// </summary>
	internal class ParameterValuesRequest : Request
	{
		protected List<ParameterValueItem> _Parameters = new List<ParameterValueItem>();

		/// <summary>
		/// Gets or sets the parameters&#46;
		/// </summary>
		public List<ParameterValueItem> Parameters
		{
			get { return _Parameters;  }
			set { _Parameters = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_ParameterValues; }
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

			// The count precedes the items. The reader uses it to know how many items to read.
			writer.Write(_Parameters.Count);
			for(int cur = 0; cur < _Parameters.Count; cur++)
			{
				ParameterValueItem obj = (ParameterValueItem) _Parameters[cur];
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
		/// Reads the counted list and replaces Parameters with a new list.
		/// </summary>
		internal ParameterValuesRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			int parametersCount = reader.ReadInt32();
			List<ParameterValueItem> localParameters = new List<ParameterValueItem>();
			for(int cur = 0; cur < parametersCount; cur++)
			{
				ParameterValueItem obj = new ParameterValueItem();
				obj.ReadFrom(session, reader);
				localParameters.Add(obj);
			}
			Parameters = localParameters;

			return this;
		}
	}
}
