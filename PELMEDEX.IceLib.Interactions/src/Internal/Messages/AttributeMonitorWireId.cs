/*
 * Identifies an attribute monitor by an attribute key and an attribute value, and is nested in the
 * monitor events. SendTo writes the key through its own SendTo and then the value string; ReadFrom
 * reads them back in that order. Unlike the events, it neither writes nor reads a base header.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    // ICE API Interaction AttributeMonitor WireId
    internal class AttributeMonitorWireId : Message
    {
        protected AttributeKeyMsg _AttributeName;
        /// <summary>
        /// Each field has a has-set flag because a null key or string cannot be told from one that
        /// was never assigned.
        /// </summary>
        protected bool _InternalUseOnlyHasSetAttributeName = false;
        public AttributeKeyMsg AttributeName
        {
            get
            {
                return _AttributeName;
            }
            set
            {
                _AttributeName = value;
                _InternalUseOnlyHasSetAttributeName = true;
            }
        }
        protected string _AttributeValue;
        protected bool _InternalUseOnlyHasSetAttributeValue = false;
        public string AttributeValue
        {
            get
            {
                return _AttributeValue;
            }
            set
            {
                _AttributeValue = value;
                _InternalUseOnlyHasSetAttributeValue = true;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Both fields are checked, each just before it is written, in the order the reader
            // expects them.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAttributeName, "AttributeName");
            AttributeName.SendTo(session,writer);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAttributeValue, "AttributeValue");
            writer.Write(AttributeValue);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            // The key is created first because the field starts null, then filled from the stream
            // before the value string is read.
            this.AttributeName = (new AttributeKeyMsg());
            this.AttributeName.ReadFrom(session,reader);
            this.AttributeValue = reader.ReadString();
            return this;
        }
    }
}
