using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message changes what attributes are returned as the queue watch clients
	/// receive updates.
	/// </summary>
	internal class QueueChangeColsRequest : Request
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueChangeCols; } }

	    #region Fields

		/// <summary>
		/// The queue that we want to change the attributes on.
		/// </summary>
		protected QueueToWatch _QueueToChangeColumns;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetQueueToChangeColumns;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "QueueToChangeColumns" in the message.
		/// </summary>
		public QueueToWatch QueueToChangeColumns
		{
			get { return _QueueToChangeColumns; }
			set
			{
				_QueueToChangeColumns = value;
				_InternalUseOnlyHasSetQueueToChangeColumns = true;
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
            // The queue name and the new attribute list go out inline, in the same layout that the
            // start-watch request uses.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueueToChangeColumns, "QueueToChangeColumns");
			QueueToChangeColumns.SendTo(session, writer);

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
		internal QueueChangeColsRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// A new QueueToWatch is made for each read and replaces any earlier value.
			QueueToChangeColumns = new QueueToWatch();
			QueueToChangeColumns.ReadFrom(session, reader);

			return this;
		}
	}
}
