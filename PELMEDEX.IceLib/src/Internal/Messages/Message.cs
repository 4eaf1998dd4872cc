/*
 * Base type for messages that write themselves to a NotifierWriter and rebuild from a
 * NotifierReader within a Session. The default SendTo and ReadFrom move no data, so subclasses
 * override them. Subclasses use the protected helpers to reject required fields that were never
 * set, fixed fields holding the wrong value, and optional fields sent after an earlier one was
 * skipped. MessageVersion is optional, and null means no version was given.
 */
using System;
using System.Linq;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Internal.Messages
{
	internal class Message
	{
        public System.Version MessageVersion
        {
            get;
            set;
        }

        public bool IsMessageVersionSet
        {
            get
            {
                return MessageVersion != null;
            }
        }

        //only sends correctly for required fields, must override for optional fields etc
		public virtual bool SendTo(Session session, NotifierWriter writer)
		{
			// The base writes nothing and reports success.
			return true;
		}

        //only reads correctly for required fields, must override for optional fields etc
        public virtual Message ReadFrom(Session session, NotifierReader reader)
        {
            // Overrides may return a different instance, as Error does, so callers should keep the
            // return value.
            return this;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1#", Justification = "This is an internal method. If there is a method that needs it to be public it will handle the parameter validation.")]
        protected void AssertFieldSetBeforeWriting(bool isSet, string fieldName)
        {
            if (!isSet)
            {
                throw new InvalidOperationException(String.Concat("The field '", fieldName, "' is required and was not set before writing."));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#", Justification = "This is an internal method. If there is a method that needs it to be public it will handle the parameter validation.")]
        protected void AssertFieldValueOnSet(Object expectedValue, Object actualValue, string fieldName)
        {
            // The comparison calls Equals on expectedValue, so that argument must be non-null.
            if (!expectedValue.Equals(actualValue))
            {
                // Uses the parameter name "value" so it reads as a property-setter argument error.
                throw new ArgumentOutOfRangeException("value", String.Concat(fieldName, " must be set to '", expectedValue, "'"));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#", Justification = "This is an internal method. If there is a method that needs it to be public it will handle the parameter validation.")]
        protected void AssertFieldValueOnGet(Object expectedValue, Object actualValue, string fieldName)
        {
            if (!expectedValue.Equals(actualValue))
            {
                // Fails a read of a fixed field rather than an argument, hence
                // InvalidOperationException.
                throw new InvalidOperationException(String.Concat(fieldName, " must be equal to '", expectedValue, "'"));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1#", Justification = "This is an internal method. If there is a method that needs it to be public it will handle the parameter validation.")]
        protected void AssertIsAllowedToSendOptionalField(bool isAllowed, string fieldName)
        {
            // Callers pass false once an earlier optional field was left unset, which stops later
            // optional fields from being written out of order.
            if (!isAllowed)
            {
                throw new InvalidOperationException(String.Concat("Cannot send optional field '", fieldName, "' because an earlier optional field was not set."));
            }

        }

	}
}
