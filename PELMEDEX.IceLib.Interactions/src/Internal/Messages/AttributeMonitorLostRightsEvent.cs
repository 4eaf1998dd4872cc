/*
 * Carries the notice that an attribute monitor has lost its rights, and holds only the WireId of
 * that monitor. SendTo writes the base Event part and then the WireId; ReadFrom reads the base
 * part and ReadFromAfterEvent reads the WireId after it.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    // ICE API Interaction AttributeMonitor LostRightsEvent
    // Indicates that rights for an attribute monitor have been lost
    internal class AttributeMonitorLostRightsEvent : Event
    {
        protected AttributeMonitorWireId _MonitorId;
        /// <summary>
        /// Set only by the MonitorId setter, so both a filled-in event and a decoded one report the
        /// field as set.
        /// </summary>
        protected bool _InternalUseOnlyHasSetMonitorId = false;
        // WireId of the attribute monitor that lost rights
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
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorLostRights;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            // A false result from the base Event part ends the send before this check, so the
            // WireId is never written on its own.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitorId, "MonitorId");
            MonitorId.SendTo(session,writer);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal AttributeMonitorLostRightsEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // A new WireId is built because the field is null until assigned, then filled from the
            // stream.
            this.MonitorId = (new AttributeMonitorWireId());
            this.MonitorId.ReadFrom(session,reader);
            return this;
        }
    }
}
