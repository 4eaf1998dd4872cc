/*
 * Pairs a request and a response for fetching object defaults, both built entirely on
 * ConfigurationBaseRequest and ConfigurationBaseResponse. Neither class adds fields, so SendTo and
 * ReadFrom run only the base part. Each differs from its base only in returning
 * eThinManagerReq_AdminGetObjectDefaults as the message id.
 */
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// defines AdminGetObjectDefaultsRequest
    /// </summary>
    internal class AdminGetObjectDefaultsRequest : ConfigurationBaseRequest {
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectDefaults;
         }
        }
        /// <summary>
        /// Writes only the base request part and passes its result back.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterConfigurationBaseRequest(session, reader);
        }
        /// <summary>
        /// Nothing follows the base request part, so the instance is returned as read.
        /// </summary>
        internal AdminGetObjectDefaultsRequest ReadFromAfterConfigurationBaseRequest(Session session, NotifierReader reader) {          
            return this;
        }
    }
    /// <summary>
    /// defines AdminGetObjectDefaultsResponse
    /// </summary>
    internal class AdminGetObjectDefaultsResponse : ConfigurationBaseResponse {
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminGetObjectDefaults;
         }
        }
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterConfigurationBaseResponse(session, reader);
        }
        /// <summary>
        /// The in-error check ends the same way as the normal path, because there is nothing
        /// further to read.
        /// </summary>
        internal AdminGetObjectDefaultsResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader) {
  if (Error.IsInError)
  {
            return this;
  }            
            return this;
        }
    }
}
