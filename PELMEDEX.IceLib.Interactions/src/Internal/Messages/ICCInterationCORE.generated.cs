/*
 * Describes phone numbers and carries a list of them in a response. PhoneNumberDetails writes nine
 * fields, each guarded by its has-set flag, followed by a count-prefixed list of classification
 * strings, and reads them back in that order. QueryNumberDetails2Response adds a count-prefixed
 * list of PhoneNumberDetails after the base response part and skips that list when the base part
 * reports an error.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	/// <summary>
	/// Standalone Message with no base part and no message id. It is read and written only as an
	/// element of QueryNumberDetails2Response.
	/// </summary>
	class PhoneNumberDetails : Message
	{
		protected string _Number;
		protected bool _InternalUseOnlyHasSetNumber = false;
		/// <summary>This is the value passed to this call.</summary>
		public string Number {get{return _Number;}set{_Number=value;_InternalUseOnlyHasSetNumber=true;}}

		protected string _NormalizedText;
		protected bool _InternalUseOnlyHasSetNormalizedText = false;
		/// <summary>This is the normalized text based on the classification</summary>
		public string NormalizedText {get{return _NormalizedText;}set{_NormalizedText=value;_InternalUseOnlyHasSetNormalizedText=true;}}

		protected string _DisplayText;
		protected bool _InternalUseOnlyHasSetDisplayText = false;
		/// <summary>This is the display text for this number.</summary>
		public string DisplayText {get{return _DisplayText;}set{_DisplayText=value;_InternalUseOnlyHasSetDisplayText=true;}}

		protected string _DefaultClassification;
		protected bool _InternalUseOnlyHasSetDefaultClassification = false;
		/// <summary>This is the classification type.</summary>
		public string DefaultClassification {get{return _DefaultClassification;}set{_DefaultClassification=value;_InternalUseOnlyHasSetDefaultClassification=true;}}

		/// <summary>
		/// Has no has-set flag and starts empty, so SendTo always writes at least a count of 0 for
		/// it.
		/// </summary>
		protected List<string> _Classifications = new List<string>();
		/// <summary>This is the list of valid classifications for this address.</summary>
		public List<string> Classifications {get{return _Classifications;}set{_Classifications=value;}}

		/// <summary>
		/// The bool fields are explicitly false, but their has-set flags also start false. The
		/// default alone therefore does not pass SendTo's check until the property is assigned.
		/// </summary>
		protected bool _IsDialCapable = false;
		protected bool _InternalUseOnlyHasSetIsDialCapable = false;
		/// <summary>This is the capability of the phone number being dialable.</summary>
		public bool IsDialCapable {get{return _IsDialCapable;}set{_IsDialCapable=value;_InternalUseOnlyHasSetIsDialCapable=true;}}

		protected string _QueueType;
		protected bool _InternalUseOnlyHasSetQueueType = false;
		/// <summary>This is the queue type (ie. Agent, ACD, etc.).</summary>
		public string QueueType {get{return _QueueType;}set{_QueueType=value;_InternalUseOnlyHasSetQueueType=true;}}

		protected string _QueueName;
		protected bool _InternalUseOnlyHasSetQueueName = false;
		/// <summary>This is the queue name.</summary>
		public string QueueName {get{return _QueueName;}set{_QueueName=value;_InternalUseOnlyHasSetQueueName=true;}}

		protected bool _IsVoicemailCapable = false;
		protected bool _InternalUseOnlyHasSetIsVoicemailCapable = false;
		/// <summary>This indicates whether or not the phone number is capable of creating voicemail.</summary>
		public bool IsVoicemailCapable {get{return _IsVoicemailCapable;}set{_IsVoicemailCapable=value;_InternalUseOnlyHasSetIsVoicemailCapable=true;}}

		protected bool _IsInternal = false;
		protected bool _InternalUseOnlyHasSetIsInternal = false;
		/// <summary>This indicates whether or not the phone number results in an internal call.</summary>
		public bool IsInternal {get{return _IsInternal;}set{_IsInternal=value;_InternalUseOnlyHasSetIsInternal=true;}}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNumber, "Number");
			// Strings are written directly with no has-set check beyond the flag, so the flag
			// tracks assignment, not content.
			writer.Write(Number);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNormalizedText, "NormalizedText");
			writer.Write(NormalizedText);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayText, "DisplayText");
			writer.Write(DisplayText);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDefaultClassification, "DefaultClassification");
			writer.Write(DefaultClassification);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsDialCapable, "IsDialCapable");
			writer.Write(IsDialCapable);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueueType, "QueueType");
			writer.Write(this.QueueType);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueueName, "QueueName");
			writer.Write(QueueName);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsVoicemailCapable, "IsVoicemailCapable");
			writer.Write(IsVoicemailCapable);
			AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsInternal, "IsInternal");
			writer.Write(IsInternal);
			// Classifications are written last even though they are declared earlier. Wire order
			// follows this method, not declaration order.
			writer.Write(_Classifications.Count);
			for(int iter=0;iter<_Classifications.Count;iter++)
			{
				string value=_Classifications[iter];
				writer.Write(value);
			}
			return true;
		}

		/// <summary>
		/// Reads in exactly the order SendTo wrote. A mismatch shifts every later field; reading
		/// QueueName before QueueType, for instance, would swap the two strings.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			Number = reader.ReadString();
			NormalizedText = reader.ReadString();
			DisplayText = reader.ReadString();
			DefaultClassification = reader.ReadString();
			IsDialCapable = reader.ReadBoolean();
			this.QueueType = reader.ReadString();
			QueueName = reader.ReadString();
			IsVoicemailCapable = reader.ReadBoolean();
			IsInternal = reader.ReadBoolean();
			// Example: three classifications arrive as a count of 3 followed by three strings. A
			// count of zero or less yields an empty list.
			int classificationsCount = reader.ReadInt32();
			List<string> classificationsTempValues = new List<string>();
			for(int iter=0;iter<classificationsCount;iter++)
			{
				string value = reader.ReadString();
				classificationsTempValues.Add(value);
			}
			// Assigns a fresh list, dropping any classifications held before the read.
			Classifications = classificationsTempValues;
			return this;
		}


	}


	/// <summary>
	/// Response to the QueryNumberDetails2 request id. Its body is a list with one
	/// PhoneNumberDetails per number.
	/// </summary>
	class QueryNumberDetails2Response : Response
	{
		protected List<PhoneNumberDetails> _PhoneNumberDetails = new List<PhoneNumberDetails>();
		/// <summary>This is the list of phone number details for each number associated with a given user.</summary>
		public List<PhoneNumberDetails> PhoneNumberDetails {get{return _PhoneNumberDetails;}set{_PhoneNumberDetails=value;}}

		public override int ThinBridgeMessageId { get {return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueryNumberDetails2; } }

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(!base.SendTo(session, writer))
				return false;

			// Writes a count prefix, then each element's nine fields and classifications back to
			// back, with no separator between elements.
			writer.Write(_PhoneNumberDetails.Count);
			for(int iter=0;iter<_PhoneNumberDetails.Count;iter++)
			{
				PhoneNumberDetails value=_PhoneNumberDetails[iter];
				value.SendTo(session, writer);
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		internal QueryNumberDetails2Response ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// On an error the list count is not read, and PhoneNumberDetails keeps its current
			// value, which is empty for a new response.
			if(Error.IsInError) { return this;}

			int phoneNumberDetailsCount = reader.ReadInt32();
			List<PhoneNumberDetails> phoneNumberDetailsTempValues = new List<PhoneNumberDetails>();
			for(int iter=0;iter<phoneNumberDetailsCount;iter++)
			{
				PhoneNumberDetails value = new PhoneNumberDetails();
				value.ReadFrom(session, reader);
				phoneNumberDetailsTempValues.Add(value);
			}
			// Replaces the list as a whole rather than appending to it.
			PhoneNumberDetails = phoneNumberDetailsTempValues;
			return this;
		}


	}

}
