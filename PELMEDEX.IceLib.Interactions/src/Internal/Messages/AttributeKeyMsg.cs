using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message is used to encapsulate the attribute names we want back when
	/// we add a watch.
	/// </summary>
	internal class AttributeKeyMsg : Message
	{
	    #region Fields

		/// <summary>
		/// The attribute index for the attribute we want back.  -1 means we use the
		/// KeyName.
		/// </summary>
		protected Int32 _KeyId;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetKeyId;

		/// <summary>
		/// The name of the attribute we want back.  Only valid if KeyId == -1.
		/// </summary>
		protected string _KeyName;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetKeyName;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "KeyId" in the message.
		/// </summary>
		public Int32 KeyId
		{
			get { return _KeyId; }
			set
			{
				_KeyId = value;
				_InternalUseOnlyHasSetKeyId = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "KeyName" in the message.
		/// </summary>
		public string KeyName
		{
			get { return _KeyName; }
			set
			{
				_KeyName = value;
				_InternalUseOnlyHasSetKeyName = true;
			}
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
            // KeyId is always written. KeyName follows only when KeyId is -1, so KeyName is
            // ignored for any other id.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetKeyId, "KeyId");
			writer.Write(KeyId);
			// Example: KeyId 5 writes just the Int32, while KeyId -1 writes the Int32 and then the
			// name string.
			if (KeyId == -1)
			{
                AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetKeyName, "KeyName");
				writer.Write(KeyName);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			KeyId = reader.ReadInt32();
			// This mirrors the writer. A -1 id means a name string follows; any other id means it
			// does not, and reading it anyway would misalign every later field.
			if (KeyId == -1)
			{
				KeyName = reader.ReadString();
			}

			return this;
		}
	}
}
