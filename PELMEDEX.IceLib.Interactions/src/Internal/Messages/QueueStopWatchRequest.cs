using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message sends the request to the Engine to stop watching the specified queues.
	/// </summary>
	internal class QueueStopWatchRequest : Request
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueStopWatch; } }

	    #region Fields

		/// <summary>
		/// The names of the queues we want to stop watching.
		/// </summary>
		protected List<string> _QueuesToStopWatching = new List<string>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "QueuesToStopWatching" in the message.
		/// </summary>
		public List<string> QueuesToStopWatching
		{
			get { return _QueuesToStopWatching; }
			set { _QueuesToStopWatching = value; }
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
			// The list is always written, even when empty. Example: a list with two names writes 2
			// followed by the two strings.
			writer.Write(_QueuesToStopWatching.Count);
			for ( int i=0; i < _QueuesToStopWatching.Count; ++i )
			{
				string helperMember = _QueuesToStopWatching[i];
				writer.Write(helperMember);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			base.ReadFrom(session, reader);

			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the Request data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal QueueStopWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Names are kept in wire order, and duplicates are kept as they are.
			Int32 iQueuesToStopWatchingSize = reader.ReadInt32();
			List<string> tempQueuesToStopWatching = new List<string>();
			int helperMemberIndex;
			for ( helperMemberIndex = 0; helperMemberIndex < iQueuesToStopWatchingSize; ++helperMemberIndex )
			{
				string helperMember = reader.ReadString();
				tempQueuesToStopWatching.Add(helperMember);
			}
			QueuesToStopWatching = tempQueuesToStopWatching;

			return this;
		}
	}
}
