/*
 * Base for the queue events here, adding a queue name string after the fields of Event. Each queue
 * event class in this set derives from it, directly or through QueueInteractionEvent. The queue
 * name therefore always follows the Event fields on the wire.
 */
using System;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	internal class QueueEvent : Event
	{
		protected String _QueueName;
		/// <summary>
		/// Records that the setter ran, including during ReadFrom, so a null name assigned on
		/// purpose can be told apart from one never set. SendTo hands it to
		/// AssertFieldSetBeforeWriting.
		/// </summary>
		protected bool _InternalUseOnlyHasSetQueueName;
		public String QueueName
		{
			get
			{
				return _QueueName;
			}
			set
			{
				_QueueName = value;
				_InternalUseOnlyHasSetQueueName = true;
			}
		}
		public override bool SendTo( Session session, NotifierWriter writer )
		{
			if ( !base.SendTo(session, writer) )
			{
				return false;
			}
			
			AssertFieldSetBeforeWriting( _InternalUseOnlyHasSetQueueName, "QueueName" );
			writer.Write( QueueName );
			
			return true;
		}

		public override Message ReadFrom( Session session, NotifierReader reader )
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterEvent( session, reader );
		}
		
		internal QueueEvent ReadFromAfterEvent( Session session, NotifierReader reader )
		{
			QueueName = reader.ReadString();
			
			return this;
		}

	}
}
