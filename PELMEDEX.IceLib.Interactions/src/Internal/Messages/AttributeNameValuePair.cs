using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message encapsulates an attribute name-value pair.
	/// </summary>
	internal class AttributeNameValuePair : Message
	{
	    #region Fields

		/// <summary>
		/// The object that encapsulates the name for the attribute.
		/// </summary>
		protected AttributeKeyMsg _Key;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetKey;

		/// <summary>
		/// The value of the attribute.
		/// </summary>
		protected string _Value;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetValue;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "Key" in the message.
		/// </summary>
		public AttributeKeyMsg Key
		{
			get { return _Key; }
			set
			{
				_Key = value;
				_InternalUseOnlyHasSetKey = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "Value" in the message.
		/// </summary>
		public string Value
		{
			get { return _Value; }
			set
			{
				_Value = value;
				_InternalUseOnlyHasSetValue = true;
			}
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
            // The nested key writes itself inline with no length prefix, so the reader has to
            // parse it completely before it can read Value.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetKey, "Key");
			// The key is written through its own SendTo, so it carries the -1/KeyName rule with
			// it.
			Key.SendTo(session, writer);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
			writer.Write(Value);

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// A fresh key object is made for each read so pairs never share a key instance.
			Key = new AttributeKeyMsg();
			Key.ReadFrom(session, reader);
			Value = reader.ReadString();

			return this;
		}
	}
}
