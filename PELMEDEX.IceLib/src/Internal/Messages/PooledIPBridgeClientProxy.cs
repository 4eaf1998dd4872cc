/*
 * Sends Request messages through a pooled bridge client and returns typed Response objects, either
 * in a single call or as a Begin/End pair. Each request is wrapped in a ThinBridge message
 * addressed with the thin-manager object type, the parent session's id and instructions, and the
 * request's message id, and the request serializes itself into the payload. Replies receive the
 * session's instructions before the new response parses the payload. ParentSession must be
 * assigned before sending, and its setter also installs the sensitive-data tracing filter.
 */
using System;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal class PooledIPBridgeClientProxy : PooledIPBridgeClient
	{
        private const Int64 ThinManagerObjectType = ObjectTypeIds.eTHIN_MANAGER_OBJECT;

		// required parameterless constructor
		protected PooledIPBridgeClientProxy()
		{
		}

        public PooledIPBridgeClientProxy(String host, Int32 port, Int32 messageVersion) : base(host, port, messageVersion) { }
        public PooledIPBridgeClientProxy(String host, Int32 port, Int32 messageVersion, Int32 protocolType) : base(host, port, messageVersion, protocolType) { }

        public virtual IAsyncResult BeginSendRequest<TRequest>(TRequest request, AsyncCallback callback, Object state) where TRequest : Request
        {
            PELMEDEX.ThinBridge.Message msg = new PELMEDEX.ThinBridge.Message(
                ThinManagerObjectType,
                ParentSession.SessionId,
                request.ThinBridgeMessageId,
                ParentSession.Instructions);

            // The payload must be fully written before sending, and the boolean SendTo result is
            // not checked here.
            request.SendTo(ParentSession, msg.Payload.Writer);
            return BeginSend(msg, callback, state);
        }

        public virtual TResponse EndSendRequest<TResponse>(IAsyncResult asyncResult) where TResponse : Response, new()
        {
            PELMEDEX.ThinBridge.Message msg = this.EndSend(asyncResult);
            msg.Instructions = ParentSession.Instructions;
            TResponse response = new TResponse();
            // ReadFrom's return value is discarded, so the freshly constructed response is what
            // callers get.
            response.ReadFrom(ParentSession, msg.Payload.Reader);
            return response;
        }

        public virtual TResponse SendRequest<TRequest, TResponse>(TRequest request) where TRequest : Request where TResponse : Response, new()
        {
            PELMEDEX.ThinBridge.Message msg = new PELMEDEX.ThinBridge.Message(
                ThinManagerObjectType,
                ParentSession.SessionId,
                request.ThinBridgeMessageId,
                ParentSession.Instructions);

            request.SendTo(ParentSession, msg.Payload.Writer);

            PELMEDEX.ThinBridge.Message returnMsg = this.Send(msg);
            // Instructions are copied from the session before reading, the same as in
            // EndSendRequest.
            returnMsg.Instructions = ParentSession.Instructions;

            TResponse response = new TResponse();
            response.ReadFrom(ParentSession, returnMsg.Payload.Reader);
            return response;
        }

        private Session _ParentSession;
        public Session ParentSession
        {
            get
            {
                return _ParentSession;
            }
            set
            {
                _ParentSession = value;
                // The lambda reads _ParentSession each time it runs, so a later session change
                // takes effect, and a null session or context means no suppression.
                base.SetSuppressSensitiveDataTracingFilter(() => (_ParentSession != null && _ParentSession.SensitiveDataContext != null) ? _ParentSession.SensitiveDataContext.ShouldSuppressSensitiveDataTracing : false);
            }
        }
	}
}
