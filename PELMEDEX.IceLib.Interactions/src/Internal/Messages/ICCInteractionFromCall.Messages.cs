/*
 * Encodes the interaction-alert watch messages: a request carrying one StartWatch boolean, and a
 * response carrying a user id plus a list of alert entries. Alert entries form a three-level class
 * chain, and each subclass writes its base's fields first and then its own, so a longer entry
 * extends a shorter one. SendTo writes no type tag for an entry. The response reader therefore
 * decodes the base pair first, switches to StartAlerting when AlertAction is 1, and switches again
 * to the monitored-queue form when MoreData is also 1, reading only the fields still left. Writers
 * and readers must keep the same field order at every level.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages 
{
	#region WatchInteractionAlert


	/// <summary>
	/// Starts or stops the interaction alert watch. It uses message id 55, shared with
	/// WatchInteractionAlertResponse.
	/// </summary>
	class WatchInteractionAlertRequest : Request
	{
		public WatchInteractionAlertRequest()
		{

		}

		protected bool _StartWatch;
		/// <summary>
		/// The setter raises this flag and SendTo asserts on it, so StartWatch must be assigned
		/// even when the value to send is false.
		/// </summary>
		protected bool _InternalUseOnlyHasSetStartWatch = false;
		public bool StartWatch {get{return _StartWatch;}set{_StartWatch=value;_InternalUseOnlyHasSetStartWatch=true;}}

		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// If the base declines to write its header, the boolean is not written and false goes
			// back to the caller.
			if(!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
			writer.Write(StartWatch);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// Runs after the base header has been read. Assigning through the property raises the
		/// HasSet flag, so a request that was read can be sent again.
		/// </summary>
		internal WatchInteractionAlertRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{

			StartWatch = reader.ReadBoolean();
			return this;
		}



	}

	/// <summary>
	/// Base alert entry, written as InteractionId then AlertAction. Subclasses append their own
	/// fields after these.
	/// </summary>
	class InteractionAlertDetail : Message
	{
		public InteractionAlertDetail()
		{

		}


		protected uint _InteractionId;
		protected bool _InternalUseOnlyHasSetInteractionId = false;
		public uint InteractionId {get{return _InteractionId;}set{_InteractionId=value;_InternalUseOnlyHasSetInteractionId=true;}}

		protected int _AlertAction;
		protected bool _InternalUseOnlyHasSetAlertAction = false;
		/// <summary>
		/// Virtual so that subclasses can pin AlertAction to a fixed value.
		/// </summary>
		public virtual int AlertAction {get{return _AlertAction;}set{_AlertAction=value;_InternalUseOnlyHasSetAlertAction=true;}}

		/// <summary>
		/// AlertAction is written through its virtual getter, so a subclass's fixed-value check
		/// also runs during serialization.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
			writer.Write(this.InteractionId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertAction, "AlertAction");
			writer.Write(AlertAction);
			return true;
		}

		/// <summary>
		/// Fields are assigned through properties. On a subclass, AlertAction therefore goes
		/// through the asserting override. A plain base instance accepts any value, and that is
		/// what lets the response reader look at AlertAction before it picks a type.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			InteractionId = reader.ReadUInt32();
			AlertAction = reader.ReadInt32();
			return this;
		}


	}

	class StartAlertingInteractionAlertDetail : InteractionAlertDetail
	{
		public StartAlertingInteractionAlertDetail()
		{

			// Assigning through base sets the value and raises its HasSet flag without going
			// through this class's asserting override.
			base.AlertAction = 1;
		}

		protected int _AlertType;
		protected bool _InternalUseOnlyHasSetAlertType = false;
		public int AlertType {get{return _AlertType;}set{_AlertType=value;_InternalUseOnlyHasSetAlertType=true;}}

		protected bool _AutoAnswer;
		protected bool _InternalUseOnlyHasSetAutoAnswer = false;
		public bool AutoAnswer {get{return _AutoAnswer;}set{_AutoAnswer=value;_InternalUseOnlyHasSetAutoAnswer=true;}}

		protected string _CallingName;
		protected bool _InternalUseOnlyHasSetCallingName = false;
		public string CallingName {get{return _CallingName;}set{_CallingName=value;_InternalUseOnlyHasSetCallingName=true;}}

		protected string _CallingAddress;
		protected bool _InternalUseOnlyHasSetCallingAddress = false;
		public string CallingAddress {get{return _CallingAddress;}set{_CallingAddress=value;_InternalUseOnlyHasSetCallingAddress=true;}}

		protected int _MoreData;
		protected bool _InternalUseOnlyHasSetMoreData = false;
		/// <summary>
		/// Virtual so the monitored-queue subclass can pin it to 1. Here any value is accepted, and
		/// it is the value the response reader checks to decide whether a MonitoredQueueId follows.
		/// </summary>
		public virtual int MoreData {get{return _MoreData;}set{_MoreData=value;_InternalUseOnlyHasSetMoreData=true;}}

		/// <summary>
		/// AlertAction must always be 1 here. Any other value triggers an assertion on both get and
		/// set.
		/// </summary>
		public override int AlertAction { get{ int value = base.AlertAction; AssertFieldValueOnGet(1, value, "AlertAction"); return value; } set{ AssertFieldValueOnSet(1, value, "AlertAction"); base.AlertAction = value;}}
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// The base writes InteractionId and AlertAction first. The reader expects these fields
			// after them.
			if(!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertType, "AlertType");
			writer.Write(AlertType);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAutoAnswer, "AutoAnswer");
			writer.Write(AutoAnswer);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCallingName, "CallingName");
			writer.Write(CallingName);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCallingAddress, "CallingAddress");
			writer.Write(CallingAddress);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMoreData, "MoreData");
			writer.Write(MoreData);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// The base reads InteractionId and then AlertAction through this class's override, so
			// a value other than 1 asserts before the remaining five fields are read.
			base.ReadFrom(session, reader);
			return ReadFromAfterInteractionAlertDetail(session, reader);
		}

		/// <summary>
		/// Reads the fields that follow the base pair, in the same order SendTo writes them.
		/// </summary>
		internal StartAlertingInteractionAlertDetail ReadFromAfterInteractionAlertDetail(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{

			AlertType = reader.ReadInt32();
			AutoAnswer = reader.ReadBoolean();
			CallingName = reader.ReadString();
			CallingAddress = reader.ReadString();
			MoreData = reader.ReadInt32();
			return this;
		}
	}

	/// <summary>
	/// Its constructors leave both AlertAction and MoreData at 1 with their HasSet flags raised, so
	/// only the other fields need assigning before SendTo.
	/// </summary>
	class MonitoredQueueStartAlertingInteractionAlertDetail : StartAlertingInteractionAlertDetail
	{
		public MonitoredQueueStartAlertingInteractionAlertDetail()
		{

			// Pins MoreData to 1 and raises its HasSet flag. The override below asserts on any
			// other value.
			base.MoreData = 1;
		}

		protected string _MonitoredQueueId;
		protected bool _InternalUseOnlyHasSetMonitoredQueueId = false;
		public string MonitoredQueueId {get{return _MonitoredQueueId;}set{_MonitoredQueueId=value;_InternalUseOnlyHasSetMonitoredQueueId=true;}}

		/// <summary>
		/// Both getter and setter assert that the value is 1. SendTo reads MoreData through the
		/// getter, so the check also runs when writing.
		/// </summary>
		public override int MoreData { get{ int value = base.MoreData; AssertFieldValueOnGet(1, value, "MoreData"); return value; } set{ AssertFieldValueOnSet(1, value, "MoreData"); base.MoreData = value;}}
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitoredQueueId, "MonitoredQueueId");
			// MonitoredQueueId comes after every StartAlerting field on the wire.
			writer.Write(MonitoredQueueId);
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// This chain reads the base pair, then the five StartAlerting fields (MoreData through
			// the asserting override), and MonitoredQueueId last.
			base.ReadFrom(session, reader);
			return ReadFromAfterStartAlertingInteractionAlertDetail(session, reader);
		}

		/// <summary>
		/// The response reader calls this directly once the stream has been consumed up to
		/// MoreData.
		/// </summary>
		internal MonitoredQueueStartAlertingInteractionAlertDetail ReadFromAfterStartAlertingInteractionAlertDetail(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{

			MonitoredQueueId = reader.ReadString();
			return this;
		}
	}

	/// <summary>
	/// Carries the user id and the list of alert entries.
	/// </summary>
	class WatchInteractionAlertResponse : Response
	{
		public WatchInteractionAlertResponse()
		{

		}


		protected string _UserId;
		protected bool _InternalUseOnlyHasSetUserId = false;
		public string UserId {get{return _UserId;}set{_UserId=value;_InternalUseOnlyHasSetUserId=true;}}

		/// <summary>
		/// Entries may be any of the three alert classes. SendTo dispatches to each entry's own
		/// SendTo, so subclass fields follow the base pair.
		/// </summary>
		protected List< InteractionAlertDetail > _Alerts = new List< InteractionAlertDetail >();
		/// <summary>InteractionAlertDetail</summary>
		public List< InteractionAlertDetail > Alerts {get{return _Alerts;}set{_Alerts=value;}}

		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_WatchInteractionAlert; } }

		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserId, "UserId");
			// UserId precedes the alert count. ReadFromAfterResponse reads in the same order.
			writer.Write(UserId);
			// For example, two entries write the count 2, and then each entry's fields in turn.
			writer.Write(_Alerts.Count);
			for(int iter=0;iter<_Alerts.Count;iter++)
			{
				InteractionAlertDetail value=_Alerts[iter];
				value.SendTo(session, writer);
			}
			return true;
		}

		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		internal WatchInteractionAlertResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// On error nothing more is read, and UserId and Alerts keep their current values.
			if(Error.IsInError) { return this;}

			UserId = reader.ReadString();
			// A count of zero or less leaves the loop unrun, which yields an empty list.
			int alertsCount = reader.ReadInt32();
			List< InteractionAlertDetail > alertsTempValues = new List< InteractionAlertDetail >();
			for(int iter=0;iter<alertsCount;iter++)
			{
				// Each entry starts with InteractionId and AlertAction; AlertAction 1 and MoreData 1
				// select the subclass whose remaining fields follow.
				InteractionAlertDetail value = new InteractionAlertDetail();
				value.ReadFrom(session, reader);
				if(value.AlertAction == 1)
				{
					// The new object gets AlertAction 1 from its constructor, so only
					// InteractionId is copied before the remaining five fields are read. An entry
					// with AlertAction 2 stays a plain InteractionAlertDetail that holds just the
					// pair.
					StartAlertingInteractionAlertDetail startValue = new StartAlertingInteractionAlertDetail();
					startValue.InteractionId = value.InteractionId;
					startValue.ReadFromAfterInteractionAlertDetail(session, reader);
					value = startValue;
					if(startValue.MoreData == 1)
					{
						// The constructor already sets MoreData to 1, so the other five fields are
						// copied through their setters to raise their HasSet flags. Only
						// MonitoredQueueId is still on the stream. For example, AlertAction 1 with
						// MoreData 1 consumes the pair, five fields and one string, while MoreData
						// 0 stops after the five fields.
						MonitoredQueueStartAlertingInteractionAlertDetail queueValue = new MonitoredQueueStartAlertingInteractionAlertDetail();
						queueValue.InteractionId = startValue.InteractionId;
						queueValue.AlertType = startValue.AlertType;
						queueValue.AutoAnswer = startValue.AutoAnswer;
						queueValue.CallingName = startValue.CallingName;
						queueValue.CallingAddress = startValue.CallingAddress;
						queueValue.ReadFromAfterStartAlertingInteractionAlertDetail(session, reader);
						value = queueValue;
					}
				}
				alertsTempValues.Add(value);
			}
			// A new list is assigned, so earlier contents are replaced, not appended to.
			Alerts = alertsTempValues;
			return this;
		}



	}

#endregion
}
