/*
 * Reply to the start request; it reports the same message id and carries a list of
 * AssistanceRequestItem entries. SendTo writes the Response fields, then an Int32 count and each
 * item. ReadFrom reads the Response fields and reads the count and the items only when Error
 * reports no failure.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class StartWatchAgentAssistanceListResponse : Response
	{
		/// <summary>
		/// Left untouched when a failed response is read, so it stays empty on a freshly created
		/// instance. A null value makes SendTo throw on Count.
		/// </summary>
		protected List<AssistanceRequestItem> _AssistanceRequests = new List<AssistanceRequestItem>();
		public List<AssistanceRequestItem> AssistanceRequests
		{
			get
			{
				return _AssistanceRequests;
			}
			set
			{
				_AssistanceRequests = value;
			}
		}
		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceList;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			// Writing variableLengthList
			writer.Write( _AssistanceRequests.Count );
			for ( int _AssistanceRequests_iIterator = 0 ; _AssistanceRequests_iIterator < _AssistanceRequests.Count ; _AssistanceRequests_iIterator++ )
			{
   				AssistanceRequestItem _AssistanceRequests_NonPrimitivevariableLengthList_Item = _AssistanceRequests[ _AssistanceRequests_iIterator ];
  				_AssistanceRequests_NonPrimitivevariableLengthList_Item.SendTo( session, writer );
			}
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse( session, reader );
		}
		
		internal StartWatchAgentAssistanceListResponse ReadFromAfterResponse( Session session, NotifierReader reader )
		{
			// On error, nothing more is read. The reader stays just after the Response fields, and
			// AssistanceRequests keeps its previous contents.
			if ( Error.IsInError )
			{
				return this;
			}
			// For example, a count of 3 builds three items, each reading its own fields. A count
			// of 0 or less gives an empty list, which replaces the old one.
			int _AssistanceRequests_iCount = reader.ReadInt32();
			List<AssistanceRequestItem> _AssistanceRequests_NonPrimitiveList = new List<AssistanceRequestItem>();
			for ( int _iIterator = 0 ; _iIterator < _AssistanceRequests_iCount ; _iIterator++ )
			{
   				AssistanceRequestItem _AssistanceRequests_NonPrimitive_Item = new AssistanceRequestItem();
   				_AssistanceRequests_NonPrimitive_Item.ReadFrom(session, reader);
   				_AssistanceRequests_NonPrimitiveList.Add( _AssistanceRequests_NonPrimitive_Item );
			}
			AssistanceRequests = _AssistanceRequests_NonPrimitiveList;
			
			return this;
		}

	}
}
