using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This response returns the entire contents of the queue when a client
	/// has requested it.
	/// </summary>
	internal class QueueGetContentsResponse : Response
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueGetContents; } }

	    #region Fields

		/// <summary>
		/// The interaction contents.
		/// </summary>
		protected List<InteractionContent> _Interactions = new List<InteractionContent>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "Interactions" in the message.
		/// </summary>
		public List<InteractionContent> Interactions
		{
			get { return _Interactions; }
			set { _Interactions = value; }
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// The list is always written. An empty queue writes only a zero count.
			writer.Write(_Interactions.Count);
			for ( int i=0; i < _Interactions.Count; ++i )
			{
				InteractionContent helperMember = _Interactions[i];
				helperMember.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			
			return ReadFromAfterResponse(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the Response data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal QueueGetContentsResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Check if there were any errors.
			if (Error.IsInError)
			{
				return this;
			}

			// Each interaction reads its type, its wire id and its attribute pairs before the next
			// one starts.
			Int32 iInteractionsSize = reader.ReadInt32();
			List<InteractionContent> tempInteractions = new List<InteractionContent>();
			int helperMemberIndex;
			for ( helperMemberIndex = 0; helperMemberIndex < iInteractionsSize; ++helperMemberIndex )
			{
				InteractionContent helperMember = new InteractionContent();
				helperMember.ReadFrom(session, reader);
				tempInteractions.Add(helperMember);
			}
			Interactions = tempInteractions;

			return this;
		}
	}
}
