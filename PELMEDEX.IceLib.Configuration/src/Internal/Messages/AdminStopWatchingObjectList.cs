/*
 * Carries a request to stop watching one admin object type, and its reply. The request writes only
 * the base fields and the object type as an int, and ReadFromAfterRequest reads that int back
 * after the base fields. The reply adds nothing after the base response, and both use the same
 * message id.
 */
#pragma warning disable 1591
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// Request to stop watching for updates in a list of AdminObjects
    /// </summary>
    internal class AdminStopWatchingObjectListRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        /// <summary>
        /// The AdminObjectType being watched
        /// </summary>
        public InternalAdminObjectType ObjectType
        {
            get
            {
                return _ObjectType;
            }

            set
            {
                _ObjectType = value;
                // Marks the type as assigned; SendTo does not check this flag, so an unassigned
                // type is sent as the enum's default value.
                _InternalUseOnlyHasSetObjectType = true;
            }
        }

        protected InternalAdminObjectType _ObjectType;
        protected bool _InternalUseOnlyHasSetObjectType = false;

        public override int ThinBridgeMessageId
        {
            get { return InternalThinManagerEventIds.eThinManagerReq_AdminStopWatchingObjectList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // When the base fields fail to write, the type is not written and false is returned.
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            writer.Write((int)ObjectType);
            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterRequest(session, reader);
        }

        internal AdminStopWatchingObjectListRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // The cast does not check that the int names a defined member, so an unknown value is
            // stored as it arrived.
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminStopWatchingObjectListRequest
    /// </summary>
    internal class AdminStopWatchingObjectListResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        public override int ThinBridgeMessageId
        {
            // Same id as the request, pairing the reply with it.
            get { return InternalThinManagerEventIds.eThinManagerReq_AdminStopWatchingObjectList; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterResponse(session, reader);
        }

        internal AdminStopWatchingObjectListResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // Both branches return this object; no payload is read.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
#pragma warning restore 1591
