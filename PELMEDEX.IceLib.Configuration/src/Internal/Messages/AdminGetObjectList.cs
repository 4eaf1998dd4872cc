/*
 * Defines the get-object-list request and response, which are matched by both returning
 * eThinManagerReq_AdminGetObjectList as their message id. The request reuses the configuration
 * base body unchanged. The response takes its version and two XML strings from the configuration
 * base response. No field, check or conversion is added here beyond the id.
 */
#pragma warning disable 1591
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// Class to handle a AdminGetObjectListRequest
    /// </summary>
    internal class AdminGetObjectListRequest : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseRequest
    {
        /// <summary>
        /// The configuration base leaves the id to derived classes, and the response below returns
        /// the same constant.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectList; }
        }

        /// <summary>
        /// The base still writes an unset ObjectType, as the enum default, because only version and
        /// InputXml are asserted.
        /// </summary>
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
            return this.ReadFromAfterConfigurationBaseRequest(session, reader);
        }

        /// <summary>
        /// Nothing follows the base fields. If a field is added here, the optional compression flag
        /// read by the base class would no longer be at the end of the stream.
        /// </summary>
        internal AdminGetObjectListRequest ReadFromAfterConfigurationBaseRequest(Session session, NotifierReader reader)
        {
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminGetObjectListRequest
    /// </summary>
    internal class AdminGetObjectListResponse : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseResponse
    {
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectList; }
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
            // Control goes from the base ReadFrom to the base response reader and then to the
            // empty derived step. An error response leaves the version and both XML strings unset.
            base.ReadFrom(session, reader);
            return this.ReadFromAfterConfigurationBaseResponse(session, reader);
        }

        internal AdminGetObjectListResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader)
        {
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
#pragma warning restore 1591
