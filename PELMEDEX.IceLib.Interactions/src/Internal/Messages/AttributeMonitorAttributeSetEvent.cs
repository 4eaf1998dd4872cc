/*
 * Carries the notice that attributes were set on an attribute monitor, and moves it to and from
 * the ThinBridge notifier stream. SendTo writes the base Event part, then the monitor WireId, then
 * a count followed by each InteractionAttributes entry. ReadFrom reads the base part and hands off
 * to ReadFromAfterEvent, which reads the same fields in the same order. The two sides must stay in
 * step, because only the order tells the reader which value is which.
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
    // ICE API Interaction AttributeMonitor AttributeSetEvent
    // Indicates attributes were set on an attribute monitor
    internal class AttributeMonitorAttributeSetEvent : Event
    {
        protected AttributeMonitorWireId _MonitorId;
        /// <summary>
        /// Turns true only through the MonitorId setter, so a decoded event also has it set and can
        /// be sent again unchanged.
        /// </summary>
        protected bool _InternalUseOnlyHasSetMonitorId = false;
        // WireId of the attribute monitor that got these attributes set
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
        /// This list has no has-set flag and starts empty, so an event sent without assigning it
        /// writes a count of zero and no items.
        /// </summary>
        protected List<InteractionAttributes> _Interactions = new List<InteractionAttributes>();
        // Attributes that were set on the interactions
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
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorAttributeSet;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // If the base Event part does not write, none of this event's payload is written and
            // false is passed back to the caller.
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitorId, "MonitorId");
            MonitorId.SendTo(session,writer);
            // The count goes first so the reader knows how many items follow; for two entries this
            // writes 2, then each item in list order.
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

        internal AttributeMonitorAttributeSetEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // The field starts null, so a new WireId is created before its own ReadFrom fills it.
            this.MonitorId = (new AttributeMonitorWireId());
            this.MonitorId.ReadFrom(session,reader);
            // A count of zero or below never enters the loop, so the event ends up with an empty
            // list.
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
