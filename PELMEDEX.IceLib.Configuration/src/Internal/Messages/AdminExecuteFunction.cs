/*
 * Sends an XML string to the server as an administrative function call. The response's content
 * lies entirely in ConfigurationBaseResponse. The request writes a version and the XML after the
 * base request part, and reads them back in that order. The response adds no fields, so its SendTo
 * and ReadFrom only run the base part. Both classes return eThinManagerReq_AdminExecuteFunction as
 * their message id.
 */
using System;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// defines AdminExecuteFunctionRequest
    /// </summary>
    internal class AdminExecuteFunctionRequest : PELMEDEX.IceLib.Internal.Messages.Request {
        /// <summary>
        /// defines _RequestMessageVersion
        /// </summary>
        protected Int32  _RequestMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetRequestMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetRequestMessageVersion;
        /// <summary>
        /// defines _InputXml
        /// </summary>
        protected String  _InputXml;
        /// <summary>
        /// defines _InternalUseOnlyHasSetInputXml
        /// </summary>
        protected bool _InternalUseOnlyHasSetInputXml;
        /// <summary>
        /// RequestMessageVersion
        /// </summary>
        public Int32  RequestMessageVersion {
            get {
              return _RequestMessageVersion;
            }
            // Assignment raises the has-set flag that SendTo checks. The initial 0 alone leaves
            // the flag false.
            set {
                _RequestMessageVersion = value;
                _InternalUseOnlyHasSetRequestMessageVersion = true;
            }
        }
        /// <summary>
        /// InputXml
        /// </summary>
        public String  InputXml {
            get {
              return _InputXml;
            }
            set {
                _InputXml = value;
                _InternalUseOnlyHasSetInputXml = true;
            }
        }
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminExecuteFunction;
         }
        }
        /// <summary>
        /// After the base request part, writes the version and then InputXml. Both are passed to
        /// AssertFieldSetBeforeWriting first, so each must have been assigned through its setter.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestMessageVersion, "RequestMessageVersion");            
            writer.Write(RequestMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInputXml, "InputXml");            
            writer.Write(InputXml);
            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Reads in SendTo's order. The setters raise both flags, so the request can be written
        /// again.
        /// </summary>
        internal AdminExecuteFunctionRequest ReadFromAfterRequest(Session session, NotifierReader reader) {          
            RequestMessageVersion  = reader.ReadInt32();
            InputXml = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines AdminExecuteFunctionResponse
    /// </summary>
    internal class AdminExecuteFunctionResponse : ConfigurationBaseResponse {
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminExecuteFunction;
         }
        }
        /// <summary>
        /// Only the base response part is written. A false from it is passed back, and true is
        /// returned otherwise.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            return true;
        }
        /// <summary>
        /// ConfigurationBaseResponse does all the reading; the follow-up step adds nothing.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterConfigurationBaseResponse(session, reader);
        }
        /// <summary>
        /// No fields follow the base part, so the error path and the normal path both return the
        /// instance as ConfigurationBaseResponse left it.
        /// </summary>
        internal AdminExecuteFunctionResponse ReadFromAfterConfigurationBaseResponse(Session session, NotifierReader reader) {
  if (Error.IsInError)
  {
            return this;
  }            
            return this;
        }
    }
}
