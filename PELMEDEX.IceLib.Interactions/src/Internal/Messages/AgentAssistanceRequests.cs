/*
 * Defines the wire messages for agent assistance and help requests, each writing its fields to a
 * NotifierWriter and reading them back from a NotifierReader in one fixed order. Top-level
 * requests, responses and events first let the base class write its part and stop if base.SendTo
 * returns false. On the reading side they call base.ReadFrom and then a ReadFromAfter method for
 * the payload. AgentAssistanceListItem and HelpRequestDetails skip the base calls and are written
 * inline inside other messages. Each property setter records that its field was set, and SendTo
 * hands those records to AssertFieldSetBeforeWriting before each write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    /// <summary>
    /// Response with no payload beyond what the base Response writes and reads, whether or not it
    /// reports an error.
    /// </summary>
    internal class CompleteAgentAssistanceRequestResponse : Response
    {
        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.CompleteAgentAssistanceRequest; }
        }

        /// <summary>
        /// Nothing is added after the base part, so a false from the base is passed straight
        /// through and otherwise the result is true.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            // ReadFromAfterResponse reads only what follows the base part, so it can also be used
            // on a reader that is already past it.
            return ReadFromAfterResponse(session, reader);
        }

        internal CompleteAgentAssistanceRequestResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // An error response carries nothing after the base part, and a successful one carries
            // nothing either, so both paths return the same object.
            if (Error.IsInError)
            {
                return this;
            }
            
            return this;
        }
    }

    #region AgentAssistanceListItem

    /// <summary>
    /// Nested item written inline inside GetAgentAssistanceRequestListResponse; it makes no base
    /// calls, so its whole encoding is the request id string.
    /// </summary>
    internal class AgentAssistanceListItem : Message
    {
        protected string _AssistanceRequestId;
        /// <summary>
        /// Set by the AssistanceRequestId setter and checked in SendTo; ReadFrom also goes through
        /// the setter, so an item read from the wire can be written again unchanged.
        /// </summary>
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set { _AssistanceRequestId = value; _InternalUseOnlyHasSetAssistanceRequestId = true; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // The set flag and the field name go to AssertFieldSetBeforeWriting before the value
            // is written; every field in this file follows the same pattern.
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            AssistanceRequestId = reader.ReadString();
            return this;
        }
    }

    #endregion

    #region GetAgentAssistanceRequestList

    /// <summary>
    /// Request with no payload of its own; only the base Request part goes on the wire.
    /// </summary>
    internal class GetAgentAssistanceRequestListRequest : Request
    {
        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.GetAgentAssistanceRequestList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal GetAgentAssistanceRequestListRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            return this;
        }
    }

    internal class GetAgentAssistanceRequestListResponse : Response
    {
        /// <summary>
        /// Starts empty, so a response sent without adding items writes a count of 0 and no items.
        /// </summary>
        protected List<AgentAssistanceListItem> _AssistanceRequests = new List<AgentAssistanceListItem>();
        public List<AgentAssistanceListItem> AssistanceRequests
        {
            get { return _AssistanceRequests; }
            set { _AssistanceRequests = value; }
        }

        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.GetAgentAssistanceRequestList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The count prefix tells the reader how many items follow; with two items the stream
            // holds 2, then the first id string, then the second.
            writer.Write(_AssistanceRequests.Count);
            for (int i = 0; i < _AssistanceRequests.Count; i++)
            {
                AgentAssistanceListItem assistanceRequestItem = _AssistanceRequests[i];
                assistanceRequestItem.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal GetAgentAssistanceRequestListResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // On an error response nothing follows the base part, so no count is read and the list
            // keeps its previous contents.
            if (Error.IsInError)
            {
                return this;
            }
            int assistanceRequestCount = reader.ReadInt32();
            // A fresh list is filled and assigned at the end, so reading replaces earlier contents
            // rather than appending; a count of 0 yields an empty list.
            List<AgentAssistanceListItem> assistanceRequests = new List<AgentAssistanceListItem>();
            for (int i = 0; i < assistanceRequestCount; i++)
            {
                AgentAssistanceListItem assistanceRequest = new AgentAssistanceListItem();
                assistanceRequest.ReadFrom(session, reader);
                assistanceRequests.Add(assistanceRequest);
            }
            AssistanceRequests = assistanceRequests;
            return this;
        }
    }

    #endregion

    #region AgentHelpResponse

    /// <summary>
    /// Carries an answer to a help request: Workgroup, Agent, Station, Extension,
    /// ProblemDescription and WireId written flat, followed by WillHelp and the Response text.
    /// </summary>
    internal class AgentHelpResponseRequest : Request
    {
        #region Fields
        protected string _Workgroup;
        protected bool _InternalUseOnlyHasSetWorkgroup;
        protected string _Agent;
        protected bool _InternalUseOnlyHasSetAgent;
        protected string _Station;
        protected bool _InternalUseOnlyHasSetStation;
        protected string _Extension;
        protected bool _InternalUseOnlyHasSetExtension;
        protected string _ProblemDescription;
        protected bool _InternalUseOnlyHasSetProblemDescription;
        /// <summary>
        /// Written and read as a 32-bit unsigned integer, unlike the string fields around it.
        /// </summary>
        protected uint _WireId;
        protected bool _InternalUseOnlyHasSetWireId;
        protected bool _WillHelp;
        protected bool _InternalUseOnlyHasSetWillHelp;
        protected string _Response;
        protected bool _InternalUseOnlyHasSetResponse;
        #endregion

        #region Public Properties
        public string Workgroup
        {
            get { return _Workgroup; }
            set { _Workgroup = value; _InternalUseOnlyHasSetWorkgroup = true; }
        }

        public string Agent
        {
            get { return _Agent; }
            set { _Agent = value; _InternalUseOnlyHasSetAgent = true; }
        }

        public string Station
        {
            get { return _Station; }
            set { _Station = value; _InternalUseOnlyHasSetStation = true; }
        }

        public string Extension
        {
            get { return _Extension; }
            set { _Extension = value; _InternalUseOnlyHasSetExtension = true; }
        }

        public string ProblemDescription
        {
            get { return _ProblemDescription; }
            set { _ProblemDescription = value; _InternalUseOnlyHasSetProblemDescription = true; }
        }

        public uint WireId
        {
            get { return _WireId; }
            set { _WireId = value; _InternalUseOnlyHasSetWireId = true; }
        }
        
        public bool WillHelp
        {
            get { return _WillHelp; }
            set { _WillHelp = value; _InternalUseOnlyHasSetWillHelp = true; }
        }
        
        public string Response
        {
            get { return _Response; }
            set { _Response = value; _InternalUseOnlyHasSetResponse = true; }
        }
        #endregion

        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.AgentHelpResponse; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The write order here must match the read order in ReadFromAfterRequest exactly; the
            // stream holds values without names, so swapping two lines would make the reader
            // assign values to the wrong fields.
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWorkgroup, "Workgroup");
            writer.Write(Workgroup);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAgent, "Agent");
            writer.Write(Agent);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetStation, "Station");
            writer.Write(Station);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetExtension, "Extension");
            writer.Write(Extension);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetProblemDescription, "ProblemDescription");
            writer.Write(ProblemDescription);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWireId, "WireId");
            // WireId goes out as a uint, so it stays paired with ReadUInt32 on the reading side.
            writer.Write(WireId);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWillHelp, "WillHelp");
            writer.Write(WillHelp);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetResponse, "Response");
            writer.Write(Response);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal AgentHelpResponseRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Each read goes through the property setter, which also marks the field as set, so
            // the object can be sent on again without further assignment.
            Workgroup = reader.ReadString();
            Agent = reader.ReadString();
            Station = reader.ReadString();
            Extension = reader.ReadString();
            ProblemDescription = reader.ReadString();
            WireId = reader.ReadUInt32();
            WillHelp = reader.ReadBoolean();
            Response = reader.ReadString();
            return this;
        }
    }

    /// <summary>
    /// Response with no payload after the base part; success and error read the same.
    /// </summary>
    internal class AgentHelpResponseResponse : Response
    {
        
        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.AgentHelpResponse; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal AgentHelpResponseResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }

    #endregion

    #region HelpRequestDetails

    /// <summary>
    /// Help-request body embedded in AgentHelpRequestEvent and AgentHelpSupvResponseEvent; like
    /// AgentAssistanceListItem, it makes no base calls and writes only its own fields.
    /// </summary>
    internal class HelpRequestDetails : Message
    {
        protected string _Workgroup;
        protected bool _InternalUseOnlyHasSetWorkgroup;
        protected string _Agent;
        protected bool _InternalUseOnlyHasSetAgent;
        protected string _Station;
        protected bool _InternalUseOnlyHasSetStation;
        protected string _Extension;
        protected bool _InternalUseOnlyHasSetExtension;
        protected string _ProblemDescription;
        protected bool _InternalUseOnlyHasSetProblemDescription;
        protected uint _WireId;
        protected bool _InternalUseOnlyHasSetWireId;

        public string Workgroup
        {
            get { return _Workgroup; }
            set { _Workgroup = value; _InternalUseOnlyHasSetWorkgroup = true; }
        }

        public string Agent
        {
            get { return _Agent; }
            set { _Agent = value; _InternalUseOnlyHasSetAgent = true; }
        }

        public string Station
        {
            get { return _Station; }
            set { _Station = value; _InternalUseOnlyHasSetStation = true; }
        }

        public string Extension
        {
            get { return _Extension; }
            set { _Extension = value; _InternalUseOnlyHasSetExtension = true; }
        }

        public string ProblemDescription
        {
            get { return _ProblemDescription; }
            set { _ProblemDescription = value; _InternalUseOnlyHasSetProblemDescription = true; }
        }

        public uint WireId
        {
            get { return _WireId; }
            set { _WireId = value; _InternalUseOnlyHasSetWireId = true; }
        }

        /// <summary>
        /// The write order Workgroup, Agent, Station, Extension, ProblemDescription, WireId must
        /// stay aligned with ReadFrom below.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWorkgroup, "Workgroup");
            writer.Write(Workgroup);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetAgent, "Agent");
            writer.Write(Agent);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetStation, "Station");
            writer.Write(Station);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetExtension, "Extension");
            writer.Write(Extension);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetProblemDescription, "ProblemDescription");
            writer.Write(ProblemDescription);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWireId, "WireId");
            writer.Write(WireId);
            return true;
        }
        /// <summary>
        /// Reads in the same order SendTo writes; there is no base call because the enclosing event
        /// has already read its own base part.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            Workgroup = reader.ReadString();
            Agent = reader.ReadString();
            Station = reader.ReadString();
            Extension = reader.ReadString();
            ProblemDescription = reader.ReadString();
            WireId = reader.ReadUInt32();
            return this;
        }
    }

    #endregion

    /// <summary>
    /// Event whose whole payload is one HelpRequestDetails written inline after the base Event
    /// part.
    /// </summary>
    internal class AgentHelpRequestEvent : Event
    {
        protected HelpRequestDetails _HelpRequest;
        protected bool _InternalUseOnlyHasSetHelpRequest;

        public HelpRequestDetails HelpRequest { get { return _HelpRequest; } set { _HelpRequest = value; _InternalUseOnlyHasSetHelpRequest = true; } }

        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.AgentHelpResponse; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetHelpRequest, "HelpRequest");
            // Delegates to the nested object, which writes its six fields directly into the same
            // writer.
            HelpRequest.SendTo(session, writer);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal AgentHelpRequestEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // A new details object is created on every read, so any previously held HelpRequest is
            // replaced rather than updated.
            HelpRequest = new HelpRequestDetails();
            HelpRequest.ReadFrom(session, reader);
            return this;
        }
    }

    /// <summary>
    /// Event carrying a reply to a help request: the original request details followed by WillHelp,
    /// the Responder and the Response text.
    /// </summary>
    internal class AgentHelpSupvResponseEvent : Event
    {
        protected HelpRequestDetails _HelpRequest;
        protected bool _InternalUseOnlyHasSetHelpRequest;
        protected bool _WillHelp;
        protected bool _InternalUseOnlyHasSetWillHelp;
        protected string _Responder;
        protected bool _InternalUseOnlyHasSetResponder;
        protected string _Response;
        protected bool _InternalUseOnlyHasSetResponse;

        public HelpRequestDetails HelpRequest { get { return _HelpRequest; } set { _HelpRequest = value; _InternalUseOnlyHasSetHelpRequest = true; } }
        public bool WillHelp { get { return _WillHelp; } set { _WillHelp = value; _InternalUseOnlyHasSetWillHelp = true; } }
        public string Responder { get { return _Responder; } set { _Responder = value; _InternalUseOnlyHasSetResponder = true; } }
        public string Response { get { return _Response; } set { _Response = value; _InternalUseOnlyHasSetResponse = true; } }

        public override int ThinBridgeMessageId
        {
            get { return ThinBridgeMessageType.AgentHelpSupvResponseEvent; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            // The details block must come first because ReadFromAfterEvent reads it before the
            // three trailing fields.
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetHelpRequest, "HelpRequest");
            HelpRequest.SendTo(session, writer);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetWillHelp, "WillHelp");
            writer.Write(WillHelp);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetResponder, "Responder");
            writer.Write(Responder);
            AssertFieldSetBeforeWriting(this._InternalUseOnlyHasSetResponse, "Response");
            writer.Write(Response);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal AgentHelpSupvResponseEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // Mirrors SendTo: the details block, then one boolean, then two strings.
            HelpRequest = new HelpRequestDetails();
            HelpRequest.ReadFrom(session, reader);
            WillHelp = reader.ReadBoolean();
            Responder = reader.ReadString();
            Response = reader.ReadString();
            return this;
        }
    }
}
