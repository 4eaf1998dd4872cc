/*
 * Carries a new call history item to the ThinBridge notifier stream and back. SendTo writes the
 * base Event part and then the InteractionHistoryItem through its own SendTo; ReadFrom reads the
 * base part and ReadFromAfterEvent reads the item after it.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class HistNewCallHistoryItemEvent : Event
    {
        protected InteractionHistoryItem _HistoryItem;
        /// <summary>
        /// Turned on only by the HistoryItem setter, so a decoded event counts as set and can be
        /// sent again.
        /// </summary>
        protected bool _InternalUseOnlyHasSetHistoryItem = false;
        public InteractionHistoryItem HistoryItem
        {
            get
            {
                return _HistoryItem;
            }
            set
            {
                _HistoryItem = value;
                _InternalUseOnlyHasSetHistoryItem = true;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_HistNewCallHistoryItem;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            // Because the item is written by calling its own SendTo, an unset item would be null
            // at this point, which is why the flag is checked first.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHistoryItem, "HistoryItem");
            this.HistoryItem.SendTo(session,writer);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal HistNewCallHistoryItemEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // A new InteractionHistoryItem is made since the field is null until assigned, then
            // filled from the stream.
            this.HistoryItem = (new InteractionHistoryItem());
            this.HistoryItem.ReadFrom(session,reader);
            return this;
        }
    }
}
