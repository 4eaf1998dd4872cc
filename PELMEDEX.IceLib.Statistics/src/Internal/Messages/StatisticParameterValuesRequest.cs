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
	/// Request for parameter values of a statistic type. Its wire order is Type, Filter,
	/// MaximumValuesToReturn, then a counted list of associated values.
	/// </summary>
	internal class StatisticParameterValuesRequest : Request
	{
		protected string _Type;
		/// <summary>
		/// Each scalar has a has-set flag, because null or zero would otherwise be
		/// indistinguishable from never assigned.
		/// </summary>
		protected bool _InternalUseOnlyHasSetType;
		protected string _Filter;
		protected bool _InternalUseOnlyHasSetFilter;
		protected int _MaximumValuesToReturn;
		protected bool _InternalUseOnlyHasSetMaximumValuesToReturn;
		protected List<ParameterValueItem> _AssociatedParameterValues = new List<ParameterValueItem>();

		/// <summary>
		/// Gets or sets the statistic type&#46;
		/// </summary>
		public string Type
		{
			get { return _Type;  }
			set 
            { 
                _Type = value;   
				_InternalUseOnlyHasSetType = true;
            }
		}

		/// <summary>
		/// Gets or sets the filter string&#46;
		/// </summary>
		public string Filter
		{
			get { return _Filter;  }
			set 
            { 
                _Filter = value;   
				_InternalUseOnlyHasSetFilter = true;
            }
		}

		/// <summary>
		/// Gets or sets the maximum values to return&#46;
		/// </summary>
		public int MaximumValuesToReturn
		{
			get { return _MaximumValuesToReturn;  }
			set 
            { 
                _MaximumValuesToReturn = value;   
				_InternalUseOnlyHasSetMaximumValuesToReturn = true;
            }
		}

		/// <summary>
		/// Gets or sets the values&#46;
		/// </summary>
		public List<ParameterValueItem> AssociatedParameterValues
		{
			get { return _AssociatedParameterValues;  }
			set { _AssociatedParameterValues = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_StatisticParameterValuesReq; }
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

            // Each scalar must have been assigned before it is written, even to null or zero.
            // Otherwise the assertion fails.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetType, "Type");
			writer.Write(Type);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFilter, "Filter");
			writer.Write(Filter);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaximumValuesToReturn, "MaximumValuesToReturn");
			writer.Write(MaximumValuesToReturn);
			// The associated values are optional. An empty list writes just a zero count.
			writer.Write(_AssociatedParameterValues.Count);
			for(int cur = 0; cur < _AssociatedParameterValues.Count; cur++)
			{
				ParameterValueItem obj = (ParameterValueItem) _AssociatedParameterValues[cur];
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

		internal StatisticParameterValuesRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// The fields are read in the same order SendTo writes them. Setting them through the
			// properties also marks each one as set.
			Type = reader.ReadString();
			Filter = reader.ReadString();
			MaximumValuesToReturn = reader.ReadInt32();
			int associatedParameterValuesCount = reader.ReadInt32();
			List<ParameterValueItem> localAssociatedParameterValues = new List<ParameterValueItem>();
			for(int cur = 0; cur < associatedParameterValuesCount; cur++)
			{
				ParameterValueItem obj = new ParameterValueItem();
				obj.ReadFrom(session, reader);
				localAssociatedParameterValues.Add(obj);
			}
			AssociatedParameterValues = localAssociatedParameterValues;

			return this;
		}
	}
}
