using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Permissions;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Internal {
    internal abstract class XmlSerializer11202754371 : System.Xml.Serialization.XmlSerializer {
        
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            return new XmlSerializationReaderXmlEmailMessage1202754371();
        }
        
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriterXmlEmailMessage1202754371();
        }
    }
    
    internal sealed class XmlEmailMessageSerializer : XmlSerializer11202754371 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // Only a start element named "email" with an empty namespace is accepted; any other
            // root makes this return false.
            return xmlReader.IsStartElement("email", "");
        }
        
        protected override void Serialize(object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriterXmlEmailMessage1202754371)(writer)).Write11_email(objectToSerialize);
        }
        
        protected override object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReaderXmlEmailMessage1202754371)(reader)).Read11_email();
        }
    }
    
    internal class XmlSerializerContract1202754371 : XmlSerializerImplementation {
        
        private Hashtable readMethods = null;
        
        private Hashtable writeMethods = null;
        
        private Hashtable typedSerializers = null;
        
        public override XmlSerializationReader Reader {
            get {
                return new XmlSerializationReaderXmlEmailMessage1202754371();
            }
        }
        
        public override XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriterXmlEmailMessage1202754371();
            }
        }
        
        public override Hashtable ReadMethods {
            get {
                // The table is built in a local and assigned only if the field is still null, so a
                // caller never sees a partly filled table.
                if ((this.readMethods == null)) {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlEmailMessage::email:True:"] = "Read11_email";
                    if ((this.readMethods == null)) {
                        this.readMethods = _tmp;
                    }
                }
                return this.readMethods;
            }
        }
        
        public override Hashtable WriteMethods {
            get {
                if ((this.writeMethods == null)) {
                    Hashtable _tmp = new Hashtable();
                    _tmp["PELMEDEX.IceLib.Internal.XmlEmailMessage::email:True:"] = "Write11_email";
                    if ((this.writeMethods == null)) {
                        this.writeMethods = _tmp;
                    }
                }
                return this.writeMethods;
            }
        }
        
        public override Hashtable TypedSerializers {
            get {
                if ((this.typedSerializers == null)) {
                    Hashtable _tmp = new Hashtable();
                    // Add throws on a duplicate key, but the table is new here and holds only this
                    // one entry.
                    _tmp.Add("PELMEDEX.IceLib.Internal.XmlEmailMessage::email:True:", new XmlEmailMessageSerializer());
                    if ((this.typedSerializers == null)) {
                        this.typedSerializers = _tmp;
                    }
                }
                return this.typedSerializers;
            }
        }
        
        /// <summary>
        /// Only XmlEmailMessage is supported; every other type gives false here and null from
        /// GetSerializer.
        /// </summary>
        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(XmlEmailMessage))) {
                return true;
            }
            return false;
        }
        
        public override XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(XmlEmailMessage))) {
                // A new serializer is returned on every call; none is cached or shared.
                return new XmlEmailMessageSerializer();
            }
            return null;
        }
    }
}
namespace PELMEDEX.IceLib.Interactions.Internal.Messages {
	
	
	/// <summary>
	/// Starts watching the designated interaction
	/// </summary>
	internal class InteractionStartWatchRequest : Request
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InteractionStartWatch; } }

		/// <summary>
		/// List of interactions to start watching
		/// </summary>
		public List<InteractionWatch> InteractionsToWatch
		{
			get
			{
				return this._InteractionsToWatch;
			}
			set
			{
				this._InteractionsToWatch = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of interactions to start watching
		/// </summary>
		protected List<InteractionWatch> _InteractionsToWatch = new List<InteractionWatch>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// The list is written as an Int32 count followed by each element; with an empty list
			// only a count of 0 is written.
			writer.Write(_InteractionsToWatch.Count);
			for (int i_InteractionsToWatch = 0; i_InteractionsToWatch < _InteractionsToWatch.Count; ++i_InteractionsToWatch)
				{
				InteractionWatch __InteractionsToWatch = _InteractionsToWatch[i_InteractionsToWatch];
				__InteractionsToWatch.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}


		internal InteractionStartWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
	{

// The count written by SendTo controls how many InteractionWatch records are read; a count of 0 or
// less reads none and gives an empty list.
int key_InteractionsToWatch = reader.ReadInt32();
	List<InteractionWatch> __temp_InteractionsToWatch = new List<InteractionWatch>();

	for (int i_InteractionsToWatch = 0; i_InteractionsToWatch < key_InteractionsToWatch; ++i_InteractionsToWatch)
		{
		InteractionWatch __InteractionsToWatch = new InteractionWatch();
		__InteractionsToWatch.ReadFrom(session, reader);
		__temp_InteractionsToWatch.Add(__InteractionsToWatch);
}

// A new list replaces the old one, so entries present before the read do not survive it.
InteractionsToWatch = __temp_InteractionsToWatch;

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// Interaction watch contains the wireid of the interaction to watch as well as the attibutes to watch
	/// </summary>
	internal class InteractionWatch : Message
	{
		#region Private Fields

		/// <summary>
		/// The wireid of the interaction to watch
		/// </summary>
		protected uint _WireId;


		/// <summary>
		/// Has _WireId been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId = false;
		
				/// <summary>
		/// The attributes of the interaction to watch
		/// </summary>
		protected List<AttributeKeyMsg> _Attributes = new List<AttributeKeyMsg>();
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The wireid of the interaction to watch
		/// </summary>
		public uint WireId
		{
			get
			{
				return this._WireId;
			}

			set
			{
				this._WireId = value;
				this._InternalUseOnlyHasSetWireId = true;
			}
		}


		/// <summary>
		/// The attributes of the interaction to watch
		/// </summary>
		public List<AttributeKeyMsg> Attributes
		{
			get
			{
				return this._Attributes;
			}
			set
			{
				this._Attributes = value;
			}
		}
		#endregion // Public Fields
		#region Methods

				///  <summary>
		///  Sends the message with ThinBridge.
		///  </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
		// InteractionWatch has no base fields of its own to write, so the record is the WireId
		// followed by a count-prefixed attribute list; an empty list is still sent as a count of
		// 0.
		base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(WireId);
			writer.Write(_Attributes.Count);
			for (int i_Attributes = 0; i_Attributes < _Attributes.Count; ++i_Attributes)
				{
				AttributeKeyMsg __Attributes = _Attributes[i_Attributes];
				__Attributes.SendTo(session, writer);
								}
		
			return true;
		}
		
		
		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{			WireId =reader.ReadUInt32();
// A count of 0 or less reads no attribute keys and leaves an empty list.
int key_Attributes = reader.ReadInt32();
	List<AttributeKeyMsg> __temp_Attributes = new List<AttributeKeyMsg>();

	for (int i_Attributes = 0; i_Attributes < key_Attributes; ++i_Attributes)
		{
		AttributeKeyMsg __Attributes = new AttributeKeyMsg();
		__Attributes.ReadFrom(session, reader);
		__temp_Attributes.Add(__Attributes);
}

// The list read here replaces any list the caller put in Attributes beforehand.
Attributes = __temp_Attributes;


			return this;
		}
		#endregion // Methods
	}



	/// <summary>
	/// Structure containing the details of a start watch error
	/// </summary>
	internal class InteractionWatchResult : Message
	{
		#region Private Fields

		/// <summary>
		/// The result of a call (0 for successs)
		/// </summary>
		protected int _Result;


		/// <summary>
		/// Has _Result been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetResult = false;
		
				/// <summary>
		/// The error message for the request
		/// </summary>
		protected string _ResultText;


		/// <summary>
		/// Has _ResultText been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetResultText = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The result of a call (0 for successs)
		/// </summary>
		public int Result
		{
			get
			{
				return this._Result;
			}

			set
			{
				this._Result = value;
				this._InternalUseOnlyHasSetResult = true;
			}
		}


		/// <summary>
		/// The error message for the request
		/// </summary>
		public string ResultText
		{
			get
			{
				return this._ResultText;
			}

			set
			{
				this._ResultText = value;
				this._InternalUseOnlyHasSetResultText = true;
			}
		}
		#endregion // Public Fields
		#region Methods

				///  <summary>
		///  Sends the message with ThinBridge.
		///  </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
		// Result and ResultText must both be set; a record with only Result filled in fails this
		// assertion rather than going out half written.
		base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetResult, "Result");
			writer.Write(Result);
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetResultText, "ResultText");
			writer.Write(ResultText);
		
			return true;
		}
		
		
		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{			Result =reader.ReadInt32();
			// ResultText comes straight after the Int32 result, in the same order SendTo writes
			// them.
			ResultText =reader.ReadString();

			return this;
		}
		#endregion // Methods
    }
	
	
	/// <summary>
	/// Start watching the given interaction
	/// </summary>
	internal class InteractionStartWatchResponse : Response
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InteractionStartWatch; } }

		/// <summary>
		/// Result of action, if failed.
		/// </summary>
		public List<InteractionWatchResult> StartWatchErrors
		{
			get
			{
				return this._StartWatchErrors;
			}
			set
			{
				this._StartWatchErrors = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// Result of action, if failed.
		/// </summary>
		protected List<InteractionWatchResult> _StartWatchErrors = new List<InteractionWatchResult>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// Each error record is a Result then ResultText, after the Int32 count written here.
			writer.Write(_StartWatchErrors.Count);
			for (int i_StartWatchErrors = 0; i_StartWatchErrors < _StartWatchErrors.Count; ++i_StartWatchErrors)
				{
				InteractionWatchResult __StartWatchErrors = _StartWatchErrors[i_StartWatchErrors];
				__StartWatchErrors.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}


		internal InteractionStartWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// When the base response carries an error, no error list follows on the wire, so
			// StartWatchErrors keeps the empty list it was constructed with rather than reading
			// stray bytes.
			if (this.Error.IsInError)
			{
				return this;
			}
int key_StartWatchErrors = reader.ReadInt32();
	List<InteractionWatchResult> __temp_StartWatchErrors = new List<InteractionWatchResult>();

	for (int i_StartWatchErrors = 0; i_StartWatchErrors < key_StartWatchErrors; ++i_StartWatchErrors)
		{
		InteractionWatchResult __StartWatchErrors = new InteractionWatchResult();
		__StartWatchErrors.ReadFrom(session, reader);
		__temp_StartWatchErrors.Add(__StartWatchErrors);
}

StartWatchErrors = __temp_StartWatchErrors;

			return this;
}
						#endregion // Methods
    }
	
	
	/// <summary>
	/// Stops watching the targeted interaction.
	/// </summary>
	internal class InteractionStopWatchRequest : Request
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InteractionStopWatch; } }

		/// <summary>
		/// List of interactions to stop watching
		/// </summary>
		public List<uint> InteractionsToStopWatching
		{
			get
			{
				return this._InteractionsToStopWatching;
			}
			set
			{
				this._InteractionsToStopWatching = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of interactions to stop watching
		/// </summary>
		protected List<uint> _InteractionsToStopWatching = new List<uint>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// Wire ids are written directly as UInt32 values after the count, not as nested
			// messages.
			writer.Write(_InteractionsToStopWatching.Count);
			for (int i_InteractionsToStopWatching = 0; i_InteractionsToStopWatching < _InteractionsToStopWatching.Count; ++i_InteractionsToStopWatching)
				{
				uint __InteractionsToStopWatching = _InteractionsToStopWatching[i_InteractionsToStopWatching];
				writer.Write(__InteractionsToStopWatching);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}


		internal InteractionStopWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
	{

int key_InteractionsToStopWatching = reader.ReadInt32();
	List<uint> __temp_InteractionsToStopWatching = new List<uint>();

	for (int i_InteractionsToStopWatching = 0; i_InteractionsToStopWatching < key_InteractionsToStopWatching; ++i_InteractionsToStopWatching)
		{
	// Each entry is a bare UInt32, matching what SendTo writes for InteractionsToStopWatching.
	uint __InteractionsToStopWatching =reader.ReadUInt32();
		__temp_InteractionsToStopWatching.Add(__InteractionsToStopWatching);
}

InteractionsToStopWatching = __temp_InteractionsToStopWatching;

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// stops watching the targeted interaction.
	/// </summary>
	internal class InteractionStopWatchResponse : Response
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_InteractionStopWatch; } }

		/// <summary>
		/// Result of the action
		/// </summary>
		public List<InteractionWatchResult> StopWatchErrors
		{
			get
			{
				return this._StopWatchErrors;
			}
			set
			{
				this._StopWatchErrors = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// Result of the action
		/// </summary>
		protected List<InteractionWatchResult> _StopWatchErrors = new List<InteractionWatchResult>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			writer.Write(_StopWatchErrors.Count);
			for (int i_StopWatchErrors = 0; i_StopWatchErrors < _StopWatchErrors.Count; ++i_StopWatchErrors)
				{
				InteractionWatchResult __StopWatchErrors = _StopWatchErrors[i_StopWatchErrors];
				__StopWatchErrors.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}


		internal InteractionStopWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// When the base response carries an error the body is absent, so reading stops here
			// and StopWatchErrors stays as the empty list it was constructed with.
			if (this.Error.IsInError)
			{
				return this;
			}
int key_StopWatchErrors = reader.ReadInt32();
	List<InteractionWatchResult> __temp_StopWatchErrors = new List<InteractionWatchResult>();

	for (int i_StopWatchErrors = 0; i_StopWatchErrors < key_StopWatchErrors; ++i_StopWatchErrors)
		{
		InteractionWatchResult __StopWatchErrors = new InteractionWatchResult();
		__StopWatchErrors.ReadFrom(session, reader);
		__temp_StopWatchErrors.Add(__StopWatchErrors);
}

StopWatchErrors = __temp_StopWatchErrors;

			return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// Class which wraps a Wire Id
	/// </summary>
	internal class InteractionRequest : Request
	{
		#region Private Fields

		/// <summary>
		/// The WireId
		/// </summary>
		protected uint _WireId;


		/// <summary>
		/// Has _WireId been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The WireId
		/// </summary>
		public uint WireId
		{
			get
			{
				return this._WireId;
			}

			set
			{
				this._WireId = value;
				this._InternalUseOnlyHasSetWireId = true;
			}
		}
		#endregion // Public Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// The WireId follows the base request fields; subclasses write their own fields after
			// this one.
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(WireId);

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}


		internal InteractionRequest ReadFromAfterRequest(Session session, NotifierReader reader)
	{
	// Subclasses call base.ReadFrom, which lands here, so WireId has been read by the time their
	// own fields are read.
	WireId =reader.ReadUInt32();

		return this;
}
				#endregion // Methods

    }
	
	
	/// <summary>
	/// Requests the attributes of the interaction
	/// </summary>
	internal class GetInteractionAttributesRequest : InteractionRequest
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_GetInteractionAttributes; } }

		/// <summary>
		/// List of interaction attributes to get
		/// </summary>
		public List<AttributeKeyMsg> Attributes
		{
			get
			{
				return this._Attributes;
			}
			set
			{
				this._Attributes = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of interaction attributes to get
		/// </summary>
		protected List<AttributeKeyMsg> _Attributes = new List<AttributeKeyMsg>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// The attribute list follows the WireId written by InteractionRequest.SendTo.
			writer.Write(_Attributes.Count);
			for (int i_Attributes = 0; i_Attributes < _Attributes.Count; ++i_Attributes)
				{
				AttributeKeyMsg __Attributes = _Attributes[i_Attributes];
				__Attributes.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			// InteractionRequest.ReadFrom has already consumed the WireId, so reading resumes at
			// the attribute count.
			return ReadFromAfterInteractionRequest(session, reader);
		}


		internal GetInteractionAttributesRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
	{

int key_Attributes = reader.ReadInt32();
	List<AttributeKeyMsg> __temp_Attributes = new List<AttributeKeyMsg>();

	for (int i_Attributes = 0; i_Attributes < key_Attributes; ++i_Attributes)
		{
		AttributeKeyMsg __Attributes = new AttributeKeyMsg();
		__Attributes.ReadFrom(session, reader);
		__temp_Attributes.Add(__Attributes);
}

Attributes = __temp_Attributes;

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// Responds with the current attributes
	/// </summary>
	internal class GetInteractionAttributesResponse : Response
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_GetInteractionAttributes; } }

		/// <summary>
		/// List of interaction attributes name and values
		/// </summary>
		public List<AttributeNameValuePair> Attributes
		{
			get
			{
				return this._Attributes;
			}
			set
			{
				this._Attributes = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of interaction attributes name and values
		/// </summary>
		protected List<AttributeNameValuePair> _Attributes = new List<AttributeNameValuePair>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// Name and value pairs follow the base response fields as an Int32 count and then each
			// pair.
			writer.Write(_Attributes.Count);
			for (int i_Attributes = 0; i_Attributes < _Attributes.Count; ++i_Attributes)
				{
				AttributeNameValuePair __Attributes = _Attributes[i_Attributes];
				__Attributes.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}


		internal GetInteractionAttributesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An errored response has no attribute list after the base fields; returning here
			// leaves Attributes empty instead of reading past the message.
			if (this.Error.IsInError)
			{
				return this;
			}
int key_Attributes = reader.ReadInt32();
	List<AttributeNameValuePair> __temp_Attributes = new List<AttributeNameValuePair>();

	for (int i_Attributes = 0; i_Attributes < key_Attributes; ++i_Attributes)
		{
		AttributeNameValuePair __Attributes = new AttributeNameValuePair();
		__Attributes.ReadFrom(session, reader);
		__temp_Attributes.Add(__Attributes);
}

Attributes = __temp_Attributes;

			return this;
}
						#endregion // Methods
    }
	
	
	/// <summary>
	/// Structure containing info to do an attribute set on a given interaction.
	/// </summary>
	internal class AttributeSetter : Message
	{
		#region Private Fields

		/// <summary>
		/// The name of the attribute.
		/// </summary>
		protected AttributeKeyMsg _AttributeName;


		/// <summary>
		/// Has _AttributeName been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetAttributeName = false;
		
				/// <summary>
		/// The value of the attribute.
		/// </summary>
		protected string _AttributeValue;


		/// <summary>
		/// Has _AttributeValue been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetAttributeValue = false;
		
				/// <summary>
		/// The append mode (also specifyes if the separator string should be used or not).
		/// </summary>
		protected int _AppendMode;


		/// <summary>
		/// Has _AppendMode been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetAppendMode = false;
		
				/// <summary>
		/// The separator string that should be used when appending the string.
		/// </summary>
		protected string _Separator;


		/// <summary>
		/// Has _Separator been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetSeparator = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The name of the attribute.
		/// </summary>
		public AttributeKeyMsg AttributeName
		{
			get
			{
				return this._AttributeName;
			}

			set
			{
				this._AttributeName = value;
				this._InternalUseOnlyHasSetAttributeName = true;
			}
		}


		/// <summary>
		/// The value of the attribute.
		/// </summary>
		public string AttributeValue
		{
			get
			{
				return this._AttributeValue;
			}

			set
			{
				this._AttributeValue = value;
				this._InternalUseOnlyHasSetAttributeValue = true;
			}
		}


		/// <summary>
		/// The append mode (also specifyes if the separator string should be used or not).
		/// </summary>
		public int AppendMode
		{
			get
			{
				return this._AppendMode;
			}

			set
			{
				this._AppendMode = value;
				this._InternalUseOnlyHasSetAppendMode = true;
			}
		}


		/// <summary>
		/// The separator string that should be used when appending the string.
		/// </summary>
		public string Separator
		{
			get
			{
				return this._Separator;
			}

			set
			{
				this._Separator = value;
				this._InternalUseOnlyHasSetSeparator = true;
			}
		}
		#endregion // Public Fields
		#region Methods

				///  <summary>
		///  Sends the message with ThinBridge.
		///  </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
		// AttributeName is a nested message and is written first, so it must be set and not null
		// before SendTo.
		base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAttributeName, "AttributeName");
			AttributeName.SendTo(session, writer);
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAttributeValue, "AttributeValue");
			writer.Write(AttributeValue);
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAppendMode, "AppendMode");
			writer.Write(AppendMode);
			// The separator goes on the wire only when AppendMode is 2; for any other mode nothing
			// follows AppendMode, so the reader must apply the same test or every field after this
			// one would shift.
			if (AppendMode == 2) {
				base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetSeparator, "Separator");
			writer.Write(Separator);}
		
			return true;
		}
		
		
		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{			AttributeName = new AttributeKeyMsg();
			AttributeName.ReadFrom(session,reader);
			AttributeValue =reader.ReadString();
			AppendMode =reader.ReadInt32();
			// This must match the AppendMode test in SendTo exactly; if one side checks a
			// different value, the separator string is read as, or skipped in place of, the next
			// setter's attribute name.
			if (AppendMode == 2) {
			Separator =reader.ReadString();}

			return this;
		}
		#endregion // Methods
	}



	/// <summary>
	/// Sets the attributes of the interaction
	/// </summary>
	internal class SetInteractionAttributesRequest : InteractionRequest
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SetInteractionAttributes; } }

		/// <summary>
		/// List of attribute setters
		/// </summary>
		public List<AttributeSetter> AttributeSetters
		{
			get
			{
				return this._AttributeSetters;
			}
			set
			{
				this._AttributeSetters = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of attribute setters
		/// </summary>
		protected List<AttributeSetter> _AttributeSetters = new List<AttributeSetter>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// Each setter writes its name, value, mode, and a separator only when the mode is 2,
			// so records on the wire can differ in length.
			writer.Write(_AttributeSetters.Count);
			for (int i_AttributeSetters = 0; i_AttributeSetters < _AttributeSetters.Count; ++i_AttributeSetters)
				{
				AttributeSetter __AttributeSetters = _AttributeSetters[i_AttributeSetters];
				__AttributeSetters.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			// InteractionRequest.ReadFrom has already read the WireId; the setters come next.
			return ReadFromAfterInteractionRequest(session, reader);
		}


		internal SetInteractionAttributesRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
	{

int key_AttributeSetters = reader.ReadInt32();
	List<AttributeSetter> __temp_AttributeSetters = new List<AttributeSetter>();

	for (int i_AttributeSetters = 0; i_AttributeSetters < key_AttributeSetters; ++i_AttributeSetters)
		{
		AttributeSetter __AttributeSetters = new AttributeSetter();
		__AttributeSetters.ReadFrom(session, reader);
		__temp_AttributeSetters.Add(__AttributeSetters);
}

AttributeSetters = __temp_AttributeSetters;

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// Responds with the current result of the set
	/// </summary>
	internal class SetInteractionAttributesResponse : Response
	{
		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SetInteractionAttributes; } }

		/// <summary>
		/// List of errors from the set
		/// </summary>
		public List<InteractionWatchResult> SetAttributesErrors
		{
			get
			{
				return this._SetAttributesErrors;
			}
			set
			{
				this._SetAttributesErrors = value;
			}
		}

		#endregion // Public Fields

		#region Private Fields


		/// <summary>
		/// List of errors from the set
		/// </summary>
		protected List<InteractionWatchResult> _SetAttributesErrors = new List<InteractionWatchResult>();
		#endregion // Protected Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// The error list follows the base response fields as an Int32 count and then Result
			// and ResultText pairs.
			writer.Write(_SetAttributesErrors.Count);
			for (int i_SetAttributesErrors = 0; i_SetAttributesErrors < _SetAttributesErrors.Count; ++i_SetAttributesErrors)
				{
				InteractionWatchResult __SetAttributesErrors = _SetAttributesErrors[i_SetAttributesErrors];
				__SetAttributesErrors.SendTo(session, writer);
								}

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}


		internal SetInteractionAttributesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			// An errored response has no error list on the wire; SetAttributesErrors stays the
			// empty list it was constructed with.
			if (this.Error.IsInError)
			{
				return this;
			}
int key_SetAttributesErrors = reader.ReadInt32();
	List<InteractionWatchResult> __temp_SetAttributesErrors = new List<InteractionWatchResult>();

	for (int i_SetAttributesErrors = 0; i_SetAttributesErrors < key_SetAttributesErrors; ++i_SetAttributesErrors)
		{
		InteractionWatchResult __SetAttributesErrors = new InteractionWatchResult();
		__SetAttributesErrors.ReadFrom(session, reader);
		__temp_SetAttributesErrors.Add(__SetAttributesErrors);
}

SetAttributesErrors = __temp_SetAttributesErrors;

			return this;
}
						#endregion // Methods
    }
	
	
	/// <summary>
	/// executes an action on the interaction  (most common interaction request)
	/// </summary>
	internal class ExecuteActionRequest : Request
	{
		#region Private Fields

		/// <summary>
		/// If the request is serializable in the session and should be serialized
		/// </summary>
		protected bool _SessionSerialize;


		/// <summary>
		/// Has _SessionSerialize been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetSessionSerialize = false;
		
				/// <summary>
		/// The WireId
		/// </summary>
		protected uint _WireId;


		/// <summary>
		/// Has _WireId been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetWireId = false;
		
				/// <summary>
		/// The capability id of the interaction - this wil never be set from a server side request
		/// </summary>
		protected int _InteractionCapabilityId;


		/// <summary>
		/// Has _InteractionCapabilityId been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetInteractionCapabilityId = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The MESSAGE ID
		/// </summary>
		public override int ThinBridgeMessageId { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ExecuteAction; } }

		/// <summary>
		/// If the request is serializable in the session and should be serialized
		/// </summary>
		public bool SessionSerialize
		{
			get
			{
				return this._SessionSerialize;
			}

			set
			{
				this._SessionSerialize = value;
				this._InternalUseOnlyHasSetSessionSerialize = true;
			}
		}


		/// <summary>
		/// The WireId
		/// </summary>
		public uint WireId
		{
			get
			{
				return this._WireId;
			}

			set
			{
				this._WireId = value;
				this._InternalUseOnlyHasSetWireId = true;
			}
		}


		/// <summary>
		/// The capability id of the interaction - this wil never be set from a server side request
		/// </summary>
		public virtual int InteractionCapabilityId
		{
			get
			{
				return this._InteractionCapabilityId;
			}

			set
			{
				this._InteractionCapabilityId = value;
				this._InternalUseOnlyHasSetInteractionCapabilityId = true;
			}
		}
		#endregion // Public Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// Each field asserts it was set before it is written, so an unset WireId or capability
			// id is reported instead of being sent as zero; the write order here fixes the read
			// order in ReadFromAfterRequest.
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetSessionSerialize, "SessionSerialize");
			// SessionSerialize is the first field after the base request, ahead of WireId.
			writer.Write(SessionSerialize);
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWireId, "WireId");
			writer.Write(WireId);
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetInteractionCapabilityId, "InteractionCapabilityId");
			writer.Write(InteractionCapabilityId);

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}


		internal ExecuteActionRequest ReadFromAfterRequest(Session session, NotifierReader reader)
	{
	// Read order must stay SessionSerialize, WireId, InteractionCapabilityId, mirroring SendTo.
	SessionSerialize =reader.ReadBoolean();
	WireId =reader.ReadUInt32();
	InteractionCapabilityId =reader.ReadInt32();

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// execute a toggleable action on an interaction
	/// </summary>
	internal class ExecuteToggleActionRequest : ExecuteActionRequest
	{
		#region Private Fields

		/// <summary>
		/// The toggle parameters
		/// </summary>
		protected uint _ToggleParams;


		/// <summary>
		/// Has _ToggleParams been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetToggleParams = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The toggle parameters
		/// </summary>
		public uint ToggleParams
		{
			get
			{
				return this._ToggleParams;
			}

			set
			{
				this._ToggleParams = value;
				this._InternalUseOnlyHasSetToggleParams = true;
			}
		}
		#endregion // Public Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// ToggleParams comes after every ExecuteActionRequest field, so it must be written
			// after base.SendTo returns.
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetToggleParams, "ToggleParams");
			writer.Write(ToggleParams);

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			// The base ReadFrom consumes the ExecuteActionRequest fields first, matching the order
			// SendTo writes them, so ToggleParams is the next value on the wire.
			return ReadFromAfterExecuteActionRequest(session, reader);
		}


		internal ExecuteToggleActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
	{
	ToggleParams =reader.ReadUInt32();

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// execute a toggleable action on an interaction
	/// </summary>
	internal class ExecuteSupervisorToggleActionRequest : ExecuteToggleActionRequest
	{
		#region Private Fields

		/// <summary>
		/// If the participant this action should apply is a supervisor or not
		/// </summary>
		protected bool _IsSupervisor;


		/// <summary>
		/// Has _IsSupervisor been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetIsSupervisor = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// If the participant this action should apply is a supervisor or not
		/// </summary>
		public bool IsSupervisor
		{
			get
			{
				return this._IsSupervisor;
			}

			set
			{
				this._IsSupervisor = value;
				this._InternalUseOnlyHasSetIsSupervisor = true;
			}
		}
		#endregion // Public Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// IsSupervisor is the last field, after the ToggleParams written by the base class.
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetIsSupervisor, "IsSupervisor");
			writer.Write(IsSupervisor);

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			// Field order on the wire is ExecuteActionRequest fields, then ToggleParams, then
			// IsSupervisor; the base chain reads the first two groups before this.
			return ReadFromAfterExecuteToggleActionRequest(session, reader);
		}


		internal ExecuteSupervisorToggleActionRequest ReadFromAfterExecuteToggleActionRequest(Session session, NotifierReader reader)
	{
	IsSupervisor =reader.ReadBoolean();

		return this;
}
				#endregion // Methods
    }
	
	
	/// <summary>
	/// executes a consult or transfer on an interaction
	/// </summary>
	internal class ExecuteConsultTransferActionRequest : ExecuteActionRequest
	{
		#region Constructor
	
		/// <summary>
		/// Constructor
		/// </summary>
		public ExecuteConsultTransferActionRequest()
		{
			// Set the interaction capability id here so the client will not need to specify it.
			base.InteractionCapabilityId = 1;
		}
	
		#endregion // Constructor

		#region Private Fields

		/// <summary>
		/// The WireId
		/// </summary>
		protected uint _TargetWireId;


		/// <summary>
		/// Has _TargetWireId been set. For use by internal framework only.
		/// </summary>
		protected bool _InternalUseOnlyHasSetTargetWireId = false;
		#endregion // Private Fields

		#region Public Fields

		/// <summary>
		/// The capability id of the interaction - this wil never be set from a server side request
		/// </summary>
		public override int InteractionCapabilityId
		{
			get
			{
				int value = base.InteractionCapabilityId;
				// The getter also checks that the stored value is still 1, so a value changed
				// through the base class fails when it is read, including during SendTo.
				base.AssertFieldValueOnGet(1, value, "InteractionCapabilityId");
				return value;
			}

			set
			{
				// Only the value 1 is accepted; the constructor sets it through the base property
				// so this check is never reached during construction.
				base.AssertFieldValueOnSet(1, value, "InteractionCapabilityId");
				base.InteractionCapabilityId = value;
			}
		}

		/// <summary>
		/// The WireId
		/// </summary>
		public uint TargetWireId
		{
			get
			{
				return this._TargetWireId;
			}

			set
			{
				this._TargetWireId = value;
				this._InternalUseOnlyHasSetTargetWireId = true;
			}
		}
		#endregion // Public Fields
		#region Methods

		/// <summary>
		/// Sends the message with ThinBridge.
		/// </summary>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if (!base.SendTo(session, writer))
			{
				return false;
			}
			// TargetWireId follows the base fields, including the capability id, which is fixed at
			// 1 for this request.
			base.AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetTargetWireId, "TargetWireId");
			writer.Write(TargetWireId);

			return true;
		}


		/// <summary>
		/// Reads the message from ThinBridge
		/// </summary>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// Read baseclass fields
			base.ReadFrom(session, reader);
			// The base ReadFrom already read SessionSerialize, WireId and InteractionCapabilityId,
			// so only TargetWireId is left here; reading it before the base fields would take the
			// wrong bytes.
			return ReadFromAfterExecuteActionRequest(session, reader);
		}


		internal ExecuteConsultTransferActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
	{
	// TargetWireId is the only field beyond ExecuteActionRequest, since this class derives from it
	// directly and not from the toggle request.
	TargetWireId =reader.ReadUInt32();

		return this;
}
				#endregion // Methods
    }
}
