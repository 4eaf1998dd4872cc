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
	/// Reply to the validate request, with one validated entry per returned item.
	/// </summary>
	internal class StatisticParameterValuesValidateResponse : Response
	{
		protected List<ValidatedParameterValue> _ValidatedValues = new List<ValidatedParameterValue>();

		/// <summary>
		/// Gets or sets the validated values&#46;
		/// </summary>
		public List<ValidatedParameterValue> ValidatedValues
		{
			get { return _ValidatedValues;  }
			set { _ValidatedValues = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesValidate; }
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

			writer.Write(_ValidatedValues.Count);
			for(int cur = 0; cur < _ValidatedValues.Count; cur++)
			{
				ValidatedParameterValue obj = (ValidatedParameterValue) _ValidatedValues[cur];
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

		internal StatisticParameterValuesValidateResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An error response has no list after the header. ValidatedValues then stays at its
			// initial empty list.
			if (this.Error.IsInError)
				return this;

			// The count precedes the items. Zero yields an empty list.
			int validatedValuesCount = reader.ReadInt32();
			List<ValidatedParameterValue> localValidatedValues = new List<ValidatedParameterValue>();
			for(int cur = 0; cur < validatedValuesCount; cur++)
			{
				ValidatedParameterValue obj = new ValidatedParameterValue();
				obj.ReadFrom(session, reader);
				localValidatedValues.Add(obj);
			}
			ValidatedValues = localValidatedValues;

			return this;
		}
	}
}
