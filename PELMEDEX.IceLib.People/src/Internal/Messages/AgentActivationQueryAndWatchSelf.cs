using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.People.Internal.Messages
{
	/// <summary>Internal Only: Queries and watches user activation for the current user.</summary>
	internal class AgentActivationQueryAndWatchSelfRequest : Request
	{
		protected string _UserId;
		protected bool _InternalUseOnlyHasSetUserId;
		protected bool _StartWatch;
		protected bool _InternalUseOnlyHasSetStartWatch;
		/// <summary>
		/// Unlike UserId and StartWatch, the workgroup list has no HasSet flag. An untouched list
		/// is sent as count 0.
		/// </summary>
		protected List<string> _WorkgroupsToQuery = new List<string>();
		
		/// <summary>Gets or sets the user id of the user whose statuses to query.</summary>
		public string UserId
		{
			get { return _UserId; }
			set
			{
				_UserId = value;
				_InternalUseOnlyHasSetUserId = true;
			}
		}

		/// <summary>Gets or sets a value indicating whether to start a warch.</summary>
		public bool StartWatch
		{
			get { return _StartWatch; }
			set
			{
				_StartWatch = value;
				_InternalUseOnlyHasSetStartWatch = true;
			}
		}

		/// <summary>Gets or sets the list of workgroup UserIds to query the logged in user's activation in.</summary>
		public List<string> WorkgroupsToQuery
		{
			get
			{
				return this._WorkgroupsToQuery;
			}
			set
			{
				this._WorkgroupsToQuery = value;
			}
		}

		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				return 833;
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

			// UserId and StartWatch must be set before sending, or the assertions fire. Their
			// order on the wire is string, then bool.
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserId, "UserId");
			writer.Write(UserId);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
			writer.Write(StartWatch);
			
			// The workgroups follow as an Int32 count plus strings. For { "A", "B" }, the bytes
			// encode 2, "A", "B".
			writer.Write(this._WorkgroupsToQuery.Count);
			for (int i = 0; i < this._WorkgroupsToQuery.Count; ++i)
			{
				string x = this._WorkgroupsToQuery[i];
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
		internal AgentActivationQueryAndWatchSelfRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// The read order must match SendTo: UserId, StartWatch, then the counted workgroup
			// list.
			UserId = reader.ReadString();
			StartWatch = reader.ReadBoolean();

			int workgroupsToQueryCount = reader.ReadInt32();
			List<string> workgroupsToQuery = new List<string>();
			for (int i = 0; i < workgroupsToQueryCount; ++i)
			{
				string workgroupsToQueryElement = reader.ReadString();
				workgroupsToQuery.Add(workgroupsToQueryElement);
			}
			this.WorkgroupsToQuery = workgroupsToQuery;

			return this;
		}
	}
	
	/// <summary>Internal Only: Response for querying and possibly watching workgroup activations for the currently logged in user.</summary>
	internal class AgentActivationQueryAndWatchSelfResponse : Response
	{
		/// <summary>
		/// Entries are positional. Index i answers WorkgroupsToQuery[i] from the request, so the
		/// order must be preserved.
		/// </summary>
		protected List<bool> _AgentActivations = new List<bool>();
		
		/// <summary>Gets the statuses for the workgroups.
		/// <remarks>This array corresponds to the WorkgroupsToQuery array in the request.
		/// When present, a bitfield is organized by agent statuses.</remarks></summary>
		public List<bool> AgentActivations
		{
			get
			{
				return this._AgentActivations;
			}
			set
			{
				this._AgentActivations = value;
			}
		}


		/// <summary>Gets the thin bridge id of this message.</summary>
		public override int ThinBridgeMessageId
		{
			get
			{
				return 833;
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
			// The layout is an Int32 count, then one bool per workgroup. For three workgroups,
			// that is 3 followed by three bools.
			writer.Write(this._AgentActivations.Count);
			for (int i = 0; i < this._AgentActivations.Count; ++i)
			{
				bool x = this._AgentActivations[i];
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
			return ReadFromAfterResponse(session, reader);
		}

		/// <summary>Helper class for ReadFrom</summary>
		/// <param name="session">The session being read from.</param>
		/// <param name="reader">The notifier reader.</param>
		/// <returns>The message instance that was read.</returns>
		internal AgentActivationQueryAndWatchSelfResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if (Error.IsInError)
				return this;

			// On error, nothing is read and AgentActivations keeps its earlier contents.
			int agentActivationsCount = reader.ReadInt32();
			List<bool> agentActivations = new List<bool>();
			for (int i = 0; i < agentActivationsCount; ++i)
			{
				bool agentActivationsElement = reader.ReadBoolean();
				agentActivations.Add(agentActivationsElement);
			}
			this.AgentActivations = agentActivations;
			return this;
		}
	}
}
