using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailGetContentsRequest : InteractionRequest
    {
        protected bool _StartWatch;
        protected bool _InternalUseOnlyHasSetStartWatch;
        protected bool _SendContentsWithEvent;
        protected bool _InternalUseOnlyHasSetSendContentsWithEvent;

        public bool StartWatch
        {
            get
            {
                return _StartWatch;
            }

            set
            {
                _StartWatch = value;
                _InternalUseOnlyHasSetStartWatch = true;
            }
        }

        public bool SendContentsWithEvent
        {
            get
            {
                return _SendContentsWithEvent;
            }

            set
            {
                _SendContentsWithEvent = value;
                _InternalUseOnlyHasSetSendContentsWithEvent = true;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailGetContents;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
            writer.Write(StartWatch);
            bool rmi_shouldSend = true;
            if (_InternalUseOnlyHasSetSendContentsWithEvent == true)
            {
                AssertIsAllowedToSendOptionalField(rmi_shouldSend, "SendContentsWithEvent");
                writer.Write(SendContentsWithEvent);
            }
            else
            {
                rmi_shouldSend = false;
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailGetContentsRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            StartWatch = reader.ReadBoolean();
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                SendContentsWithEvent = reader.ReadBoolean();
            }

            return this;
        }
    }
}
