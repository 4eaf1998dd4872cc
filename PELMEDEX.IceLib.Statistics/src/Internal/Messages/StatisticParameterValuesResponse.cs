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
	/// Reply to the statistic values request. It carries a status, the total number of matches, and
	/// the returned items.
	/// </summary>
	internal class StatisticParameterValuesResponse : Response
	{
		protected int _ResultStatus;
		/// <summary>
		/// The has-set flags make SendTo require ResultStatus and TotalResultsAvailable to be
		/// assigned explicitly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetResultStatus;
		protected int _TotalResultsAvailable;
		protected bool _InternalUseOnlyHasSetTotalResultsAvailable;
		protected List<ParameterValueQueryItem> _QueryResults = new List<ParameterValueQueryItem>();

		/// <summary>
		/// Gets or sets the result status&#46;
		/// </summary>
		public int ResultStatus
		{
			get { return _ResultStatus;  }
			set 
            { 
                _ResultStatus = value;   
				_InternalUseOnlyHasSetResultStatus = true;
            }
		}

		/// <summary>
		/// Gets or sets the Total results available&#46;
		/// </summary>
		public int TotalResultsAvailable
		{
			get { return _TotalResultsAvailable;  }
			set 
            { 
                _TotalResultsAvailable = value;   
				_InternalUseOnlyHasSetTotalResultsAvailable = true;
            }
		}

		/// <summary>
		/// Gets or sets the query results&#46;
		/// </summary>
		public List<ParameterValueQueryItem> QueryResults
		{
			get { return _QueryResults;  }
			set { _QueryResults = value;  }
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

            // ResultStatus and TotalResultsAvailable are written before the list. The reader
            // relies on this order.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultStatus, "ResultStatus");
			writer.Write(ResultStatus);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTotalResultsAvailable, "TotalResultsAvailable");
			writer.Write(TotalResultsAvailable);
			writer.Write(_QueryResults.Count);
			for(int cur = 0; cur < _QueryResults.Count; cur++)
			{
				ParameterValueQueryItem obj = (ParameterValueQueryItem) _QueryResults[cur];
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

		internal StatisticParameterValuesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An error response carries no body, so the fields keep their defaults and their flags
			// stay unset.
			if (this.Error.IsInError)
				return this;

			ResultStatus = reader.ReadInt32();
			// TotalResultsAvailable is read separately from the list count. The two are not
			// checked against each other.
			TotalResultsAvailable = reader.ReadInt32();
			int queryResultsCount = reader.ReadInt32();
			List<ParameterValueQueryItem> localQueryResults = new List<ParameterValueQueryItem>();
			for(int cur = 0; cur < queryResultsCount; cur++)
			{
				ParameterValueQueryItem obj = new ParameterValueQueryItem();
				obj.ReadFrom(session, reader);
				localQueryResults.Add(obj);
			}
			QueryResults = localQueryResults;

			return this;
		}
	}
}
