using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message is used to encapsulate the queue name we want to add a watch on and
	/// the attributes we want back.
	/// </summary>
	internal class QueueToWatch : Message
	{
	    #region Fields

		/// <summary>
		/// The queue we want to watch.
		/// </summary>
		protected string _Name;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetName;

		/// <summary>
		/// The attributes we want to be told about as changes occur.
		/// </summary>
		protected List<AttributeKeyMsg> _Attributes = new List<AttributeKeyMsg>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "Name" in the message.
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set
			{
				_Name = value;
				_InternalUseOnlyHasSetName = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "Attributes" in the message.
		/// </summary>
		public List<AttributeKeyMsg> Attributes
		{
			get { return _Attributes; }
			set { _Attributes = value; }
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
            // The attribute list is written as a count followed by each key in list order. An
            // empty list writes only a zero count.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
			writer.Write(Name);
			writer.Write(_Attributes.Count);
			for ( int i=0; i < _Attributes.Count; ++i )
			{
				AttributeKeyMsg helperMember = _Attributes[i];
				helperMember.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			Name = reader.ReadString();
			Int32 iAttributesSize = reader.ReadInt32();
			// The list is built separately and assigned once, after every key has been read.
			List<AttributeKeyMsg> tempAttributes = new List<AttributeKeyMsg>();
			int helperMemberIndex;
			for ( helperMemberIndex = 0; helperMemberIndex < iAttributesSize; ++helperMemberIndex )
			{
				AttributeKeyMsg helperMember = new AttributeKeyMsg();
				// Each key reads a variable number of bytes because of the -1 rule, so the keys
				// have to be read one after another.
				helperMember.ReadFrom(session, reader);
				tempAttributes.Add(helperMember);
			}
			Attributes = tempAttributes;

			return this;
		}
	}
}
