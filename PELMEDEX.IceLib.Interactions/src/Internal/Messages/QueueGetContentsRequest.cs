using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This request message requests all the active interactions in the specified queue.
	/// </summary>
	internal class QueueGetContentsRequest :Request
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueGetContents; } }

	    #region Fields

		/// <summary>
		/// The name of the queue that we want the contents of.
		/// </summary>
		protected string _QueueName;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetQueueName;

		/// <summary>
		/// List of attributes that we want to get specified interactions for.
		/// </summary>
		protected List<AttributeKeyMsg> _Attributes = new List<AttributeKeyMsg>();
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetAttributes;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "QueueName" in the message.
		/// </summary>
		public string QueueName
		{
			get { return _QueueName; }
			set
			{
				_QueueName = value;
				_InternalUseOnlyHasSetQueueName = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "Attributes" in the message.
		/// </summary>
		public List<AttributeKeyMsg> Attributes
		{
			get { return _Attributes; }
			set
			{
				_Attributes = value;
				_InternalUseOnlyHasSetAttributes = true;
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
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueueName, "QueueName");
			writer.Write(QueueName);
			// Attributes is the only optional trailing field. It is skipped when it was never set
			// and is empty, and the reader then sees the end of the stream.
			bool isSeqValid = true;
			// Example: an Attributes list that was set explicitly but is empty still writes a zero
			// count.
			if (_InternalUseOnlyHasSetAttributes || Attributes.Count > 0)
			{
                AssertIsAllowedToSendOptionalField(isSeqValid, "Attributes");
				writer.Write(_Attributes.Count);
				for ( int i=0; i < _Attributes.Count; ++i )
				{
					AttributeKeyMsg helperMember = _Attributes[i];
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

			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the Request data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal QueueGetContentsRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			QueueName = reader.ReadString();
			// If no bytes remain after the name, the sender left Attributes out. The list then
			// stays empty and its has-set flag stays false.
			if (reader.BaseStream.Position != reader.BaseStream.Length)
			{
				Int32 iAttributesSize = reader.ReadInt32();
				List<AttributeKeyMsg> tempAttributes = new List<AttributeKeyMsg>();
				int helperMemberIndex;
				for ( helperMemberIndex = 0; helperMemberIndex < iAttributesSize; ++helperMemberIndex )
				{
					AttributeKeyMsg helperMember = new AttributeKeyMsg();
					helperMember.ReadFrom(session, reader);
					tempAttributes.Add(helperMember);
				}
				Attributes = tempAttributes;
			}

			return this;
		}
	}
}
