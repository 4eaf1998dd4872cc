using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This response returns the entire contents of the queue when a client changes
	/// the column information.  This returns it because the interactions may have
	/// changed with the column change.
	/// </summary>
	internal class QueueChangeColsResponse : Response
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueChangeCols; } }

	    #region Fields

		/// <summary>
		/// The list of interactions in the queue.
		/// </summary>
		protected List<InteractionContent> _Interactions = new List<InteractionContent>();

		/// <summary>
		/// The conference information for the interactions in the queue.
		/// </summary>
		protected List<QueueContentsConferenceItemAttributes> _ConferenceItems = new List<QueueContentsConferenceItemAttributes>();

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


		/// <summary>
		/// Internal use only! Used to access field "ConferenceItems" in the message.
		/// </summary>
		public List<QueueContentsConferenceItemAttributes> ConferenceItems
		{
			get { return _ConferenceItems; }
			set { _ConferenceItems = value; }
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
			// Both lists are always written, with no optional trailing sections, unlike the
			// start-watch response.
			writer.Write(_Interactions.Count);
			for ( int i=0; i < _Interactions.Count; ++i )
			{
				InteractionContent helperMember = _Interactions[i];
				helperMember.SendTo(session, writer);
			}
			writer.Write(_ConferenceItems.Count);
			for ( int i=0; i < _ConferenceItems.Count; ++i )
			{
				QueueContentsConferenceItemAttributes helperMember = _ConferenceItems[i];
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
		internal QueueChangeColsResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Check if there were any errors.
			if (Error.IsInError)
			{
				return this;
			}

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
			// The conference count follows directly after the last interaction. The loop index
			// variable is simply reused here.
			Int32 iConferenceItemsSize = reader.ReadInt32();
			List<QueueContentsConferenceItemAttributes> tempConferenceItems = new List<QueueContentsConferenceItemAttributes>();
			for ( helperMemberIndex = 0; helperMemberIndex < iConferenceItemsSize; ++helperMemberIndex )
			{
				QueueContentsConferenceItemAttributes helperMember = new QueueContentsConferenceItemAttributes();
				helperMember.ReadFrom(session, reader);
				tempConferenceItems.Add(helperMember);
			}
			ConferenceItems = tempConferenceItems;

			return this;
		}
	}
}
