/*
 * Carries a make-call request under the MakeCall message id. The payload is a target string, an
 * on-behalf-of workgroup string, a string-to-string attribute map, an unsigned stage value and a
 * signed analysis type. Scalar setters mark their field as assigned, and SendTo checks each mark
 * before writing; the attribute map is written unchecked. The attribute block sits between the
 * strings and the two numbers, so SendTo and ReadFromAfterRequest must keep the same order and
 * widths, or every field after a mismatch is misread.
 */
namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Internal.Messages;
	using PELMEDEX.ThinBridge;
	using Message = PELMEDEX.IceLib.Internal.Messages.Message;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Generated class.  Do not modify.  THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated
	/// </summary>
	/// THINBRIDGE:THINBRIDGE:MESSAGECLASS:begin-generated

	internal class MakeCallRequest : PELMEDEX.IceLib.Internal.Messages.Request
	{
		//
		// Fields
		//

		protected string _Target;
		protected bool _InternalUseOnlyHasSetTarget;

		protected string _OnBehalfOfWorkgroup;
		protected bool _InternalUseOnlyHasSetOnBehalfOfWorkgroup;

		/// <summary>
		/// Has no HasSet flag, so an untouched map is simply sent as a count of 0.
		/// </summary>
		protected Dictionary<string, string> _Attributes = new Dictionary<string, string>();

		protected uint _CallMadeStage;
		protected bool _InternalUseOnlyHasSetCallMadeStage;

		protected int _CallAnalysisType;
		protected bool _InternalUseOnlyHasSetCallAnalysisType;

		//
		// Properties
		//

		public string Target
		{
			get
			{
				return _Target;
			}
			
			set
			{
				_Target = value;
				_InternalUseOnlyHasSetTarget = true;
			}
		}

		public string OnBehalfOfWorkgroup
		{
			get
			{
				return _OnBehalfOfWorkgroup;
			}
			
			set
			{
				_OnBehalfOfWorkgroup = value;
				_InternalUseOnlyHasSetOnBehalfOfWorkgroup = true;
			}
		}

		public Dictionary<string, string> Attributes
		{
			get
			{
				return _Attributes;
			}
			
			set
			{
				_Attributes = value;
			}
		}

		public uint CallMadeStage
		{
			get
			{
				return _CallMadeStage;
			}
			
			set
			{
				_CallMadeStage = value;
				_InternalUseOnlyHasSetCallMadeStage = true;
			}
		}

		public int CallAnalysisType
		{
			get
			{
				return _CallAnalysisType;
			}
			
			set
			{
				_CallAnalysisType = value;
				_InternalUseOnlyHasSetCallAnalysisType = true;
			}
		}

		//
		// Overridden methods
		//

		public override int ThinBridgeMessageId
		{
			get
			{
				return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_MakeCall;
			}
		}

		/// <summary>
		/// Required method to serialize the message into data to be sent.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// Send the base call first.
			if (!base.SendTo(session, writer)) 
			{
				return false;
			}

			// This message.
			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTarget, "Target");
			writer.Write(Target);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetOnBehalfOfWorkgroup, "OnBehalfOfWorkgroup");
			writer.Write(OnBehalfOfWorkgroup);

			// Written as count-prefixed key/value pairs; for example, {"k":"v"} goes out as 1,
			// "k", "v".
			writer.Write(Attributes.Count);
			foreach (KeyValuePair<string, string> Attributes_kvp in Attributes)
			{
				writer.Write(Attributes_kvp.Key);
				writer.Write(Attributes_kvp.Value);
			}

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCallMadeStage, "CallMadeStage");
			// Written as uint and read back with ReadUInt32, while CallAnalysisType uses int and
			// ReadInt32; each write width must stay paired with its read.
			writer.Write(CallMadeStage);

			base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCallAnalysisType, "CallAnalysisType");
			writer.Write(CallAnalysisType);
			return true;
		}

		/// <summary>
		/// Required method to deserialize the data into the message.
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read the base request...
			base.ReadFrom(session, reader);

			return ReadFromAfterRequest(session, reader);
		}

		// Hide for our subclass impl.
		internal MakeCallRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{
			// This message itself.
			Target = reader.ReadString();
			OnBehalfOfWorkgroup = reader.ReadString();
			int Attributes_count = reader.ReadInt32();
			// The stream's count is the initial capacity, so a negative count makes the
			// constructor throw, and a count of 0 yields an empty map.
			Dictionary<string, string> Attributes_new = new Dictionary<string, string>(Attributes_count);
			for (int Attributes_index = 0; Attributes_index < Attributes_count; Attributes_index++) 
			{
				string Attributes_key = reader.ReadString();
				string Attributes_value = reader.ReadString();
				// A duplicate key does not throw here; the last value read for that key wins.
				Attributes_new[Attributes_key] = Attributes_value;
			}
			// Swaps in the new dictionary instead of filling the old one, so earlier references to
			// Attributes keep their previous contents.
			Attributes = Attributes_new;

			// These two fields follow the attribute block, so they are read only after all of its
			// pairs have been consumed.
			CallMadeStage = reader.ReadUInt32();
			CallAnalysisType = reader.ReadInt32();

			return this;
		}
	}

	// THINBRIDGE:THINBRIDGE:MESSAGECLASS:end-generated
}
