using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary> Internal StatisticAlertWatchUpdateEvent.  </summary> 
	internal class StatisticAlertWatchUpdateEvent : Event
	{
		/// <summary> Gets or sets the AlertDefinitionId. </summary> 
		/// <value> AlertDefinitionId is type String. </value> 
		public String AlertDefinitionId
		{
			get { return _AlertDefinitionId; }
			set
			{
				_AlertDefinitionId = value;
				_InternalUseOnlyHasSetAlertDefinitionId = true;
			}
		}
		/// <summary> Gets or sets the AlertRuleId. </summary> 
		/// <value> AlertRuleId is type String. </value> 
		public String AlertRuleId
		{
			get { return _AlertRuleId; }
			set
			{
				_AlertRuleId = value;
				_InternalUseOnlyHasSetAlertRuleId = true;
			}
		}
		/// <summary> Gets or sets the Value. </summary> 
		/// <value> Value is type StatisticValue. </value> 
		public StatisticValue Value
		{
			get { return _Value; }
			set
			{
				_Value = value;
				_InternalUseOnlyHasSetValue = true;
			}
		}
		/// <summary> Gets or sets the Timestamp. </summary> 
		/// <value> Timestamp is type DateTime. </value> 
		public DateTime Timestamp
		{
			get { return _Timestamp; }
			set
			{
				_Timestamp = value;
				_InternalUseOnlyHasSetTimestamp = true;
			}
		}
		/// <summary> Gets or sets the Cleared. </summary> 
		/// <value> Cleared is type Boolean. </value> 
		public Boolean Cleared
		{
			get { return _Cleared; }
			set
			{
				_Cleared = value;
				_InternalUseOnlyHasSetCleared = true;
			}
		}


		/// <summary> Gets ThinBridgeMessageId. </summary> 
		/// <value> ThinBridgeMessageId is type Int32. </value> 
		public override int ThinBridgeMessageId
		{
			get
			{
				return InternalThinSessionEventIds.eThinSessionEvt_StatisticAlertWatchUpdate;
			}
		}

		/// <summary> SendTo method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='writer' > (NotifierWriter) </param> 
		/// <returns> (Boolean) </returns> 
		public override Boolean SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer)) return false;

			// Field order here is the wire order: definition id, rule id, value, timestamp,
			// cleared. ReadFromAfterEvent must match it exactly.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertDefinitionId, "AlertDefinitionId");
			writer.Write(AlertDefinitionId);

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAlertRuleId, "AlertRuleId");
			writer.Write(AlertRuleId);

			// Value writes itself, so it must be non-null as well as flagged as set.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
			Value.SendTo(session, writer);

			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTimestamp, "Timestamp");
			// The false flag must match the one passed to StreamDateTime.Read, or the timestamp is
			// decoded differently from how it was written.
			IceLib.Internal.StreamDateTime.Write(session, writer, Timestamp, false);

			// Cleared is a bool, so its default false still counts as unset until assigned.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCleared, "Cleared");
			writer.Write(Cleared);

			return true;
		}

		/// <summary> ReadFrom method </summary> 
		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (Message) </returns> 
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterEvent(session, reader);
		}

		/// <param name='session' > (Session) </param> 
		/// <param name='reader' > (NotifierReader) </param> 
		/// <returns> (StatisticAlertWatchUpdateEvent) </returns> 
		internal StatisticAlertWatchUpdateEvent ReadFromAfterEvent(Session session, NotifierReader reader)
		{
			AlertDefinitionId = reader.ReadString();

			AlertRuleId = reader.ReadString();

			// A new StatisticValue is made before reading, so no earlier value is reused.
			Value = new StatisticValue();
			Value.ReadFrom(session, reader);
			Timestamp = IceLib.Internal.StreamDateTime.Read(session, reader, false);

			Cleared = reader.ReadBoolean();

			return this;
		}

		/// <summary> AlertDefinitionId field </summary> 
		protected String _AlertDefinitionId;
		/// <summary> AlertDefinitionId field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetAlertDefinitionId;
		/// <summary> AlertRuleId field </summary> 
		protected String _AlertRuleId;
		/// <summary> AlertRuleId field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetAlertRuleId;
		/// <summary> Value field </summary> 
		protected StatisticValue _Value;
		/// <summary> Value field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetValue;
		/// <summary> Timestamp field </summary> 
		protected DateTime _Timestamp;
		/// <summary> Timestamp field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetTimestamp;
		/// <summary> Cleared field </summary> 
		protected Boolean _Cleared;
		/// <summary> Cleared field fail-safe for setting. </summary> 
		protected Boolean _InternalUseOnlyHasSetCleared;
	}
}
