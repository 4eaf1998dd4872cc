using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// This is the request to the server to secure an interaction for secure input by
	/// a user interface component. It returns a transaction id.
	/// </summary>
	internal class InitiateSecureInputRequest : Request
	{
		/// <summary>
		/// Unique wire ID that identifies this message.
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InitiateSecureInput; } }

	    #region Fields

		/// <summary>
		/// Id of the interaction that the requestor wants to obtain secure input.
		/// </summary>
		protected UInt32 _InteractionId;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetInteractionId;

		/// <summary>
		/// The name of the IVR handler that will receive the transaction id that is returned
		/// in the response to this request.
		/// </summary>
		protected string _IvrHandlerName;
		/// <summary>
		/// Internal use only! Helps to make sure the message was built and serialized correctly.
		/// </summary>
		protected bool _InternalUseOnlyHasSetIvrHandlerName;

		/// <summary>
		/// This field is a Dictionary that can be used by the UI component to pass name-value pairs
		/// that describe a form that is being displayed for secure input.
		/// </summary>
		protected Dictionary<string, string> _FormFields = new Dictionary<string, string>();

        #endregion

        #region Properties

		/// <summary>
		/// Internal use only! Used to access field "InteractionId" in the message.
		/// </summary>
		public UInt32 InteractionId
		{
			get { return _InteractionId; }
			set
			{
				_InteractionId = value;
				_InternalUseOnlyHasSetInteractionId = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "IvrHandlerName" in the message.
		/// </summary>
		public string IvrHandlerName
		{
			get { return _IvrHandlerName; }
			set
			{
				_IvrHandlerName = value;
				_InternalUseOnlyHasSetIvrHandlerName = true;
			}
		}


		/// <summary>
		/// Internal use only! Used to access field "FormFields" in the message.
		/// </summary>
		public Dictionary<string, string> FormFields
		{
			get { return _FormFields; }
			set { _FormFields = value; }
		}

        #endregion

		/// <summary>
		/// This method writes this message to a NotifierWriter.
		/// </summary>
		public override bool SendTo(Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
		{
			// The base Request header goes first, and a false result from it stops this message
			// before any of its own fields are written.
			if (!base.SendTo(session, writer))
			{
				return false;
			}
            // The assert checks that the setter ran, not the value, so an id of zero that was set
            // on purpose still passes.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
			writer.Write(InteractionId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIvrHandlerName, "IvrHandlerName");
			writer.Write(IvrHandlerName);
			// The pair count goes before the pairs so the reader knows how many key-value strings
			// follow. An empty dictionary writes only a zero count.
			writer.Write(_FormFields.Count);
			// Pairs go out in the dictionary's enumeration order, which the reader does not depend
			// on because it rebuilds a dictionary.
			foreach ( KeyValuePair<string,string> helperMember in _FormFields )
			{
				writer.Write(helperMember.Key);
				writer.Write(helperMember.Value);
			}

			return true;
		}

		/// <summary>
		/// This method reads this message from a NotifierReader.
		/// </summary>
		public override Message ReadFrom(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			// The Request header has to be consumed first so the reader is positioned at the
			// interaction id.
			base.ReadFrom(session, reader);

			return ReadFromAfterRequest(session, reader);
		}

		/// <summary>
		/// This method reads the rest of the message after the Request data has
		/// been read.  This method was called internally by this.ReadFrom.
		/// </summary>
		internal InitiateSecureInputRequest ReadFromAfterRequest(Session session, PELMEDEX.ThinBridge.NotifierReader reader)
		{
			InteractionId = reader.ReadUInt32();
			IvrHandlerName = reader.ReadString();
			// The count is read as a signed Int32. A negative value would make the dictionary
			// constructor below throw.
			Int32 iFormFieldsSize = reader.ReadInt32();
			Dictionary<string,string> tempFormFields = new Dictionary<string,string>(iFormFieldsSize);
			for ( int i = 0; i < iFormFieldsSize; ++i )
			{
				string key = reader.ReadString();
				string value = reader.ReadString();
				// The indexer is used instead of Add, so a key that repeats on the wire keeps its
				// last value and does not throw.
				tempFormFields[key] = value;
			}
			// The whole map is replaced, not merged, so any pairs set before reading are
			// discarded.
			FormFields = tempFormFields;

			return this;
		}
	}
}
