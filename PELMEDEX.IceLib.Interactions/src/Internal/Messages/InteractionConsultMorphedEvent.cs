/*
 * Carries the notice that a consult interaction changed into another, giving both the old WireId
 * and the new one. SendTo writes the base Event part, then WireId, then NewWireId;
 * ReadFromAfterEvent reads the two ids in that same order after ReadFrom has read the base part.
 * Since both are plain uints, swapping the order on only one side would silently exchange them.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class InteractionConsultMorphedEvent : Event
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
        protected uint _NewWireId;
        /// <summary>
        /// Checked separately from WireId's flag, so each id must be assigned on its own before
        /// sending.
        /// </summary>
        protected bool _InternalUseOnlyHasSetNewWireId = false;
        public uint NewWireId
        {
            get
            {
                return _NewWireId;
            }
            set
            {
                _NewWireId = value;
                _InternalUseOnlyHasSetNewWireId = true;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_InteractionConsultMorphed;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            // Each id is checked right before it is written, so a missing NewWireId is caught only
            // after WireId has already gone to the writer.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
            writer.Write(this.WireId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNewWireId, "NewWireId");
            writer.Write(this.NewWireId);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal InteractionConsultMorphedEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // The first uint read is the old id and the second the new one, matching the write
            // order in SendTo.
            this.WireId = reader.ReadUInt32();
            this.NewWireId = reader.ReadUInt32();
            return this;
        }
    }
}
