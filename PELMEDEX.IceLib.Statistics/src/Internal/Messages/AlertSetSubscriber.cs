/*
 * Describes one subscriber of an alert set and serializes it as a record that derives from Message
 * directly rather than from Request or Response. It calls no base SendTo or ReadFrom and defines
 * no ThinBridgeMessageId. The layout is the SubscriberId string, then Type and Action as Int32
 * values, then IsSubscribed and IsSubscriptionForced as bools, and ReadFrom reads them back in
 * that order.
 */
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertSetSubscriber : Message
	{
		protected string _SubscriberId;
		protected bool _InternalUseOnlyHasSetSubscriberId = false; 
		public string SubscriberId
		{
			get { return _SubscriberId; }
			set 
			{
				_SubscriberId = value;
				_InternalUseOnlyHasSetSubscriberId = true;
			}
		}

		protected AlertSetSubscriberType _Type;
		protected bool _InternalUseOnlyHasSetType = false; 
		public AlertSetSubscriberType Type
		{
			get { return _Type; }
			set 
			{
				_Type = value;
				_InternalUseOnlyHasSetType = true;
			}
		}

		protected AlertSetSubscriberAction _Action;
		protected bool _InternalUseOnlyHasSetAction = false; 
		public AlertSetSubscriberAction Action
		{
			get { return _Action; }
			set 
			{
				_Action = value;
				_InternalUseOnlyHasSetAction = true;
			}
		}

		protected bool _IsSubscribed;
		protected bool _InternalUseOnlyHasSetIsSubscribed = false; 
		public bool IsSubscribed
		{
			get { return _IsSubscribed; }
			set 
			{
				_IsSubscribed = value;
				_InternalUseOnlyHasSetIsSubscribed = true;
			}
		}

		protected bool _IsSubscriptionForced;
		protected bool _InternalUseOnlyHasSetIsSubscriptionForced = false; 
		public bool IsSubscriptionForced
		{
			get { return _IsSubscriptionForced; }
			set 
			{
				_IsSubscriptionForced = value;
				_InternalUseOnlyHasSetIsSubscriptionForced = true;
			}
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSubscriberId, "SubscriberId");
			writer.Write(SubscriberId);
				// Type and Action have no set check, so if they were never assigned, their default
				// enum values are written as integers.
				writer.Write((int)Type);
				writer.Write((int)Action);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsSubscribed, "IsSubscribed");
			writer.Write(IsSubscribed);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsSubscriptionForced, "IsSubscriptionForced");
			writer.Write(IsSubscriptionForced);
			return true;
		}

		/// <summary>
		/// Reading through the setters makes every set flag true, so an instance read here carries
		/// all its fields as set if it is sent again.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
				SubscriberId = reader.ReadString();
				// The cast accepts any Int32, so a number with no matching enum member is stored
				// as is rather than rejected.
				Type = (AlertSetSubscriberType)reader.ReadInt32();
				Action = (AlertSetSubscriberAction)reader.ReadInt32();
				IsSubscribed = reader.ReadBoolean();
				IsSubscriptionForced = reader.ReadBoolean();
			return this;
		}
	}
}
