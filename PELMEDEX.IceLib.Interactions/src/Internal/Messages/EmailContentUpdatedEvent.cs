/*
 * Carries an event about an email interaction's updated content: the interaction wire id, an error
 * code and description, an XML string, and a dictionary of bodies keyed by string. SendTo writes
 * the base event part, then the four scalar fields, each checked through its has-set flag, then a
 * count followed by key and value string pairs. ReadFrom lets the base consume its part, then
 * ReadFromAfterEvent reads the rest in the same order. The bodies dictionary has no has-set flag,
 * so an empty one is written as a zero count.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;

using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

using PELMEDEX.IceLib.Interactions.Internal.Attributes;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    [ICWSMethod( "OnEmailContentUpdated", 
        DataOnly = true, 
        IsEvent = true, 
        MinimumSupportedStreamVersion = 7148)]
    internal class EmailContentUpdatedEvent : Event
    {
        #region Fields
        protected Dictionary<string, string> _Bodies = new Dictionary<string, string>();
        #endregion // Fields

        #region Public Properties
        public uint InteractionWireId
        {
            get
            {
                return _InteractionWireId;
            }
            set
            {
                _InteractionWireId = value;
                _InternalUseOnlyHasSetInteractionWireId = true;
            }
        }
        protected uint _InteractionWireId;
        protected bool _InternalUseOnlyHasSetInteractionWireId;

        public int ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                _ErrorCode = value;
                _InternalUseOnlyHasSetErrorCode = true;
            }
        }
        protected int _ErrorCode;
        protected bool _InternalUseOnlyHasSetErrorCode;

        public string ErrorDescription
        {
            get
            {
                return _ErrorDescription;
            }
            set
            {
                _ErrorDescription = value;
                _InternalUseOnlyHasSetErrorDescription = true;
            }
        }
        protected string _ErrorDescription;
        protected bool _InternalUseOnlyHasSetErrorDescription;

        public string XmlData
        {
            get
            {
                return _XmlData;
            }
            set
            {
                _XmlData = value;
                _InternalUseOnlyHasSetXmlData = true;
            }
        }
        protected string _XmlData;
        protected bool _InternalUseOnlyHasSetXmlData;

        public Dictionary<string, string> Bodies
        {
            get
            {
                return _Bodies;
            }
            set
            {
                _Bodies = value;
            }
        }

        public override int ThinBridgeMessageId
        {
            // Taken from the session event id set, while the request and reply ids in this
            // namespace come from the manager id set.
            get { return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_EmailContentUpdated; }
        }
        #endregion

        #region Serialization Routines
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionWireId, "InteractionWireId");
            writer.Write(this.InteractionWireId);
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetErrorCode, "ErrorCode");
            writer.Write(this.ErrorCode);
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetErrorDescription, "ErrorDescription");
            writer.Write(this.ErrorDescription);
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetXmlData, "XmlData");
            writer.Write(this.XmlData);
            // Reads Count through the Bodies property, which must not be null; the count precedes
            // the pairs, so a single entry with key a and value x is written as 1, a, x.
            writer.Write(this.Bodies.Count);
            // Pairs go out in the dictionary's enumeration order; the reader does not depend on
            // that order, since it rebuilds the map by key.
            foreach (KeyValuePair<string, string> _77zzCollection7 in this.Bodies)
            {
                // Body.Key
                writer.Write(_77zzCollection7.Key);
                // Body.Value
                writer.Write(_77zzCollection7.Value);
                ;
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal EmailContentUpdatedEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // The base event part has already been consumed by ReadFrom, so reading starts at
            // InteractionWireId; the order must match SendTo.
            this.InteractionWireId = reader.ReadUInt32();
            this.ErrorCode = reader.ReadInt32();
            this.ErrorDescription = reader.ReadString();
            this.XmlData = reader.ReadString();
            int countBodies = (int)reader.ReadInt32();
            // Presizes the map to the declared count; a negative count makes the Dictionary
            // capacity constructor throw ArgumentOutOfRangeException instead of yielding an empty
            // map.
            Dictionary<string, string> readBodies = new Dictionary<string, string>(countBodies);            
            for (int ii = 0; ii < countBodies; ++ii)
            {
                // Body.Key
                string BodyKey = reader.ReadString();
                // Body.Value
                string BodyValue = reader.ReadString();
                // The indexer overwrites, so if the stream repeats a key the later value wins and
                // the map ends with fewer entries than the count read.
                readBodies[BodyKey] = BodyValue;
                ;
            }
            this.Bodies = readBodies;
            return this;
        }
        #endregion
    }
}
