/*
 * Builds the request that sets a wrapup code: two interaction ids, a wrapup segment id and a
 * wrapup attribute value. SendTo writes the base Request part and then these four fields in order;
 * ReadFromAfterRequest reads them in the same order once ReadFrom has read the base part. The two
 * ids are both uints with no label on the wire, so swapping them on only one side would go
 * unnoticed while setting the wrapup on the wrong interaction.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class SetWrapupCodeRequest : Request
    {
        protected uint _InteractionId;
        /// <summary>
        /// Each field has its own has-set flag, because 0 for the numbers and null for the string
        /// cannot show whether they were assigned.
        /// </summary>
        protected bool _InternalUseOnlyHasSetInteractionId = false;
        public uint InteractionId
        {
            get
            {
                return _InteractionId;
            }
            set
            {
                _InteractionId = value;
                _InternalUseOnlyHasSetInteractionId = true;
            }
        }
        protected uint _InteractionIdToSetWrapup;
        protected bool _InternalUseOnlyHasSetInteractionIdToSetWrapup = false;
        public uint InteractionIdToSetWrapup
        {
            get
            {
                return _InteractionIdToSetWrapup;
            }
            set
            {
                _InteractionIdToSetWrapup = value;
                _InternalUseOnlyHasSetInteractionIdToSetWrapup = true;
            }
        }
        /// <summary>
        /// A signed int, unlike the two uint ids, so the reader must use ReadInt32 for it and
        /// ReadUInt32 for the ids.
        /// </summary>
        protected int _WrapupSegmentId;
        protected bool _InternalUseOnlyHasSetWrapupSegmentId = false;
        public int WrapupSegmentId
        {
            get
            {
                return _WrapupSegmentId;
            }
            set
            {
                _WrapupSegmentId = value;
                _InternalUseOnlyHasSetWrapupSegmentId = true;
            }
        }
        protected string _WrapupAttributeValue;
        protected bool _InternalUseOnlyHasSetWrapupAttributeValue = false;
        public string WrapupAttributeValue
        {
            get
            {
                return _WrapupAttributeValue;
            }
            set
            {
                _WrapupAttributeValue = value;
                _InternalUseOnlyHasSetWrapupAttributeValue = true;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SetWrapupCode;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            // Each check comes right before its write, so a missing WrapupAttributeValue is found
            // only after the three numbers have been written.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionId, "InteractionId");
            writer.Write(this.InteractionId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInteractionIdToSetWrapup, "InteractionIdToSetWrapup");
            writer.Write(this.InteractionIdToSetWrapup);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWrapupSegmentId, "WrapupSegmentId");
            writer.Write(this.WrapupSegmentId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWrapupAttributeValue, "WrapupAttributeValue");
            writer.Write(this.WrapupAttributeValue);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal SetWrapupCodeRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // InteractionId is read first and InteractionIdToSetWrapup second, matching SendTo;
            // every setter turns its flag on, so the decoded request can be sent again.
            this.InteractionId = reader.ReadUInt32();
            this.InteractionIdToSetWrapup = reader.ReadUInt32();
            this.WrapupSegmentId = reader.ReadInt32();
            this.WrapupAttributeValue = reader.ReadString();
            return this;
        }
    }
}
