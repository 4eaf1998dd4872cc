/*
 * Carries the full current attribute list of an attribute monitor, summing up what the set and
 * unset events report piece by piece. Its wire layout matches those events: base Event part,
 * monitor WireId, a count, then each InteractionAttributes entry. SendTo writes these in that
 * order and ReadFromAfterEvent, called after ReadFrom has read the base part, reads them back the
 * same way. The ThinBridge event id is what sets this message apart from the set and unset events.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    // ICE API Interaction AttributeMonitor UpdateEvent
    // Aggregation of the Attribute{Set|Unset}Events: full interaction attribute list reflecting current state
    internal class AttributeMonitorUpdateEvent : Event
    {
        protected AttributeMonitorWireId _MonitorId;
        /// <summary>
        /// MonitorId's setter flips this, so whether the id came from code or from
        /// ReadFromAfterEvent, SendTo sees it as set.
        /// </summary>
        protected bool _InternalUseOnlyHasSetMonitorId = false;
        // WireId of the attribute monitor
        public AttributeMonitorWireId MonitorId
        {
            get
            {
                return _MonitorId;
            }
            set
            {
                _MonitorId = value;
                _InternalUseOnlyHasSetMonitorId = true;
            }
        }
        /// <summary>
        /// Starts as an empty list with no has-set flag, so an update with no interactions is sent
        /// as a count of zero.
        /// </summary>
        protected List<InteractionAttributes> _Interactions = new List<InteractionAttributes>();
        // Attributes of the interactions
        public List<InteractionAttributes> Interactions
        {
            get
            {
                return _Interactions;
            }
            set
            {
                _Interactions = value;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorUpdate;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitorId, "MonitorId");
            MonitorId.SendTo(session,writer);
            // Writing the count ahead of the items lets the reader size its loop; an empty list
            // writes 0 and nothing more.
            writer.Write(_Interactions.Count);
            for (int i=0; i < _Interactions.Count; ++i)
            {
               InteractionAttributes clsItem = _Interactions[i];
               clsItem.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal AttributeMonitorUpdateEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // The WireId is created here since the field holds null until something assigns it.
            this.MonitorId = (new AttributeMonitorWireId());
            this.MonitorId.ReadFrom(session,reader);
            // A zero or negative count reads no items and leaves an empty list; otherwise each
            // entry is read in order and the new list replaces the old one.
            int InteractionsCount = reader.ReadInt32();
            List<InteractionAttributes> Interactionsarray = new List<InteractionAttributes>();
            for (int i=0; i < InteractionsCount; ++i)
            {
               InteractionAttributes clsItem = new InteractionAttributes();
               clsItem.ReadFrom(session, reader);
                Interactionsarray.Add(clsItem);
            }
            this.Interactions = Interactionsarray;
            return this;
        }
    }
}
