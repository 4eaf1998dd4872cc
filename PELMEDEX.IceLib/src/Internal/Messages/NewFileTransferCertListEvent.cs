/*
 * Event with message id 752 that carries certificate strings. After the Event header come a
 * required Int32 schema number and a count-prefixed list of strings. ReadFromAfterEvent reads the
 * number and then the list back in that order, with no optional tail.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class NewFileTransferCertListEvent : Event {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 752;
            }
        }

        protected int _SchemaNumber;
        public int SchemaNumber
        {
            get
            {
                return _SchemaNumber;
            }
            set
            {
                _SchemaNumber = value;
                _InternalUseOnlyHasSetSchemaNumber = true;
            }
        }
        protected bool _InternalUseOnlyHasSetSchemaNumber;

        protected List<string> _Certificates = new List<string>();
        public List<string> Certificates
        {
            get
            {
                return _Certificates;
            }
            set
            {
                _Certificates = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // SchemaNumber must be assigned before sending, even when zero is meant, because only
            // the setter raises its set flag. A 0 left over from construction does not count as
            // set.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSchemaNumber, "SchemaNumber");
            writer.Write(SchemaNumber);
            // The certificate list has no set flag, so an empty list goes out as a zero count and
            // the layout still matches what the reader expects.
            writer.Write(_Certificates.Count);
            for(int i = 0; i < _Certificates.Count; i++) {
                string val = _Certificates[i];
                writer.Write(val);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterEvent(session, reader);
    }

        internal NewFileTransferCertListEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // Nothing here checks for remaining bytes, unlike the optional-field messages, so both
            // the number and the count must be present.
            SchemaNumber = reader.ReadInt32();
            int arraySize0 = reader.ReadInt32();
            List<string> certificates = new List<string>();
            for(int i = 0; i < arraySize0; i++) {
                string val;
                val = reader.ReadString();
                certificates.Add(val);
            }
            // Reading through the setters marks SchemaNumber as set, so a received event can be
            // sent on again unchanged.
            Certificates = certificates;

            return this;
        }
    }

} 
