/*
 * Declares a request and a response that add no fields to the configuration base messages and
 * return the same message ID constant. Each SendTo writes only the base message and passes on its
 * result. Each ReadFrom reads the base message first and then calls an empty tail method, so the
 * payload is exactly what the base types define.
 */
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// defines AdminGetObjectValidatorsRequest
    /// </summary>
    internal class AdminGetObjectValidatorsRequest : ConfigurationBaseRequest {
        /// <summary>
        /// The request and response both use 596. The payload is only what ConfigurationBaseRequest
        /// writes.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          // The response returns this same constant, so changing it here without changing it there
          // leaves the two reporting different IDs.
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectValidators;
         }
        }
        public override bool SendTo(Session session, NotifierWriter writer) {
            // A false result from the base is passed straight back. Otherwise nothing is added
            // after the base fields.
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            // The base fields must be read first so that any field added to the tail method lines
            // up with the stream.
            base.ReadFrom(session, reader);
            return ReadFromAfterConfigurationBaseRequest(session, reader);
        }
        /// <summary>
        /// Nothing follows the base request fields, so nothing more is read.
        /// </summary>
        internal AdminGetObjectValidatorsRequest ReadFromAfterConfigurationBaseRequest(Session session, NotifierReader reader) {          
            return this;
        }
    }
    /// <summary>
    /// defines AdminGetObjectValidatorsResponse
    /// </summary>
    internal class AdminGetObjectValidatorsResponse : ConfigurationBaseResponse {
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectValidators;
         }
        }
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            // The base read comes first because the tail tests Error, which is only meaningful
            // after the base response has been read.
            base.ReadFrom(session, reader);
            return ReadFromAfterConfigurationBaseResponse(session, reader);
        }
        /// <summary>
        /// Both branches return without reading. Any body comes from ConfigurationBaseResponse.
        /// </summary>
        internal AdminGetObjectValidatorsResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader) {
  if (Error.IsInError)
  {
            return this;
  }            
            return this;
        }
    }
}
