using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message is used to encapsulate a single interaction and its attributes.
	/// </summary>
	internal class InteractionContent : TypedInteractionId
	{
	    #region Fields

		/// <summary>
		/// The attributes for a single interaction.
		/// </summary>
		protected List<AttributeNameValuePair> _Attributes = new List<AttributeNameValuePair>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "Attributes" in the message.
		/// </summary>
		public List<AttributeNameValuePair> Attributes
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
			// The base writes the type and the wire id first. The attribute count and pairs follow
			// directly after them.
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			writer.Write(_Attributes.Count);
			for ( int i=0; i < _Attributes.Count; ++i )
			{
				AttributeNameValuePair helperMember = _Attributes[i];
				helperMember.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// The base reads the type and wire id, leaving the reader positioned at the attribute
			// count.
			base.ReadFrom(session, reader);

			return ReadFromAfterTypedInteractionId(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the TypedInteractionId data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal InteractionContent ReadFromAfterTypedInteractionId(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// Each pair reads a key of varying length and then a value string, so the pairs must
			// be read in order.
			Int32 iAttributesSize = reader.ReadInt32();
			List<AttributeNameValuePair> tempAttributes = new List<AttributeNameValuePair>();
			int helperMemberIndex;
			for ( helperMemberIndex = 0; helperMemberIndex < iAttributesSize; ++helperMemberIndex )
			{
				AttributeNameValuePair helperMember = new AttributeNameValuePair();
				helperMember.ReadFrom(session, reader);
				tempAttributes.Add(helperMember);
			}
			Attributes = tempAttributes;

			return this;
		}
	}
}
