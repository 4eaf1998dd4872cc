/*
 * Response payloads begin with an Error record. ReadFrom reads that record after the base read,
 * and SendTo writes it and reports failure when the status is an error.
 */
using System;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal class Response : ThinBridgeCompatibleMessage
	{
        private Error _Error;

        public Error Error
        {
            get
            {
                // When no error was assigned, a fresh success record is returned, so callers
                // always get a non-null status.
                return _Error == null ? Error.Success : _Error;
            }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _Error = value;
            }
        }
        
        public override bool SendTo(Session session, NotifierWriter writer)
		{
            if (this.Error == null)
            {
                throw new InvalidOperationException("Need to define an error in the response");
            }

            // Returns false after writing a negative status, so an overriding SendTo can skip its
            // body.
            return this.Error.SendTo(session, writer) && !this.Error.IsInError;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
		{
            base.ReadFrom(session, reader);

            this.Error = ReadErrorFrom(session, reader);
            return this;
		}

        protected virtual Error ReadErrorFrom(Session session, NotifierReader reader)
        {
            Error error = new Error();
            // Returns ReadFrom's result rather than the local, so a substituted error object is
            // the one stored.
            return error.ReadFrom(session, reader) as Error;
        }

	}
}
