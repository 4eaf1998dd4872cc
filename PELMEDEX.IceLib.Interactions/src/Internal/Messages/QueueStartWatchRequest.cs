using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This request message requests that we start watching the specified queue.
	/// </summary>
	internal class QueueStartWatchRequest : Request
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueStartWatch; } }

	    #region Fields

		/// <summary>
		/// The queue we want to watch.
		/// </summary>
		protected QueueToWatch _Queue;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetQueue;

		/// <summary>
		/// True to get all the interactions for this queue.  False if we just want to watch
		/// for changes.
		/// </summary>
		protected bool _GetContents;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetGetContents;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "Queue" in the message.
		/// </summary>
		public QueueToWatch Queue
		{
			get { return _Queue; }
			set
			{
				_Queue = value;
				_InternalUseOnlyHasSetQueue = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "GetContents" in the message.
		/// </summary>
		public bool GetContents
		{
			get { return _GetContents; }
			set
			{
				_GetContents = value;
				_InternalUseOnlyHasSetGetContents = true;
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
            // Queue writes its name and attribute list inline, and the GetContents flag must come
            // after it.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueue, "Queue");
			Queue.SendTo(session, writer);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetGetContents, "GetContents");
			// This flag controls whether the response carries the Interactions and ConferenceItems
			// sections.
			writer.Write(GetContents);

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
		internal QueueStartWatchRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// A new QueueToWatch is made for each read, which replaces any queue that was set
			// earlier.
			Queue = new QueueToWatch();
			Queue.ReadFrom(session, reader);
			GetContents = reader.ReadBoolean();

			return this;
		}
	}
}
