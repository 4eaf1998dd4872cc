using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This response message is sent from the Engine to a client that requested a watch.
	/// </summary>
	internal class QueueStartWatchResponse : Response
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueStartWatch; } }

	    #region Fields

		/// <summary>
		/// The result of starting the listen queue watch.
		/// </summary>
		protected QueueWatchResult _StartWatchResult;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetStartWatchResult;

		/// <summary>
		/// The list of interactions in the queue.  Only returned if requested.
		/// </summary>
		protected List<InteractionContent> _Interactions = new List<InteractionContent>();
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetInteractions;

		/// <summary>
		/// The conference information for the interactions in the queue.
		/// Only returned if requested.
		/// </summary>
		protected List<QueueContentsConferenceItemAttributes> _ConferenceItems = new List<QueueContentsConferenceItemAttributes>();
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetConferenceItems;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "StartWatchResult" in the message.
		/// </summary>
		public QueueWatchResult StartWatchResult
		{
			get { return _StartWatchResult; }
			set
			{
				_StartWatchResult = value;
				_InternalUseOnlyHasSetStartWatchResult = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "Interactions" in the message.
		/// </summary>
		public List<InteractionContent> Interactions
		{
			get { return _Interactions; }
			set
			{
				_Interactions = value;
				_InternalUseOnlyHasSetInteractions = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "ConferenceItems" in the message.
		/// </summary>
		public List<QueueContentsConferenceItemAttributes> ConferenceItems
		{
			get { return _ConferenceItems; }
			set
			{
				_ConferenceItems = value;
				_InternalUseOnlyHasSetConferenceItems = true;
			}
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
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatchResult, "StartWatchResult");
			StartWatchResult.SendTo(session, writer);
			// Once one optional section is omitted, every later optional section must be omitted
			// too. The reader can only detect trailing sections by the stream length, not by which
			// ones are present.
			bool isSeqValid = true;
			// A section is sent when its setter ran or the list is non-empty. Example: an empty
			// list that was set explicitly still writes a zero count.
			if (_InternalUseOnlyHasSetInteractions || this.Interactions.Count > 0)
			{
                AssertIsAllowedToSendOptionalField(isSeqValid, "Interactions");
				writer.Write(_Interactions.Count);
				for ( int i=0; i < _Interactions.Count; ++i )
				{
					InteractionContent helperMember = _Interactions[i];
					helperMember.SendTo(session, writer);
				}
			}
			else
			{
				isSeqValid = false;
			}
			if (_InternalUseOnlyHasSetConferenceItems || ConferenceItems.Count > 0)
			{
                // Sending ConferenceItems after Interactions was skipped fails this assert,
                // because the reader would take the conference count as the interaction count.
                AssertIsAllowedToSendOptionalField(isSeqValid, "ConferenceItems");
				writer.Write(_ConferenceItems.Count);
				for ( int i=0; i < _ConferenceItems.Count; ++i )
				{
					QueueContentsConferenceItemAttributes helperMember = _ConferenceItems[i];
					helperMember.SendTo(session, writer);
				}
			}
			else
			{
				isSeqValid = false;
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
		internal QueueStartWatchResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Check if there were any errors.
			if (Error.IsInError)
			{
				return this;
			}

			StartWatchResult = new QueueWatchResult();
			StartWatchResult.ReadFrom(session, reader);
			// The Interactions section is present only if bytes remain. If it is absent,
			// Interactions stays empty and its has-set flag stays false.
			if (reader.BaseStream.Position != reader.BaseStream.Length)
			{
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
			}
			// ConferenceItems is checked the same way, and it can only be present if the
			// Interactions section came before it.
			if (reader.BaseStream.Position != reader.BaseStream.Length)
			{
				Int32 iConferenceItemsSize = reader.ReadInt32();
				List<QueueContentsConferenceItemAttributes> tempConferenceItems = new List<QueueContentsConferenceItemAttributes>();
				int helperMemberIndex;
				for ( helperMemberIndex = 0; helperMemberIndex < iConferenceItemsSize; ++helperMemberIndex )
				{
					QueueContentsConferenceItemAttributes helperMember = new QueueContentsConferenceItemAttributes();
					helperMember.ReadFrom(session, reader);
					tempConferenceItems.Add(helperMember);
				}
				ConferenceItems = tempConferenceItems;
			}

			return this;
		}
	}
}
