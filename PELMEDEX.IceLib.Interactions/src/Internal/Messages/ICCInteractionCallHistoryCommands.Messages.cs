/*
 * Defines the request and response messages for two call-history operations, watching the history
 * and fetching a slice of it, plus the per-call item that the fetch returns. Each message writes
 * its fields to a NotifierWriter in a fixed order and reads them back from a NotifierReader in
 * that same order, after the base Request or Response part. Every scalar field has a companion
 * flag that its property setter raises, and SendTo passes that flag to AssertFieldSetBeforeWriting
 * before writing the value. Responses skip their body when the base part reports an error, and
 * lists are replaced as a whole on read.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages 
{
	#region HistWatchCallHistory

	/// <summary>
	/// Request whose body is a single boolean saying whether to start the watch, written after the
	/// base request part.
	/// </summary>
	class HistWatchCallHistoryRequest : Request
	{
		public HistWatchCallHistoryRequest()
		{

		}

		protected bool _StartWatch;
		protected bool _InternalUseOnlyHasSetStartWatch = false;
		/// <summary>
		/// The setter also raises the has-set flag, so a value assigned by ReadFromAfterRequest
		/// counts as set. Only the default from construction is unset.
		/// </summary>
		public bool StartWatch {get{return _StartWatch;}set{_StartWatch=value;_InternalUseOnlyHasSetStartWatch=true;}}

		/// <summary>
		/// HistWatchCallHistoryResponse returns this same id, which pairs the two messages.
		/// </summary>
		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_HistWatchCallHistory; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// The base part goes first. If it reports failure, none of this body is written and
			// false is returned.
			if(!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
			writer.Write(StartWatch);
			return true;
		}

		/// <summary>
		/// Mirrors SendTo by reading the base part and then the body. The base read's result is not
		/// checked here.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// Reads only the body, for a reader already past the base part. It returns this so the
		/// call can be chained.
		/// </summary>
		internal HistWatchCallHistoryRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{

			StartWatch = reader.ReadBoolean();
			return this;
		}



	}

	/// <summary>
	/// Acknowledgement with no body of its own: it writes and reads only the base response part.
	/// </summary>
	class HistWatchCallHistoryResponse : Response
	{
		public HistWatchCallHistoryResponse()
		{

		}


		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_HistWatchCallHistory; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		internal HistWatchCallHistoryResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// On an error nothing further is read. Because the body is empty, both branches return
			// the same object.
			if(Error.IsInError) { return this;}

			return this;
		}



	}

#endregion
#region HistGetCallHistory

	/// <summary>
	/// Fetch request holding a time window, int flags and five count limits. They are written in
	/// declaration order: StartTime, EndTime, Flags, MaxItemCount, MaxMissedCount,
	/// MaxConnectedCount, MaxInboundCount, MaxOutboundCount.
	/// </summary>
	class HistGetCallHistoryRequest : Request
	{
		public HistGetCallHistoryRequest()
		{

		}

		protected DateTime _StartTime;
		protected bool _InternalUseOnlyHasSetStartTime = false;
		public DateTime StartTime {get{return _StartTime;}set{_StartTime=value;_InternalUseOnlyHasSetStartTime=true;}}

		protected DateTime _EndTime;
		protected bool _InternalUseOnlyHasSetEndTime = false;
		public DateTime EndTime {get{return _EndTime;}set{_EndTime=value;_InternalUseOnlyHasSetEndTime=true;}}

		protected int _Flags;
		protected bool _InternalUseOnlyHasSetFlags = false;
		public int Flags {get{return _Flags;}set{_Flags=value;_InternalUseOnlyHasSetFlags=true;}}

		protected int _MaxItemCount;
		protected bool _InternalUseOnlyHasSetMaxItemCount = false;
		public int MaxItemCount {get{return _MaxItemCount;}set{_MaxItemCount=value;_InternalUseOnlyHasSetMaxItemCount=true;}}

		protected int _MaxMissedCount;
		protected bool _InternalUseOnlyHasSetMaxMissedCount = false;
		public int MaxMissedCount {get{return _MaxMissedCount;}set{_MaxMissedCount=value;_InternalUseOnlyHasSetMaxMissedCount=true;}}

		protected int _MaxConnectedCount;
		protected bool _InternalUseOnlyHasSetMaxConnectedCount = false;
		public int MaxConnectedCount {get{return _MaxConnectedCount;}set{_MaxConnectedCount=value;_InternalUseOnlyHasSetMaxConnectedCount=true;}}

		protected int _MaxInboundCount;
		protected bool _InternalUseOnlyHasSetMaxInboundCount = false;
		public int MaxInboundCount {get{return _MaxInboundCount;}set{_MaxInboundCount=value;_InternalUseOnlyHasSetMaxInboundCount=true;}}

		protected int _MaxOutboundCount;
		protected bool _InternalUseOnlyHasSetMaxOutboundCount = false;
		public int MaxOutboundCount {get{return _MaxOutboundCount;}set{_MaxOutboundCount=value;_InternalUseOnlyHasSetMaxOutboundCount=true;}}

		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_HistGetCallHistory; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			// Each field is checked against its has-set flag just before it is written. Assigning
			// the default value, such as 0, still counts, because only the setter raises the flag.
			// A caller must therefore assign all eight properties.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartTime, "StartTime");
			// Times go through StreamDateTime with the session, and ReadFromAfterRequest reads
			// them with the same false argument.
			StreamDateTime.Write(session, writer, this.StartTime, false);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEndTime, "EndTime");
			StreamDateTime.Write(session, writer, this.EndTime, false);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFlags, "Flags");
			writer.Write(this.Flags);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaxItemCount, "MaxItemCount");
			writer.Write(this.MaxItemCount);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaxMissedCount, "MaxMissedCount");
			writer.Write(this.MaxMissedCount);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaxConnectedCount, "MaxConnectedCount");
			writer.Write(this.MaxConnectedCount);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaxInboundCount, "MaxInboundCount");
			writer.Write(this.MaxInboundCount);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaxOutboundCount, "MaxOutboundCount");
			writer.Write(this.MaxOutboundCount);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		internal HistGetCallHistoryRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{

			// The order must match SendTo exactly. All six int fields are plain Int32, so swapping
			// two reads would shift values without any error.
			StartTime = StreamDateTime.Read(session, reader, false);
			EndTime = StreamDateTime.Read(session, reader, false);
			Flags = reader.ReadInt32();
			MaxItemCount = reader.ReadInt32();
			MaxMissedCount = reader.ReadInt32();
			MaxConnectedCount = reader.ReadInt32();
			MaxInboundCount = reader.ReadInt32();
			MaxOutboundCount = reader.ReadInt32();
			return this;
		}



	}

	/// <summary>
	/// One history entry: wire id, attribute list, start and end time, and unsigned flags. It
	/// derives from Message rather than Request or Response, so it has no base part and no message
	/// id. It is written only inside HistGetCallHistoryResponse.
	/// </summary>
	class InteractionHistoryItem : Message
	{
		public InteractionHistoryItem()
		{

		}


		protected uint _WireId;
		protected bool _InternalUseOnlyHasSetWireId = false;
		public uint WireId {get{return _WireId;}set{_WireId=value;_InternalUseOnlyHasSetWireId=true;}}

		/// <summary>
		/// The list has no has-set flag and starts empty, so an item with no attributes writes a
		/// count of 0.
		/// </summary>
		protected List< AttributeNameValuePair > _Attributes = new List< AttributeNameValuePair >();
		/// <summary>AttributeNameValuePair_uint32</summary>
		public List< AttributeNameValuePair > Attributes {get{return _Attributes;}set{_Attributes=value;}}

		protected DateTime _StartTime;
		protected bool _InternalUseOnlyHasSetStartTime = false;
		public DateTime StartTime {get{return _StartTime;}set{_StartTime=value;_InternalUseOnlyHasSetStartTime=true;}}

		protected DateTime _EndTime;
		protected bool _InternalUseOnlyHasSetEndTime = false;
		public DateTime EndTime {get{return _EndTime;}set{_EndTime=value;_InternalUseOnlyHasSetEndTime=true;}}

		protected uint _Flags;
		protected bool _InternalUseOnlyHasSetFlags = false;
		public uint Flags {get{return _Flags;}set{_Flags=value;_InternalUseOnlyHasSetFlags=true;}}

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(this.WireId);
			// Writes a count prefix, then each attribute. With 2 attributes the stream holds 2,
			// then both attribute bodies back to back.
			writer.Write(_Attributes.Count);
			for(int iter=0;iter<_Attributes.Count;iter++)
			{
				AttributeNameValuePair value=_Attributes[iter];
				value.SendTo(session, writer);
			}
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartTime, "StartTime");
			StreamDateTime.Write(session, writer, this.StartTime, false);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEndTime, "EndTime");
			StreamDateTime.Write(session, writer, this.EndTime, false);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFlags, "Flags");
			writer.Write(this.Flags);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			WireId = reader.ReadUInt32();
			// The count is read as a signed int. A zero or negative value leaves the loop unrun
			// and yields an empty list.
			int attributeCount = reader.ReadInt32();
			List< AttributeNameValuePair > attributeTempValues = new List< AttributeNameValuePair >();
			for(int iter=0;iter<attributeCount;iter++)
			{
				AttributeNameValuePair value = new AttributeNameValuePair();
				value.ReadFrom(session, reader);
				attributeTempValues.Add(value);
			}
			// Assigns a fresh list, so any attributes held before the read are dropped rather than
			// merged.
			Attributes = attributeTempValues;
			StartTime = StreamDateTime.Read(session, reader, false);
			EndTime = StreamDateTime.Read(session, reader, false);
			Flags = reader.ReadUInt32();
			return this;
		}


	}

	/// <summary>
	/// Result of the fetch: a count-prefixed list of InteractionHistoryItem, each written by its
	/// own SendTo with no base part between items.
	/// </summary>
	class HistGetCallHistoryResponse : Response
	{
		public HistGetCallHistoryResponse()
		{

		}

		protected List< InteractionHistoryItem > _History = new List< InteractionHistoryItem >();
		/// <summary>InteractionHistoryItem</summary>
		public List< InteractionHistoryItem > History {get{return _History;}set{_History=value;}}

		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_HistGetCallHistory; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			// The count goes first so the reader knows how many items follow. For example, 3 items
			// give 3, then three item bodies.
			writer.Write(_History.Count);
			for(int iter=0;iter<_History.Count;iter++)
			{
				InteractionHistoryItem value=_History[iter];
				value.SendTo(session, writer);
			}
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		internal HistGetCallHistoryResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// When the base part carries an error, no count is read. History then keeps what it
			// already held, which is the empty list for a freshly built response.
			if(Error.IsInError) { return this;}

			int historyCount = reader.ReadInt32();
			List< InteractionHistoryItem > historyTempValues = new List< InteractionHistoryItem >();
			for(int iter=0;iter<historyCount;iter++)
			{
				InteractionHistoryItem value = new InteractionHistoryItem();
				value.ReadFrom(session, reader);
				historyTempValues.Add(value);
			}
			// Replaces the list instead of appending to it, so reusing a response object does not
			// accumulate items.
			History = historyTempValues;
			return this;
		}



	}

#endregion
}
