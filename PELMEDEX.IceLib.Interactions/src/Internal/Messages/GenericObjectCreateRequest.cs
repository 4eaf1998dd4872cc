/*
 * Carries a request to create a generic interaction object, moving eight scalar fields and a
 * string-to-string attribute map to and from the wire under the GenericObjectCreate message id.
 * Each scalar property setter records that its field was assigned, and SendTo checks that record
 * before writing the field; the attribute map has no such record or check. SendTo writes the base
 * request first and then the fields in a fixed order. ReadFromAfterRequest must read them back in
 * exactly that order and with the same types, so adding or reordering a field means changing both
 * methods together.
 */
namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Internal.Messages;
	using PELMEDEX.ThinBridge;
	using Message = PELMEDEX.IceLib.Internal.Messages.Message;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Generated class.  Do not modify.  THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated
	/// </summary>
	/// THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated

	internal class GenericObjectCreateRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _QueueScopedName;
		/// <summary>
		/// Set by the QueueScopedName setter, including when ReadFromAfterRequest assigns the
		/// property; nothing here resets it to false.
		/// </summary>
		protected bool _InternalUseOnlyHasSetQueueScopedName;

		protected int _InteractionState;
		protected bool _InternalUseOnlyHasSetInteractionState;

		protected int _InteractionDirection;
		protected bool _InternalUseOnlyHasSetInteractionDirection;

		protected int _LocalPartyType;
		protected bool _InternalUseOnlyHasSetLocalPartyType;

		protected string _LocalLocation;
		protected bool _InternalUseOnlyHasSetLocalLocation;

		protected int _RemotePartyType;
		protected bool _InternalUseOnlyHasSetRemotePartyType;

		protected string _RemoteName;
		protected bool _InternalUseOnlyHasSetRemoteName;

		protected string _RemoteId;
		protected bool _InternalUseOnlyHasSetRemoteId;

		/// <summary>
		/// Starts empty rather than null, so a request sent without touching Attributes writes a
		/// count of 0 and no pairs.
		/// </summary>
		protected Dictionary<string, string> _Attributes = new Dictionary<string, string>();

		//
		// Properties
		//

		public string QueueScopedName
		{
			get
			{
				return _QueueScopedName;
			}
			
			set
			{
				_QueueScopedName = value;
				_InternalUseOnlyHasSetQueueScopedName = true;
			}
		}

		public int InteractionState
		{
			get
			{
				return _InteractionState;
			}
			
			set
			{
				_InteractionState = value;
				_InternalUseOnlyHasSetInteractionState = true;
			}
		}

		public int InteractionDirection
		{
			get
			{
				return _InteractionDirection;
			}
			
			set
			{
				_InteractionDirection = value;
				_InternalUseOnlyHasSetInteractionDirection = true;
			}
		}

		public int LocalPartyType
		{
			get
			{
				return _LocalPartyType;
			}
			
			set
			{
				_LocalPartyType = value;
				_InternalUseOnlyHasSetLocalPartyType = true;
			}
		}

		public string LocalLocation
		{
			get
			{
				return _LocalLocation;
			}
			
			set
			{
				_LocalLocation = value;
				_InternalUseOnlyHasSetLocalLocation = true;
			}
		}

		public int RemotePartyType
		{
			get
			{
				return _RemotePartyType;
			}
			
			set
			{
				_RemotePartyType = value;
				_InternalUseOnlyHasSetRemotePartyType = true;
			}
		}

		public string RemoteName
		{
			get
			{
				return _RemoteName;
			}
			
			set
			{
				_RemoteName = value;
				_InternalUseOnlyHasSetRemoteName = true;
			}
		}

		public string RemoteId
		{
			get
			{
				return _RemoteId;
			}
			
			set
			{
				_RemoteId = value;
				_InternalUseOnlyHasSetRemoteId = true;
			}
		}

		public Dictionary<string, string> Attributes
		{
			get
			{
				return _Attributes;
			}
			
			set
			{
				_Attributes = value;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_GenericObjectCreate;
			}
		}

		/// <summary>
		/// Required method to serialize the message into data to be sent.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// Send the base call first.
			if (!base.SendTo(session, writer)) 
			{
				// If the base request fails to write, none of this message's fields are written
				// and the failure is returned to the caller.
				return false;
			}

			// This message.
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueueScopedName, "QueueScopedName");
			writer.Write(QueueScopedName);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionState, "InteractionState");
			writer.Write(InteractionState);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionDirection, "InteractionDirection");
			writer.Write(InteractionDirection);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetLocalPartyType, "LocalPartyType");
			writer.Write(LocalPartyType);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetLocalLocation, "LocalLocation");
			writer.Write(LocalLocation);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemotePartyType, "RemotePartyType");
			writer.Write(RemotePartyType);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteName, "RemoteName");
			writer.Write(RemoteName);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteId, "RemoteId");
			writer.Write(RemoteId);

			// The map goes out as an int count followed by the key and then the value of each
			// pair. For example, two entries become 2, key1, value1, key2, value2. Pair order
			// follows dictionary enumeration, which is harmless because the reader rebuilds a
			// dictionary.
			writer.Write(Attributes.Count);
			foreach (KeyValuePair<string, string> Attributes_kvp in Attributes)
			{
				writer.Write(Attributes_kvp.Key);
				writer.Write(Attributes_kvp.Value);
			}
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base request...
			base.ReadFrom(session, reader);

			// The base request's return value is ignored, and this message's fields are read
			// straight after it from the same reader.
			return ReadFromAfterRequest(session, reader);
		}

		// Hide for our subclass impl.
		internal GenericObjectCreateRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			QueueScopedName = reader.ReadString();
			// Every read goes through a property setter, so every HasSet flag is true after
			// deserialization, even where the sender sent a default value.
			InteractionState = reader.ReadInt32();
			InteractionDirection = reader.ReadInt32();
			LocalPartyType = reader.ReadInt32();
			LocalLocation = reader.ReadString();
			RemotePartyType = reader.ReadInt32();
			RemoteName = reader.ReadString();
			RemoteId = reader.ReadString();
			int Attributes_count = reader.ReadInt32();
			// The count read from the stream becomes the initial capacity. A count of 0 gives an
			// empty map, and a negative count makes the Dictionary constructor throw.
			Dictionary<string, string> Attributes_new = new Dictionary<string, string>(Attributes_count);
			for (int Attributes_index = 0; Attributes_index < Attributes_count; Attributes_index++) 
			{
				string Attributes_key = reader.ReadString();
				string Attributes_value = reader.ReadString();
				// Indexer assignment means a repeated key does not throw: the later value replaces
				// the earlier one, so the map can hold fewer entries than the count.
				Attributes_new[Attributes_key] = Attributes_value;
			}
			// Replaces the whole dictionary instead of filling the existing one, so references
			// held to the old Attributes object do not see the decoded values.
			Attributes = Attributes_new;

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
