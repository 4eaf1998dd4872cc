/*
 * Carries an auto-answer notice for one interaction, given by its numeric WireId. SendTo writes
 * the base Event part and then the WireId; ReadFromAfterEvent reads the WireId once ReadFrom has
 * read the base part.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class InteractionAutoAnswerEvent : Event
    {
        protected uint _WireId;
        /// <summary>
        /// A uint defaults to 0, which looks like any other id, so this flag is what records
        /// whether WireId was actually assigned.
        /// </summary>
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
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_InteractionAutoAnswer;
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
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal InteractionAutoAnswerEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // Assigning through the property sets the flag, so the decoded event passes the check
            // if it is sent again.
            this.WireId = reader.ReadUInt32();
            return this;
        }
    }
}
