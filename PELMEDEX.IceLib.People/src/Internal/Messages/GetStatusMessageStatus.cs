using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.People.Internal.Messages
{
	/// <summary>Internal Only: Gets queried against users status Message Ids.</summary>
	internal class GetStatusMessageIdsRequest : Request
	{
		/// <summary>
		/// Both lists start empty, so an unset request sends two zero counts. The setters can
		/// replace a list with null, and SendTo would then throw on Count.
		/// </summary>
		protected List<string> _UsersToAdd = new List<string>();
		protected List<string> _UsersToRemove = new List<string>();
		
		/// <summary>Gets or sets the list of user ids to add to the watch.</summary>
		public List<string> UsersToAdd
		{
			get
			{
				return this._UsersToAdd;
			}
			set
			{
				this._UsersToAdd = value;
			}
		}

		/// <summary>Gets or sets the list of user ids to remove from the watch.</summary>
		public List<string> UsersToRemove
		{
			get
			{
				return this._UsersToRemove;
			}
			set
			{
				this._UsersToRemove = value;
			}
		}

		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				return 832;
			}
		}
		
		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;

			// Each list is written as an Int32 count followed by that many strings. For two users
			// to add and none to remove, the layout is 2, "a", "b", 0.
			writer.Write(this._UsersToAdd.Count);
			for (int i = 0; i < this._UsersToAdd.Count; ++i)
			{
				string x = this._UsersToAdd[i];
				writer.Write(x);
			}
			// The remove list always follows the add list, even when either one is empty. The
			// reader expects both counts.
			writer.Write(this._UsersToRemove.Count);
			for (int i = 0; i < this._UsersToRemove.Count; ++i)
			{
				string x = this._UsersToRemove[i];
				writer.Write(x);
			}

			return true;
		}

		/// <summary>Deserializes this message from the session.</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>Helper class for ReadFrom</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		internal GetStatusMessageIdsRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// The read rebuilds fresh lists rather than appending to the existing ones. A count of
			// zero yields an empty list, never null.
			int usersToAddCount = reader.ReadInt32();
			List<string> usersToAdd = new List<string>();
			for (int i = 0; i < usersToAddCount; ++i)
			{
				string userToAdd = reader.ReadString();
				usersToAdd.Add(userToAdd);
			}
			// Only UsersToAdd has been read at this point. Any trailing fields must keep the order
			// used in SendTo.
			this.UsersToAdd = usersToAdd;
			int usersToRemoveCount = reader.ReadInt32();
			List<string> usersToRemove = new List<string>();
			for (int i = 0; i < usersToRemoveCount; ++i)
			{
				string userToRemove = reader.ReadString();
				usersToRemove.Add(userToRemove);
			}
			this.UsersToRemove = usersToRemove;

			return this;
		}
	}
	
	/// <summary>Internal Only: The user status message details.</summary>
	internal class UserStatusMessageDetails : Message
	{
		/// <summary>
		/// This is a nested record, not a top-level request. Its SendTo and ReadFrom skip the base
		/// calls, so it carries no message header of its own.
		/// </summary>
		protected List<string> _StatusMessageKeys = new List<string>();
		
		/// <summary>Gets the current status message ids.</summary>
		public List<string> StatusMessageKeys
		{
			get
			{
				return this._StatusMessageKeys;
			}
			set
			{
				this._StatusMessageKeys = value;
			}
		}

		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// The layout is an Int32 count, then one string per key. For example, keys { "x", "y"
			// } are written as 2, "x", "y".
			writer.Write(this._StatusMessageKeys.Count);
			for (int i = 0; i < this._StatusMessageKeys.Count; ++i)
			{
				string x = this._StatusMessageKeys[i];
				writer.Write(x);
			}

			return true;
		}

		/// <summary>Deserializes this message from the session.</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Reads mirror SendTo exactly. There is no base.ReadFrom here because no header was
			// written.
			int statusMessageKeysCount = reader.ReadInt32();
			List<string> statusMessageKeys = new List<string>();
			for (int i = 0; i < statusMessageKeysCount; ++i)
			{
				string statusMessageKeysElement = reader.ReadString();
				statusMessageKeys.Add(statusMessageKeysElement);
			}
			this.StatusMessageKeys = statusMessageKeys;

			return this;
		}
	}

	
	/// <summary>Response requested in the request.</summary>
	internal class GetStatusMessageIdsResponse : Response
	{
		protected List<UserStatusMessageDetails> _StatusMessageDetails = new List<UserStatusMessageDetails>();
		
		/// <summary>Gets the user status message keys/ids per user.</summary>
		public List<UserStatusMessageDetails> StatusMessageDetails
		{
			get
			{
				return this._StatusMessageDetails;
			}
			set
			{
				this._StatusMessageDetails = value;
			}
		}

		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				return 832;
			}
		}

		/// <summary>Serializes this message to the session.</summary>
		/// <param name="session">The session.</param>
		/// <param name="writer">The notifier writer.</param>
		/// <returns>true if message should be sent.</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
				return false;
			// Each detail entry is written inline after the count, using the entry's own
			// headerless SendTo.
			writer.Write(this._StatusMessageDetails.Count);
			for (int i = 0; i < this._StatusMessageDetails.Count; ++i)
			{
				UserStatusMessageDetails x = this._StatusMessageDetails[i];
				x.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>Deserializes this message from the session.</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		/// <summary>Helper class for ReadFrom</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		internal GetStatusMessageIdsResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			// This is read only when the response is not in error. On error, StatusMessageDetails
			// keeps its prior value, which is an empty list unless it was already replaced.
			int statusMessageDetailsCount = reader.ReadInt32();
			List<UserStatusMessageDetails> statusMessageDetails = new List<UserStatusMessageDetails>();
			for (int i = 0; i < statusMessageDetailsCount; ++i)
			{
				// A new instance is created per entry, so entries never share a key list.
				UserStatusMessageDetails statusMessageDetailsElement = new UserStatusMessageDetails();
				statusMessageDetailsElement.ReadFrom(session, reader);
				statusMessageDetails.Add(statusMessageDetailsElement);
			}
			this.StatusMessageDetails = statusMessageDetails;
			return this;
		}
	}
}
