using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This message is used to store the return result of a queue watch opearation.  This
	/// is the generic result for both add and remove watches.  This is just an integer and
	/// an optional string.
	/// </summary>
	internal class QueueWatchResult : Message
	{
	    #region Fields

		/// <summary>
		/// The result error code.
		/// </summary>
		protected Int32 _ResultCode;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetResultCode;

		/// <summary>
		/// The result error string.
		/// </summary>
		protected string _ResultText;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetResultText;

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "ResultCode" in the message.
		/// </summary>
		public Int32 ResultCode
		{
			get { return _ResultCode; }
			set
			{
				_ResultCode = value;
				_InternalUseOnlyHasSetResultCode = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "ResultText" in the message.
		/// </summary>
		public string ResultText
		{
			get { return _ResultText; }
			set
			{
				_ResultText = value;
				_InternalUseOnlyHasSetResultText = true;
			}
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
            // Both fields are always written, so ResultText must be set even when there is no
            // message text.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultCode, "ResultCode");
			writer.Write(ResultCode);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultText, "ResultText");
			writer.Write(ResultText);

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// The reader always expects a string after the code, with no optional case.
			ResultCode = reader.ReadInt32();
			ResultText = reader.ReadString();

			return this;
		}
	}
}
