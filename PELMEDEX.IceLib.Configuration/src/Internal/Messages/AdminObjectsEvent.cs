/*
 * Describes configuration-object events that arrive on a session. AdminObjectsEvent holds a
 * version, an InternalAdminObjectType and an XML string. AdminObjectsAddedEvent,
 * AdminObjectsUpdatedEvent and AdminObjectsRemovedEvent reuse that layout unchanged and differ
 * only in the session event id they return. AdminObjectsFoundEvent stands apart: it derives from
 * Event directly and adds Int64 cookie, filter and sort ids and a range string. Each class writes
 * its fields after the base event part and reads them back in the same order through setters that
 * raise the has-set flags.
 */
using System;
using System.Net;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// defines AdminObjectsEvent
    /// </summary>
    internal class AdminObjectsEvent : PELMEDEX.IceLib.Internal.Messages.Event {
        /// <summary>
        /// defines _EventMessageVersion
        /// </summary>
        protected Int32  _EventMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetEventMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetEventMessageVersion;
        /// <summary>
        /// defines _ObjectType
        /// </summary>
        protected InternalAdminObjectType  _ObjectType;
        /// <summary>
        /// defines _InternalUseOnlyHasSetObjectType
        /// </summary>
        protected bool _InternalUseOnlyHasSetObjectType;
        /// <summary>
        /// defines _EventXml
        /// </summary>
        protected String  _EventXml;
        /// <summary>
        /// defines _InternalUseOnlyHasSetEventXml
        /// </summary>
        protected bool _InternalUseOnlyHasSetEventXml;
        /// <summary>
        /// EventMessageVersion
        /// </summary>
        public Int32  EventMessageVersion {
            get {
              return _EventMessageVersion;
            }
            set {
                _EventMessageVersion = value;
                _InternalUseOnlyHasSetEventMessageVersion = true;
            }
        }
        /// <summary>
        /// ObjectType
        /// </summary>
        public InternalAdminObjectType  ObjectType {
            get {
              return _ObjectType;
            }
            // Raises a has-set flag, but SendTo writes ObjectType without checking that flag.
            set {
                _ObjectType = value;
                _InternalUseOnlyHasSetObjectType = true;
            }
        }
        /// <summary>
        /// EventXml
        /// </summary>
        public String  EventXml {
            get {
              return _EventXml;
            }
            set {
                _EventXml = value;
                _InternalUseOnlyHasSetEventXml = true;
            }
        }
        /// <summary>
        /// AdminObjectsEvent overrides no ThinBridgeMessageId here; the three derived events supply
        /// one. After the base event part, this writes the version, the object type and the XML.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventMessageVersion, "EventMessageVersion");            
            writer.Write(EventMessageVersion);

            // ObjectType goes out as its Int32 value with no has-set assertion, so an unassigned
            // type is written as the enum's 0 value. The version and the XML are both checked.
            writer.Write((int)ObjectType );
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventXml, "EventXml");            
            writer.Write(EventXml);
            return true;
        }
        /// <summary>
        /// Reads the Event base part, then this class's three fields.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }
        /// <summary>
        /// Reads in the same order SendTo writes: the version, then the object type as an Int32
        /// cast back to the enum without a range check, then the XML. The derived events reach this
        /// method through base.ReadFrom.
        /// </summary>
        internal AdminObjectsEvent ReadFromAfterEvent(Session session, NotifierReader reader) {          
            EventMessageVersion  = reader.ReadInt32();

            ObjectType = (InternalAdminObjectType)reader.ReadInt32();

         
            EventXml = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines AdminObjectsFoundEvent
    /// </summary>
    internal class AdminObjectsFoundEvent : PELMEDEX.IceLib.Internal.Messages.Event {
        /// <summary>
        /// defines _EventMessageVersion
        /// </summary>
        protected Int32  _EventMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetEventMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetEventMessageVersion;
        /// <summary>
        /// defines _Cookie
        /// </summary>
        protected Int64  _Cookie;
        /// <summary>
        /// defines _InternalUseOnlyHasSetCookie
        /// </summary>
        protected bool _InternalUseOnlyHasSetCookie;
        /// <summary>
        /// defines _ObjectType
        /// </summary>
        protected InternalAdminObjectType  _ObjectType;
        /// <summary>
        /// defines _InternalUseOnlyHasSetObjectType
        /// </summary>
        protected bool _InternalUseOnlyHasSetObjectType;
        /// <summary>
        /// defines _FilterId
        /// </summary>
        protected Int64  _FilterId;
        /// <summary>
        /// defines _InternalUseOnlyHasSetFilterId
        /// </summary>
        protected bool _InternalUseOnlyHasSetFilterId;
        /// <summary>
        /// defines _SortId
        /// </summary>
        protected Int64  _SortId;
        /// <summary>
        /// defines _InternalUseOnlyHasSetSortId
        /// </summary>
        protected bool _InternalUseOnlyHasSetSortId;
        /// <summary>
        /// defines _Range
        /// </summary>
        protected String  _Range;
        /// <summary>
        /// defines _InternalUseOnlyHasSetRange
        /// </summary>
        protected bool _InternalUseOnlyHasSetRange;
        /// <summary>
        /// defines _EventXml
        /// </summary>
        protected String  _EventXml;
        /// <summary>
        /// defines _InternalUseOnlyHasSetEventXml
        /// </summary>
        protected bool _InternalUseOnlyHasSetEventXml;
        /// <summary>
        /// EventMessageVersion
        /// </summary>
        public Int32  EventMessageVersion {
            get {
              return _EventMessageVersion;
            }
            set {
                _EventMessageVersion = value;
                _InternalUseOnlyHasSetEventMessageVersion = true;
            }
        }
        /// <summary>
        /// Cookie
        /// </summary>
        public Int64  Cookie {
            get {
              return _Cookie;
            }
            set {
                _Cookie = value;
                _InternalUseOnlyHasSetCookie = true;
            }
        }
        /// <summary>
        /// ObjectType
        /// </summary>
        public InternalAdminObjectType  ObjectType {
            get {
              return _ObjectType;
            }
            set {
                _ObjectType = value;
                _InternalUseOnlyHasSetObjectType = true;
            }
        }
        /// <summary>
        /// FilterId
        /// </summary>
        public Int64  FilterId {
            get {
              return _FilterId;
            }
            set {
                _FilterId = value;
                _InternalUseOnlyHasSetFilterId = true;
            }
        }
        /// <summary>
        /// SortId
        /// </summary>
        public Int64  SortId {
            get {
              return _SortId;
            }
            set {
                _SortId = value;
                _InternalUseOnlyHasSetSortId = true;
            }
        }
        /// <summary>
        /// Range
        /// </summary>
        public String  Range {
            get {
              return _Range;
            }
            set {
                _Range = value;
                _InternalUseOnlyHasSetRange = true;
            }
        }
        /// <summary>
        /// EventXml
        /// </summary>
        public String  EventXml {
            get {
              return _EventXml;
            }
            set {
                _EventXml = value;
                _InternalUseOnlyHasSetEventXml = true;
            }
        }
        /// <summary>
        /// This id is the only way AdminObjectsFoundEvent is told apart at the bridge; it has no
        /// relation to the three AdminObjectsEvent subclasses.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsFound;
         }
        }
        /// <summary>
        /// After the base event part, writes seven values in order: the version (Int32), Cookie
        /// (Int64), ObjectType (Int32), FilterId (Int64), SortId (Int64), Range (string) and
        /// EventXml (string). Every one except ObjectType passes through
        /// AssertFieldSetBeforeWriting first.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventMessageVersion, "EventMessageVersion");            
            writer.Write(EventMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCookie, "Cookie");            
            writer.Write(Cookie);

            // As in AdminObjectsEvent, the enum is written as its Int32 value with no has-set
            // check, so an unassigned type goes out as 0.
            writer.Write((int)ObjectType );
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFilterId, "FilterId");            
            writer.Write(FilterId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSortId, "SortId");            
            writer.Write(SortId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRange, "Range");            
            writer.Write(Range);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEventXml, "EventXml");            
            writer.Write(EventXml);
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }
        /// <summary>
        /// Must match SendTo value for value. Reading an Int64 where an Int32 was written, or
        /// swapping two fields, would misread every field after it.
        /// </summary>
        internal AdminObjectsFoundEvent ReadFromAfterEvent(Session session, NotifierReader reader) {          
            EventMessageVersion  = reader.ReadInt32();
            Cookie  = reader.ReadInt64();

            // The cast does no range check; any Int32 is stored as an InternalAdminObjectType.
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();

         
            FilterId  = reader.ReadInt64();
            SortId  = reader.ReadInt64();
            Range = reader.ReadString();
            EventXml = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines AdminObjectsAddedEvent
    /// </summary>
    internal class AdminObjectsAddedEvent : AdminObjectsEvent {
        /// <summary>
        /// The payload is the same as AdminObjectsEvent's; only this id marks the message as an
        /// added-objects event.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsAdded;
         }
        }
        /// <summary>
        /// AdminObjectsEvent.SendTo writes every field. This override adds nothing and passes a
        /// false result back.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        /// <summary>
        /// Here base.ReadFrom is AdminObjectsEvent.ReadFrom, which already reads the Event base
        /// part plus the version, type and XML. ReadFromAfterAdminObjectsEvent therefore has
        /// nothing left to read.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterAdminObjectsEvent(session, reader);
        }
        internal AdminObjectsAddedEvent ReadFromAfterAdminObjectsEvent(Session session, NotifierReader reader) {          
            return this;
        }
    }
    /// <summary>
    /// defines AdminObjectsUpdatedEvent
    /// </summary>
    internal class AdminObjectsUpdatedEvent : AdminObjectsEvent {
        /// <summary>
        /// This id is all that separates an updated-objects event from the added and removed ones.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsUpdated;
         }
        }
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        /// <summary>
        /// All fields are read by AdminObjectsEvent.ReadFrom; the follow-up step returns the
        /// instance unchanged.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterAdminObjectsEvent(session, reader);
        }
        internal AdminObjectsUpdatedEvent ReadFromAfterAdminObjectsEvent(Session session, NotifierReader reader) {          
            return this;
        }
    }
    /// <summary>
    /// defines AdminObjectsRemovedEvent
    /// </summary>
    internal class AdminObjectsRemovedEvent : AdminObjectsEvent {
        /// <summary>
        /// This id is all that separates a removed-objects event from the added and updated ones.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AdminObjectsRemoved;
         }
        }
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        /// <summary>
        /// Reading goes the same way as for the other two derived events: the base reads everything
        /// and nothing follows.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterAdminObjectsEvent(session, reader);
        }
        internal AdminObjectsRemovedEvent ReadFromAfterAdminObjectsEvent(Session session, NotifierReader reader) {          
            return this;
        }
    }
}
