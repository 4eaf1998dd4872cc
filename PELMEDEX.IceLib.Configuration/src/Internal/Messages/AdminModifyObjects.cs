/*
 * Carries a modify-objects request and its reply under the shared id
 * eThinManagerReq_AdminModifyObjects. Serialization belongs wholly to the configuration base
 * classes. The request sends version, object type, InputXml and, when set, SupportsCompression.
 * The reply returns version, ResponseXml and ResultsXml unless the base header reports an error.
 * The overrides here only chain to those base methods.
 */
#pragma warning disable 1591
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// Class to handle a AdminModifyObjectsRequest
    /// </summary>
    internal class AdminModifyObjectsRequest : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseRequest
    {
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminModifyObjects; }
        }

        /// <summary>
        /// If SupportsCompression was never set, the base writes nothing for it and the message
        /// ends after InputXml.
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
            // When the stream ends right after InputXml, the base leaves SupportsCompression false
            // and its has-set flag false.
            base.ReadFrom(session, reader);
            return this.ReadFromAfterConfigurationBaseRequest(session, reader);
        }

        /// <summary>
        /// Adds no fields, because the base reader treats any remaining bytes as the optional
        /// compression flag.
        /// </summary>
        internal AdminModifyObjectsRequest ReadFromAfterConfigurationBaseRequest(Session session, NotifierReader reader)
        {
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminModifyObjectsRequest
    /// </summary>
    internal class AdminModifyObjectsResponse : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseResponse
    {
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminModifyObjects; }
        }

        /// <summary>
        /// The response's version and both XML strings must be set before this call, or the base
        /// assertions fire.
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
            return this.ReadFromAfterConfigurationBaseResponse(session, reader);
        }

        internal AdminModifyObjectsResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader)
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
