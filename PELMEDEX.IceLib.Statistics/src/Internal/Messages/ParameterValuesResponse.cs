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
	/// Reply to the parameter values request with the same message id. It carries one counted list
	/// of value items.
	/// </summary>
	internal class ParameterValuesResponse : Response
	{
		protected List<ParameterValueQueryItem> _ParameterValues = new List<ParameterValueQueryItem>();

		/// <summary>
		/// Gets or sets the parameter values&#46;
		/// </summary>
		public List<ParameterValueQueryItem> ParameterValues
		{
			get { return _ParameterValues;  }
			set { _ParameterValues = value;  }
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

			writer.Write(_ParameterValues.Count);
			for(int cur = 0; cur < _ParameterValues.Count; cur++)
			{
				ParameterValueQueryItem obj = (ParameterValueQueryItem) _ParameterValues[cur];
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

		internal ParameterValuesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// On an error the list is not read, so ParameterValues keeps its initial empty list.
			if (this.Error.IsInError)
				return this;

			// The count read here decides how many items follow. A count that does not match the
			// stream misaligns everything after it.
			int parameterValuesCount = reader.ReadInt32();
			List<ParameterValueQueryItem> localParameterValues = new List<ParameterValueQueryItem>();
			for(int cur = 0; cur < parameterValuesCount; cur++)
			{
				ParameterValueQueryItem obj = new ParameterValueQueryItem();
				obj.ReadFrom(session, reader);
				localParameterValues.Add(obj);
			}
			ParameterValues = localParameterValues;

			return this;
		}
	}
}
