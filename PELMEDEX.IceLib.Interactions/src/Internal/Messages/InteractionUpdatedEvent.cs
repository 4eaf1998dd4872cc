/*
 * Carries an update for one interaction: its WireId and a list of attribute name and value pairs.
 * SendTo writes the base Event part, the id, a count and each pair; ReadFromAfterEvent reads the
 * id, the count and that many pairs after ReadFrom has read the base part. The order of these
 * fields is the only thing keeping writer and reader in step.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class InteractionUpdatedEvent : Event
    {
        protected uint _WireId;
        protected bool _InternalUseOnlyHasSetWireId = false;
        public uint WireId
        {
            get
            {
                return _WireId;
            }
            set
            {
                _WireId = value;
                _InternalUseOnlyHasSetWireId = true;
            }
        }
        /// <summary>
        /// Has no has-set flag and starts empty, so an update with no attributes is sent as a count
        /// of zero.
        /// </summary>
        protected List<AttributeNameValuePair> _Attributes = new List<AttributeNameValuePair>();
        public List<AttributeNameValuePair> Attributes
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
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_InteractionUpdated;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
            writer.Write(this.WireId);
            // The count goes ahead of the pairs; three attributes write 3 and then each pair
            // through its own SendTo, in list order.
            writer.Write(_Attributes.Count);
            for (int i=0; i < _Attributes.Count; ++i)
            {
               AttributeNameValuePair clsItem = _Attributes[i];
               clsItem.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal InteractionUpdatedEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            this.WireId = reader.ReadUInt32();
            // For a count of zero or below the loop never runs and the event gets an empty list;
            // otherwise a new pair is made and filled for each entry, and the finished list
            // replaces the current one.
            int AttributesCount = reader.ReadInt32();
            List<AttributeNameValuePair> Attributesarray = new List<AttributeNameValuePair>();
            for (int i=0; i < AttributesCount; ++i)
            {
               AttributeNameValuePair clsItem = new AttributeNameValuePair();
               clsItem.ReadFrom(session, reader);
                Attributesarray.Add(clsItem);
            }
            this.Attributes = Attributesarray;
            return this;
        }
    }
}
