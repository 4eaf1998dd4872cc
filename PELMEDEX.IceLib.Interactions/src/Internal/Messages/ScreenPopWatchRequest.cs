/*
 * Builds the request that starts or stops watching for screen pops, carried as one boolean. SendTo
 * writes the base Request part and then StartWatch; ReadFromAfterRequest reads StartWatch once
 * ReadFrom has read the base part.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class ScreenPopWatchRequest : Request
    {
        protected bool _StartWatch;
        /// <summary>
        /// Since false is both the default and a real choice (stop watching), this flag is what
        /// shows StartWatch was assigned.
        /// </summary>
        protected bool _InternalUseOnlyHasSetStartWatch = false;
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
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ScreenPopWatch;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
            writer.Write(this.StartWatch);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal ScreenPopWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Reading through the property turns the flag on, so a decoded request can be sent
            // again.
            this.StartWatch = reader.ReadBoolean();
            return this;
        }
    }
}
