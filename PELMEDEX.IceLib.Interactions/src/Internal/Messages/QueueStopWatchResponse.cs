using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message sends the response to the queue stop watch request.  It contains
	/// a list of results for the queues that could not stop being watched.
	/// </summary>
	internal class QueueStopWatchResponse : Response
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueStopWatch; } }

	    #region Fields

		/// <summary>
		/// List of error results.
		/// </summary>
		protected List<QueueWatchResult> _StopWatchErrors = new List<QueueWatchResult>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "StopWatchErrors" in the message.
		/// </summary>
		public List<QueueWatchResult> StopWatchErrors
		{
			get { return _StopWatchErrors; }
			set { _StopWatchErrors = value; }
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// The list is always written. An empty list writes a zero count, which means every
			// queue stopped watching without error.
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			writer.Write(_StopWatchErrors.Count);
			for ( int i=0; i < _StopWatchErrors.Count; ++i )
			{
				QueueWatchResult helperMember = _StopWatchErrors[i];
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
		internal QueueStopWatchResponse ReadFromAfterResponse(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Check if there were any errors.
			if (Error.IsInError)
			{
				return this;
			}

			// Each entry is a code followed by a text string, read in order.
			Int32 iStopWatchErrorsSize = reader.ReadInt32();
			List<QueueWatchResult> tempStopWatchErrors = new List<QueueWatchResult>();
			int helperMemberIndex;
			for ( helperMemberIndex = 0; helperMemberIndex < iStopWatchErrorsSize; ++helperMemberIndex )
			{
				QueueWatchResult helperMember = new QueueWatchResult();
				helperMember.ReadFrom(session, reader);
				tempStopWatchErrors.Add(helperMember);
			}
			StopWatchErrors = tempStopWatchErrors;

			return this;
		}
	}
}
