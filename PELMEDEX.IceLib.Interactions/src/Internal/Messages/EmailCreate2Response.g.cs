using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailCreate2Response : Response
    {
        protected uint _InteractionWireId;
        protected bool _InternalUseOnlyHasSetInteractionWireId;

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

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailCreate2;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionWireId, "InteractionWireId");
            writer.Write(InteractionWireId);
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal EmailCreate2Response ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if (base.Error.IsInError == true)
            {
                return this;
            }

            InteractionWireId = reader.ReadUInt32();
            return this;
        }
    }
}
