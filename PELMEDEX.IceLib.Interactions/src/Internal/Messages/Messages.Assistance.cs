/*
 * Defines the binary messages for agent assistance requests: creating, accepting, ignoring and
 * completing a request, posting a message into it, and starting or stopping a watch that returns
 * the request's full state. Every scalar field is paired with a has-set flag that its property
 * setter raises and that SendTo passes to AssertFieldSetBeforeWriting along with the field name.
 * So each field must be assigned before the message is written. The wire layout is purely
 * positional: SendTo writes fields in declaration order and ReadFrom reads them back in the same
 * order, so the two must change together. Request and response classes first write or read their
 * base header and then the payload, and responses skip the payload when Error reports a failure.
 * Participants, text snippets and the watch item are nested inside other messages by calling their
 * SendTo and ReadFrom directly.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    /// <summary>
    /// Pairs a numeric result with its text, written as an Int32 followed by a string. Its SendTo
    /// never calls the base serialization, so only these two values go on the wire.
    /// </summary>
    internal class WatchAgentAssistanceItemResult
        : Message
    {
        #region Variables

        /// <summary>
        /// Backing field for Result. The companion flag below records whether Result was ever
        /// assigned, because a value of zero alone cannot tell an unset field from a real result.
        /// </summary>
        protected int _Result;
        protected bool _InternalUseOnlyHasSetResult;
        protected string _ResultText;
        protected bool _InternalUseOnlyHasSetResultText;

        #endregion

        #region Properties

        /// <summary>
        /// Setting the property raises the has-set flag that SendTo checks, even when the value is
        /// zero. Assigning _Result directly from a subclass would leave the flag false.
        /// </summary>
        public int Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                _InternalUseOnlyHasSetResult = true;
            }
        }

        /// <summary>
        /// A null value is accepted here and still marks the field as set. What happens when a null
        /// string reaches the writer is decided by NotifierWriter, not by this class.
        /// </summary>
        public string ResultText
        {
            get { return _ResultText; }
            set
            {
                _ResultText = value;
                _InternalUseOnlyHasSetResultText = true; ;
            }
        }

        #endregion

        /// <summary>
        /// Writes Result, then ResultText, handing each flag to the assertion first. The order must
        /// match ReadFrom exactly because the stream carries no field tags. It returns true once
        /// both values are written.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItemResult::Result
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResult, "Result");
            writer.Write(Result);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItemResult::ResultText
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultText, "ResultText");
            writer.Write(ResultText);
            return true;
        }

        /// <summary>
        /// Reads in the same order that SendTo writes, and assigns through the properties. A
        /// message read from the stream therefore has every flag set and can be sent again
        /// unchanged.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItemResult::Result
            Result = reader.ReadInt32();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItemResult::ResultText
            ResultText = reader.ReadString();
            // Returns the same instance, now filled in, rather than a new object.
            return this;
        }
    }
    /// <summary>
    /// Identifies one assistance request by its id alone. It is the payload of both the start-watch
    /// and the stop-watch requests in this file.
    /// </summary>
    internal class WatchAgentAssistanceItem
        : Message
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        #endregion

        /// <summary>
        /// Writes only the id string, with no base header. The start-watch and stop-watch requests
        /// embed this object after writing their own header.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItem::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            return true;
        }

        /// <summary>
        /// Reads back the single id string and consumes nothing else from the reader.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.WatchAgentAssistanceItem::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// One person taking part in an assistance request: user name, display name and an Int32 action
    /// code, written in that order.
    /// </summary>
    internal class AssistanceRequestParticipant
        : Message
    {
        #region Variables

        protected string _UserName;
        protected bool _InternalUseOnlyHasSetUserName;
        protected string _DisplayName;
        protected bool _InternalUseOnlyHasSetDisplayName;
        /// <summary>
        /// Action is carried as a raw Int32. This class gives its values no meaning and only copies
        /// them to and from the stream.
        /// </summary>
        protected int _Action;
        protected bool _InternalUseOnlyHasSetAction;

        #endregion

        #region Properties

        public string UserName
        {
            get { return _UserName; }
            set
            {
                _UserName = value;
                _InternalUseOnlyHasSetUserName = true;
            }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                _InternalUseOnlyHasSetDisplayName = true;
            }
        }

        public int Action
        {
            get { return _Action; }
            set
            {
                _Action = value;
                _InternalUseOnlyHasSetAction = true;
            }
        }

        #endregion

        /// <summary>
        /// Writes UserName, DisplayName, then Action. AssistanceRequestItem calls this once per
        /// list entry right after the count, so changing this layout also changes the layout of
        /// every AssistanceRequestItem.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::UserName
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserName, "UserName");
            writer.Write(UserName);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::DisplayName
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
            writer.Write(DisplayName);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::Action
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAction, "Action");
            writer.Write(Action);
            return true;
        }

        /// <summary>
        /// Mirrors SendTo by reading two strings and then an Int32. AssistanceRequestItem calls it
        /// on a freshly created instance for each participant it reads.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::UserName
            UserName = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::DisplayName
            DisplayName = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestParticipant::Action
            Action = reader.ReadInt32();
            return this;
        }
    }
    /// <summary>
    /// One entry of an assistance request's history: timestamp, user name, display name and text,
    /// all carried as strings.
    /// </summary>
    internal class AssistanceRequestTextSnippet
        : Message
    {
        #region Variables

        /// <summary>
        /// The timestamp is kept as a string and passed through untouched. No date parsing or
        /// validation happens in this class.
        /// </summary>
        protected string _Timestamp;
        protected bool _InternalUseOnlyHasSetTimestamp;
        protected string _UserName;
        protected bool _InternalUseOnlyHasSetUserName;
        protected string _DisplayName;
        protected bool _InternalUseOnlyHasSetDisplayName;
        protected string _Text;
        protected bool _InternalUseOnlyHasSetText;

        #endregion

        #region Properties

        public string Timestamp
        {
            get { return _Timestamp; }
            set
            {
                _Timestamp = value;
                _InternalUseOnlyHasSetTimestamp = true;
            }
        }

        public string UserName
        {
            get { return _UserName; }
            set
            {
                _UserName = value;
                _InternalUseOnlyHasSetUserName = true;
            }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                _InternalUseOnlyHasSetDisplayName = true;
            }
        }

        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                _InternalUseOnlyHasSetText = true; ;
            }
        }

        #endregion

        /// <summary>
        /// Writes the four strings in the order Timestamp, UserName, DisplayName, Text. Each one
        /// must have been assigned first, even if only to an empty string, or its flag stays false.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::Timestamp
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTimestamp, "Timestamp");
            writer.Write(Timestamp);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::UserName
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserName, "UserName");
            writer.Write(UserName);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::DisplayName
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
            writer.Write(DisplayName);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::Text
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetText, "Text");
            writer.Write(Text);
            return true;
        }

        /// <summary>
        /// Reads the four strings in the same order as SendTo. Going through the setters raises
        /// every has-set flag.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::Timestamp
            Timestamp = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::UserName
            UserName = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::DisplayName
            DisplayName = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestTextSnippet::Text
            Text = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Full state of one assistance request, as carried by the start-watch response. It holds eight
    /// scalar fields followed by two count-prefixed lists, one of participants and one of history
    /// entries.
    /// </summary>
    internal class AssistanceRequestItem
        : Message
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;
        protected string _InitiationTime;
        protected bool _InternalUseOnlyHasSetInitiationTime;
        protected string _Workgroup;
        protected bool _InternalUseOnlyHasSetWorkgroup;
        protected string _Station;
        protected bool _InternalUseOnlyHasSetStation;
        protected string _Extension;
        protected bool _InternalUseOnlyHasSetExtension;
        protected string _InitiatingUser;
        protected bool _InternalUseOnlyHasSetInitiatingUser;
        /// <summary>
        /// InteractionId is unsigned. SendTo writes it with the uint overload and ReadFrom uses
        /// ReadUInt32, so the two must keep the same type to stay aligned with the fields that
        /// follow.
        /// </summary>
        protected uint _InteractionId;
        protected bool _InternalUseOnlyHasSetInteractionId;
        /// <summary>
        /// State is a raw Int32 that is copied through. No set of allowed values is enforced here.
        /// </summary>
        protected int _State;
        protected bool _InternalUseOnlyHasSetState;
        /// <summary>
        /// Both lists start empty, so a new item with no participants and no history still
        /// serializes each list as a count of zero. The lists have no has-set flags, so SendTo does
        /// not require them to be assigned.
        /// </summary>
        protected List<AssistanceRequestParticipant> _Participants = new List<AssistanceRequestParticipant>();
        protected List<AssistanceRequestTextSnippet> _History = new List<AssistanceRequestTextSnippet>();

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        public string InitiationTime
        {
            get { return _InitiationTime; }
            set
            {
                _InitiationTime = value;
                _InternalUseOnlyHasSetInitiationTime = true;
            }
        }

        public string Workgroup
        {
            get { return _Workgroup; }
            set
            {
                _Workgroup = value;
                _InternalUseOnlyHasSetWorkgroup = true;
            }
        }

        public string Station
        {
            get { return _Station; }
            set
            {
                _Station = value;
                _InternalUseOnlyHasSetStation = true;
            }
        }

        public string Extension
        {
            get { return _Extension; }
            set
            {
                _Extension = value;
                _InternalUseOnlyHasSetExtension = true;
            }
        }

        public string InitiatingUser
        {
            get { return _InitiatingUser; }
            set
            {
                _InitiatingUser = value;
                _InternalUseOnlyHasSetInitiatingUser = true;
            }
        }

        public uint InteractionId
        {
            get { return _InteractionId; }
            set
            {
                _InteractionId = value;
                _InternalUseOnlyHasSetInteractionId = true;
            }
        }

        public int State
        {
            get { return _State; }
            set
            {
                _State = value;
                _InternalUseOnlyHasSetState = true;
            }
        }

        /// <summary>
        /// This setter replaces the list reference and raises no flag. ReadFrom uses it to install
        /// a freshly built list.
        /// </summary>
        public List<AssistanceRequestParticipant> Participants
        {
            get { return _Participants; }
            set { _Participants = value; }
        }

        public List<AssistanceRequestTextSnippet> History
        {
            get { return _History; }
            set { _History = value; }
        }

        #endregion

        /// <summary>
        /// Writes the eight scalar fields in declaration order, then each list as an Int32 count
        /// followed by that many nested records. For example, two participants and one history
        /// entry produce: count 2, then three values for each participant, then count 1, then the
        /// snippet's four strings.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InitiationTime
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInitiationTime, "InitiationTime");
            writer.Write(InitiationTime);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Workgroup
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWorkgroup, "Workgroup");
            writer.Write(Workgroup);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Station
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStation, "Station");
            writer.Write(Station);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Extension
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExtension, "Extension");
            writer.Write(Extension);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InitiatingUser
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInitiatingUser, "InitiatingUser");
            writer.Write(InitiatingUser);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InteractionId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
            writer.Write(InteractionId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::State
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetState, "State");
            writer.Write(State);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Participants
            writer.Write(_Participants.Count);
            // Indexes into the list rather than using foreach. Each participant writes its own
            // fields and passes its own flags to the assertion.
            for (int __i_0 = 0; __i_0 < _Participants.Count; __i_0++)
            {
                AssistanceRequestParticipant item__i_0 = _Participants[__i_0];
                item__i_0.SendTo(session, writer);
            }
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::History
            writer.Write(_History.Count);
            // History follows the participants on the wire. A reader must therefore consume every
            // participant record before it reaches the history count.
            for (int __i_0 = 0; __i_0 < _History.Count; __i_0++)
            {
                AssistanceRequestTextSnippet item__i_0 = _History[__i_0];
                item__i_0.SendTo(session, writer);
            }
            return true;
        }

        /// <summary>
        /// Reads the scalars in the same order as SendTo, then rebuilds both lists from their
        /// counts.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InitiationTime
            InitiationTime = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Workgroup
            Workgroup = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Station
            Station = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Extension
            Extension = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InitiatingUser
            InitiatingUser = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::InteractionId
            InteractionId = reader.ReadUInt32();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::State
            State = reader.ReadInt32();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::Participants
            {
                // The count read here drives the loop. A count of zero gives an empty list, and so
                // does a negative count, because the loop condition is false from the start.
                int __count_0 = reader.ReadInt32();
                // A new list is built and swapped in afterwards instead of clearing the existing
                // one. Any list reference a caller took from Participants earlier keeps its old
                // contents.
                List<AssistanceRequestParticipant> tmp__0 = new List<AssistanceRequestParticipant>();
                for (int i = 0; i < __count_0; i++)
                {
                    // Each element needs a new instance because ReadFrom fills in the object it is
                    // called on.
                    AssistanceRequestParticipant tmp_item__0 = new AssistanceRequestParticipant();
                    tmp_item__0.ReadFrom(session, reader);
                    tmp__0.Add(tmp_item__0);
                }
                // Assigning through the property only replaces the reference.
                Participants = tmp__0;
            }
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AssistanceRequestItem::History
            {
                // Uses the same count-then-records scheme as the participants block. This count is
                // in the right position only after all participant records have been consumed.
                int __count_0 = reader.ReadInt32();
                List<AssistanceRequestTextSnippet> tmp__0 = new List<AssistanceRequestTextSnippet>();
                for (int i = 0; i < __count_0; i++)
                {
                    AssistanceRequestTextSnippet tmp_item__0 = new AssistanceRequestTextSnippet();
                    tmp_item__0.ReadFrom(session, reader);
                    tmp__0.Add(tmp_item__0);
                }
                History = tmp__0;
            }
            // Returns this item, now holding the freshly read lists.
            return this;
        }
    }
    /// <summary>
    /// Asks to start watching an assistance request. Its payload is a single nested
    /// WatchAgentAssistanceItem that carries the request id.
    /// </summary>
    internal class StartWatchAgentAssistanceItemRequest
        : Request
    {
        #region Variables

        /// <summary>
        /// The nested item must be assigned through the property before sending. The item's own id
        /// flag is checked separately when it writes itself.
        /// </summary>
        protected WatchAgentAssistanceItem _AssistanceItemToWatch;
        protected bool _InternalUseOnlyHasSetAssistanceItemToWatch;

        #endregion

        #region Properties

        public WatchAgentAssistanceItem AssistanceItemToWatch
        {
            get { return _AssistanceItemToWatch; }
            set
            {
                _AssistanceItemToWatch = value;
                _InternalUseOnlyHasSetAssistanceItemToWatch = true;
            }
        }

        /// <summary>
        /// Message id for this request. StartWatchAgentAssistanceItemResponse returns the same id.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceItem; }
        }

        #endregion

        /// <summary>
        /// Writes the base request header first and returns false if that write fails, so no
        /// payload follows a header that was not written. After that, the nested item writes its
        /// id.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemRequest::AssistanceItemToWatch
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceItemToWatch, "AssistanceItemToWatch");
            // Delegates to the nested item, which writes only its id string.
            AssistanceItemToWatch.SendTo(session, writer);
            return true;
        }

        /// <summary>
        /// Reads the base header, then hands the rest of the stream to ReadFromAfterRequest. The
        /// value returned by the base call is not used; this instance is returned instead.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads only the payload, for a caller that has already consumed the request header. It
        /// replaces AssistanceItemToWatch with a new instance, so a previously assigned item is
        /// left unmodified.
        /// </summary>
        internal StartWatchAgentAssistanceItemRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemRequest::AssistanceItemToWatch
            AssistanceItemToWatch = new WatchAgentAssistanceItem();
            AssistanceItemToWatch.ReadFrom(session, reader);
            return this;
        }
    }
    /// <summary>
    /// Reply to a start-watch request. It carries the full AssistanceRequestItem after the base
    /// response header.
    /// </summary>
    internal class StartWatchAgentAssistanceItemResponse
        : Response
    {
        #region Variables

        /// <summary>
        /// Stays null when the response is read in error, because ReadFromAfterResponse returns
        /// before creating it.
        /// </summary>
        protected AssistanceRequestItem _AssistanceRequestItem;
        protected bool _InternalUseOnlyHasSetAssistanceRequestItem;

        #endregion

        #region Properties

        public AssistanceRequestItem AssistanceRequestItem
        {
            get { return _AssistanceRequestItem; }
            set
            {
                _AssistanceRequestItem = value;
                _InternalUseOnlyHasSetAssistanceRequestItem = true;
            }
        }

        /// <summary>
        /// Returns the same id as StartWatchAgentAssistanceItemRequest.
        /// </summary>
        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StartWatchAgentAssistanceItem; } }

        #endregion

        /// <summary>
        /// Writes the base response header, then the whole item, including both of its lists. It
        /// returns false only when the base write fails.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;
            //PELMEDEX.IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemResponse::AssistanceRequestItem
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestItem, "AssistanceRequestItem");
            AssistanceRequestItem.SendTo(session, writer);
            return true;
        }

        /// <summary>
        /// The base header must be read first, because ReadFromAfterResponse checks Error before
        /// touching the payload.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        /// <summary>
        /// When Error.IsInError is true, it returns without reading anything further and leaves
        /// AssistanceRequestItem unassigned. Otherwise it builds a new item and fills it, lists
        /// included.
        /// </summary>
        internal StartWatchAgentAssistanceItemResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            //PELMEDEX.IceLib.Interactions.Internal.Messages.StartWatchAgentAssistanceItemResponse::AssistanceRequestItem
            AssistanceRequestItem = new AssistanceRequestItem();
            AssistanceRequestItem.ReadFrom(session, reader);
            return this;
        }
    }
    /// <summary>
    /// Asks to stop watching an assistance request. Its payload has the same layout as the
    /// start-watch request.
    /// </summary>
    internal class StopWatchAgentAssistanceItemRequest
        : Request
    {
        #region Variables

        protected WatchAgentAssistanceItem _AssistanceItemToWatch;
        protected bool _InternalUseOnlyHasSetAssistanceItemToWatch;

        #endregion

        #region Properties

        public WatchAgentAssistanceItem AssistanceItemToWatch
        {
            get { return _AssistanceItemToWatch; }
            set
            {
                _AssistanceItemToWatch = value;
                _InternalUseOnlyHasSetAssistanceItemToWatch = true;
            }
        }

        /// <summary>
        /// This id is what distinguishes it from the start-watch request, whose payload looks the
        /// same.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceItem; }
        }

        #endregion

        /// <summary>
        /// Writes the header first and returns false if the base write fails, then writes the
        /// nested watch item's id.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.StopWatchAgentAssistanceItemRequest::AssistanceItemToWatch
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceItemToWatch, "AssistanceItemToWatch");
            AssistanceItemToWatch.SendTo(session, writer);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads only the payload: it creates a fresh WatchAgentAssistanceItem and lets that item
        /// read its id.
        /// </summary>
        internal StopWatchAgentAssistanceItemRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.StopWatchAgentAssistanceItemRequest::AssistanceItemToWatch
            AssistanceItemToWatch = new WatchAgentAssistanceItem();
            AssistanceItemToWatch.ReadFrom(session, reader);
            return this;
        }
    }
    /// <summary>
    /// Acknowledges a stop-watch request. It has no payload beyond the base response header.
    /// </summary>
    internal class StopWatchAgentAssistanceItemResponse
        : Response
    {
        #region Variables

        #endregion

        #region Properties

        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StopWatchAgentAssistanceItem; } }

        #endregion

        /// <summary>
        /// Nothing follows the base header, so the result depends only on the base write, which is
        /// reported as true on success.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        /// <summary>
        /// Both branches return this because there is no payload to read. The error check keeps the
        /// same shape as the responses that do carry data.
        /// </summary>
        internal StopWatchAgentAssistanceItemResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            return this;
        }
    }
    /// <summary>
    /// Posts a text message into an existing assistance request, identified by its id.
    /// </summary>
    internal class SendAgentAssistanceMessageRequest
        : Request
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;
        protected string _AssistanceMessage;
        protected bool _InternalUseOnlyHasSetAssistanceMessage;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }
        public string AssistanceMessage
        {
            get { return _AssistanceMessage; }
            set
            {
                _AssistanceMessage = value;
                _InternalUseOnlyHasSetAssistanceMessage = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SendAgentAssistanceMessage; }
        }

        #endregion

        /// <summary>
        /// Writes the base header, then the request id and the message text as two strings. Each
        /// string's has-set flag is checked before it is written.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.SendAgentAssistanceMessageRequest::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.SendAgentAssistanceMessageRequest::AssistanceMessage
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceMessage, "AssistanceMessage");
            writer.Write(AssistanceMessage);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads the id and then the message text, in the order SendTo writes them.
        /// </summary>
        internal SendAgentAssistanceMessageRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.SendAgentAssistanceMessageRequest::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.SendAgentAssistanceMessageRequest::AssistanceMessage
            AssistanceMessage = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Acknowledges a posted assistance message. It carries only the base response header.
    /// </summary>
    internal class SendAgentAssistanceMessageResponse
        : Response
    {
        #region Variables

        #endregion

        #region Properties

        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SendAgentAssistanceMessage; } }

        #endregion

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        internal SendAgentAssistanceMessageResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            return this;
        }
    }
    /// <summary>
    /// Opens a new assistance request for an interaction, with a free-text problem description.
    /// </summary>
    internal class CreateAgentAssistanceRequestRequest
        : Request
    {
        #region Variables

        /// <summary>
        /// Unsigned interaction id. Like AssistanceRequestItem.InteractionId, it is written with
        /// the uint overload and read with ReadUInt32.
        /// </summary>
        protected uint _InteractionId;
        protected bool _InternalUseOnlyHasSetInteractionId;
        protected string _ProblemDescription;
        protected bool _InternalUseOnlyHasSetProblemDescription;

        #endregion

        #region Properties

        public uint InteractionId
        {
            get { return _InteractionId; }
            set
            {
                _InteractionId = value;
                _InternalUseOnlyHasSetInteractionId = true;
            }
        }

        public string ProblemDescription
        {
            get { return _ProblemDescription; }
            set
            {
                _ProblemDescription = value;
                _InternalUseOnlyHasSetProblemDescription = true; ;
            }
        }

        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_CreateAgentAssistanceRequest; }
        }

        #endregion

        /// <summary>
        /// Writes the header, then InteractionId, then ProblemDescription. Both must be assigned
        /// through their properties, and assigning zero to InteractionId counts as assigned.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest::InteractionId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
            writer.Write(InteractionId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest::ProblemDescription
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetProblemDescription, "ProblemDescription");
            writer.Write(ProblemDescription);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads the uint id, then the description string, matching the write order.
        /// </summary>
        internal CreateAgentAssistanceRequestRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest::InteractionId
            InteractionId = reader.ReadUInt32();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestRequest::ProblemDescription
            ProblemDescription = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Reply to a create request. On success, its only payload is a single AssistanceRequestId
    /// string.
    /// </summary>
    internal class CreateAgentAssistanceRequestResponse
        : Response
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_CreateAgentAssistanceRequest; } }

        #endregion

        /// <summary>
        /// Writes the base response header, then the assigned id. It returns false only when the
        /// base write fails.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestResponse::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        /// <summary>
        /// Returns before reading the id when Error.IsInError is true. In that case
        /// AssistanceRequestId stays null and its flag stays unset.
        /// </summary>
        internal CreateAgentAssistanceRequestResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            //PELMEDEX.IceLib.Interactions.Internal.Messages.CreateAgentAssistanceRequestResponse::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Accepts an assistance request and sends an accompanying message string.
    /// </summary>
    internal class AcceptAgentAssistanceRequestRequest
        : Request
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;
        protected string _AcceptMessage;
        protected bool _InternalUseOnlyHasSetAcceptMessage;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        public string AcceptMessage
        {
            get { return _AcceptMessage; }
            set
            {
                _AcceptMessage = value;
                _InternalUseOnlyHasSetAcceptMessage = true; ;
            }
        }

        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AcceptAgentAssistanceRequest; }
        }

        #endregion

        /// <summary>
        /// Writes the header, the id, then the accept message. The message must be set even when it
        /// is empty, because its flag is checked like any other.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.AcceptAgentAssistanceRequestRequest::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AcceptAgentAssistanceRequestRequest::AcceptMessage
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAcceptMessage, "AcceptMessage");
            writer.Write(AcceptMessage);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads the id and then the accept message, in write order.
        /// </summary>
        internal AcceptAgentAssistanceRequestRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AcceptAgentAssistanceRequestRequest::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.AcceptAgentAssistanceRequestRequest::AcceptMessage
            AcceptMessage = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Empty acknowledgement for accepting a request; only the base header is read or written.
    /// </summary>
    internal class AcceptAgentAssistanceRequestResponse
        : Response
    {
        #region Variables

        #endregion

        #region Properties

        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AcceptAgentAssistanceRequest; } }

        #endregion

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        internal AcceptAgentAssistanceRequestResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            return this;
        }
    }
    /// <summary>
    /// Declines an assistance request and sends an ignore message alongside the id. Apart from the
    /// message id, its layout is the same as the accept request.
    /// </summary>
    internal class IgnoreAgentAssistanceRequestRequest
        : Request
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;
        protected string _IgnoreMessage;
        protected bool _InternalUseOnlyHasSetIgnoreMessage;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        public string IgnoreMessage
        {
            get { return _IgnoreMessage; }
            set
            {
                _IgnoreMessage = value;
                _InternalUseOnlyHasSetIgnoreMessage = true; ;
            }
        }

        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_IgnoreAgentAssistanceRequest; }
        }

        #endregion

        /// <summary>
        /// Writes the header, the id, then the ignore message, each guarded by its has-set flag.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.IgnoreAgentAssistanceRequestRequest::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            //PELMEDEX.IceLib.Interactions.Internal.Messages.IgnoreAgentAssistanceRequestRequest::IgnoreMessage
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIgnoreMessage, "IgnoreMessage");
            writer.Write(IgnoreMessage);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads the id and then the ignore message, in write order.
        /// </summary>
        internal IgnoreAgentAssistanceRequestRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.IgnoreAgentAssistanceRequestRequest::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            //PELMEDEX.IceLib.Interactions.Internal.Messages.IgnoreAgentAssistanceRequestRequest::IgnoreMessage
            IgnoreMessage = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// Empty acknowledgement for ignoring a request; only the base header is read or written.
    /// </summary>
    internal class IgnoreAgentAssistanceRequestResponse
        : Response
    {
        #region Variables

        #endregion

        #region Properties

        public override int ThinBridgeMessageId
        { get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_IgnoreAgentAssistanceRequest; } }

        #endregion

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        internal IgnoreAgentAssistanceRequestResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if(Error.IsInError)
                return this; // Error. 
            return this;
        }
    }
    /// <summary>
    /// Closes out an assistance request. The only payload after the header is the request's id.
    /// </summary>
    internal class CompleteAgentAssistanceRequestRequest
        : Request
    {
        #region Variables

        protected string _AssistanceRequestId;
        protected bool _InternalUseOnlyHasSetAssistanceRequestId;

        #endregion

        #region Properties

        public string AssistanceRequestId
        {
            get { return _AssistanceRequestId; }
            set
            {
                _AssistanceRequestId = value;
                _InternalUseOnlyHasSetAssistanceRequestId = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_CompleteAgentAssistanceRequest; }
        }

        #endregion

        /// <summary>
        /// Writes the header, then the id string. It returns false only when the base write fails.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Send base.
            if (base.SendTo(session, writer) == false)
                return false;

            //PELMEDEX.IceLib.Interactions.Internal.Messages.CompleteAgentAssistanceRequestRequest::AssistanceRequestId
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAssistanceRequestId, "AssistanceRequestId");
            writer.Write(AssistanceRequestId);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // Read base.
            base.ReadFrom(session, reader);

            return ReadFromAfterRequest(session, reader);
        }

        /// <summary>
        /// Reads the single id string that follows the header and returns this instance.
        /// </summary>
        internal CompleteAgentAssistanceRequestRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            //PELMEDEX.IceLib.Interactions.Internal.Messages.CompleteAgentAssistanceRequestRequest::AssistanceRequestId
            AssistanceRequestId = reader.ReadString();
            return this;
        }
    }
}
