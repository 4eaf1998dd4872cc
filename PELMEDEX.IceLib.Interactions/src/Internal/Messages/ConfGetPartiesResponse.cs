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

	internal class ConfGetPartiesResponse : PELMEDEX.IceLib.Internal.Messages.Response
	{
		//
		// Fields
		//

		protected List<uint> _Interactions = new List<uint>();

		//
		// Properties
		//

		public List<uint> Interactions
		{
			get
			{
				return _Interactions;
			}
			
			set
			{
				_Interactions = value;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ConfGetParties;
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
				return false;
			}

			// This message.
			writer.Write(_Interactions.Count);
			// The count goes first so the reader knows how many values follow; an empty list
			// writes only a zero.
			for (int Interactions_index = 0; Interactions_index < _Interactions.Count; Interactions_index++) 
			{
				uint Interactions_item = _Interactions[Interactions_index];
				writer.Write(Interactions_item);
			}
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base response...
			base.ReadFrom(session, reader);

			return ReadFromAfterResponse(session, reader);
		}

		// Hide for our subclass impl.
		internal ConfGetPartiesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// This message itself.

			if (base.Error.IsInError)
			{
				return this;
			}

			// A count of zero or less leaves the loop unrun and yields an empty list.
			int Interactions_count = reader.ReadInt32();
			List<uint> Interactions_new = new List<uint>();
			for (int Interactions_index = 0; Interactions_index < Interactions_count; Interactions_index++) 
			{
				uint Interactions_item = reader.ReadUInt32();
				Interactions_new.Add(Interactions_item );
			}
			// A new list replaces the old one rather than adding to it, so reading twice never
			// duplicates entries.
			Interactions = Interactions_new;

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
