/*
 * Pairs a create-objects request with its response, both carrying the message id
 * eThinManagerReq_AdminCreateObjects. Neither class adds a field of its own. The request body is
 * the configuration base layout of version, object type, InputXml and an optional compression
 * flag. The response body is version, ResponseXml and ResultsXml. Each SendTo and ReadFrom only
 * defers to the base class and then returns the message.
 */
#pragma warning disable 1591
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// Class to handle a AdminCreateObjectsRequest
    /// </summary>
    internal class AdminCreateObjectsRequest : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseRequest
    {
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminCreateObjects; }
        }

        /// <summary>
        /// All writing happens in the base call, including the has-set assertions on version and
        /// InputXml. A false from that call is passed straight back.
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
            // The base read consumes every body field before the derived step runs, so that step
            // has nothing left to read.
            base.ReadFrom(session, reader);
            return this.ReadFromAfterConfigurationBaseRequest(session, reader);
        }

        /// <summary>
        /// The base reader relies on the compression flag being the last thing in the stream, so a
        /// field added here would be taken for that flag.
        /// </summary>
        internal AdminCreateObjectsRequest ReadFromAfterConfigurationBaseRequest(Session session, NotifierReader reader)
        {
            return this;
        }
    }

    /// <summary>
    /// Class to respond to a AdminCreateObjectsRequest
    /// </summary>
    internal class AdminCreateObjectsResponse : PELMEDEX.IceLib.Configuration.Internal.Messages.ConfigurationBaseResponse
    {
        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminCreateObjects; }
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
            return this.ReadFromAfterConfigurationBaseResponse(session, reader);
        }

        internal AdminCreateObjectsResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader)
        {
            // Both branches return the same object, because the base response already skipped its
            // body on error and read it otherwise.
            if (Error.IsInError)
            {
                return this;
            }
            return this;
        }
    }
}
#pragma warning restore 1591
