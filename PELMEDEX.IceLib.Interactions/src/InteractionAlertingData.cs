/*
 * Parses alert records from a NotifierReader into immutable InteractionAlertingDetails and wraps a
 * list of them as event data. The fields read depend on the action code, so the reader's position
 * after each record depends on that branch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
	public class InteractionAlertingDetails
	{
		readonly InteractionId _InteractionId;
		readonly InteractionAlertAction _AlertAction;
		readonly InteractionAlertType _AlertType;
		readonly bool _AutoAnswer = false;
		readonly string _CallingName = string.Empty;
		readonly string _CallingAddress = string.Empty;
		readonly QueueId _MonitoredQueue;

        InteractionAlertingDetails()
        {
        }

		/// <summary>
		/// Only a StartAlerting record carries more than the id and the action: alert type,
		/// auto-answer flag, calling name, calling address and a queue-present int. Example: action
		/// 2 maps to StopAlerting and reading stops after those two fields. The other properties
		/// keep their initializers or type defaults, so CallingName is empty.
		/// </summary>
		internal InteractionAlertingDetails(NotifierReader reader)
		{
			_InteractionId = new InteractionId(reader.ReadUInt32());

			_AlertAction = IntToAlertAction(reader.ReadInt32());
			if(_AlertAction == InteractionAlertAction.StartAlerting)
			{
				_AlertType = IntToInteractionAlertType(reader.ReadInt32());
				_AutoAnswer = reader.ReadBoolean();
				_CallingName = reader.ReadString();
				_CallingAddress = reader.ReadString();
				int queueExists = reader.ReadInt32();
				// Only the value 1 means a queue follows; any other value reads nothing more and
				// leaves MonitoredQueue at its default.
				if(queueExists == 1)
				{
					_MonitoredQueue = QueueId.Read(reader);
				}
			}
		}

		/// <summary>
		/// Codes other than 1 and 2, such as 0 or 7, map to None, which also ends the record after
		/// the id and action.
		/// </summary>
		static InteractionAlertAction IntToAlertAction(int action)
		{
			switch(action)
			{
				case 1:
					return InteractionAlertAction.StartAlerting;
				case 2:
					return InteractionAlertAction.StopAlerting;
				default:
					return InteractionAlertAction.None;
			}
		}

		/// <summary>
		/// Codes outside 1 to 6 map to None.
		/// </summary>
		static InteractionAlertType IntToInteractionAlertType(int alertType)
		{
			switch(alertType)
			{
				case 1:
					return InteractionAlertType.User;
				case 2:
					return InteractionAlertType.Station;
				case 3:
					return InteractionAlertType.Workgroup;
				case 4:
					return InteractionAlertType.StationGroup;
				case 5:
					return InteractionAlertType.AcdUser;
				case 6:
					return InteractionAlertType.AcdStation;
				default:
					return InteractionAlertType.None;
			}
		}

		public InteractionAlertAction AlertAction
		{
			get {return _AlertAction;}
		}

		public InteractionAlertType AlertType
		{
			get {return _AlertType;}
		}

		public bool AutoAnswer
		{
			get {return _AutoAnswer;}
		}

		public string CallingName
		{
			get {return _CallingName;}
		}

		public string CallingAddress
		{
			get {return _CallingAddress;}
		}

		public QueueId MonitoredQueue
		{
			get {return _MonitoredQueue;}
		}

		public InteractionId InteractionId
		{
			get {return _InteractionId;}
		}

		public override string ToString()
		{
			return string.Format("[{0},{1},{2}] autoanswer({3}), calling({4}/{5}), queue({6})",
				_InteractionId, _AlertAction, _AlertType, _AutoAnswer, _CallingName, _CallingAddress, _MonitoredQueue);
		}
	}

	public class InteractionAlertingEventArgs : EventArgs
	{
		private readonly List<InteractionAlertingDetails> _AlertingDetails;

        InteractionAlertingEventArgs()
        {
        }

		internal InteractionAlertingEventArgs(List<InteractionAlertingDetails> alertingDetails)
		{
			_AlertingDetails = alertingDetails;
		}

		/// <summary>
		/// Each get builds a new read-only wrapper over the same list that every watcher received.
		/// </summary>
		public ReadOnlyCollection<InteractionAlertingDetails> AlertingDetails
		{
			get {return new ReadOnlyCollection<InteractionAlertingDetails>(_AlertingDetails);}
		}
	}
}
