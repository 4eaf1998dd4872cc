using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message identifies an interaction by its type and wire id.
	/// </summary>
	internal class TypedInteractionId : Message
	{
	    #region Fields

		/// <summary>
		/// The type of the interaction.
		/// </summary>
		protected string _InteractionType;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetInteractionType;

		/// <summary>
		/// The wire id of the interaction.
		/// </summary>
		protected UInt32 _WireId;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "InteractionType" in the message.
		/// </summary>
		public string InteractionType
		{
			get { return _InteractionType; }
			set
			{
				_InteractionType = value;
				_InternalUseOnlyHasSetInteractionType = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "WireId" in the message.
		/// </summary>
		public UInt32 WireId
		{
			get { return _WireId; }
			set
			{
				_WireId = value;
				_InternalUseOnlyHasSetWireId = true;
			}
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
            // The order is type string, then wire id. Subclasses append their own fields after
            // these, so this order must not change.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionType, "InteractionType");
			writer.Write(InteractionType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(WireId);

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// The order must match SendTo exactly: the type string first, then the UInt32 wire id.
			InteractionType = reader.ReadString();
			WireId = reader.ReadUInt32();

			return this;
		}
	}
}
