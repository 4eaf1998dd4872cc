/*
 * Builds the request that turns queue alerting on or off for a set of scoped queue names, with a
 * flag for silent alerts. SendTo writes the base Request part, then Enabled, then a count and each
 * queue name, then IsAlertSilent; ReadFromAfterRequest reads them back in that order after
 * ReadFrom has read the base part. Because the list sits between the two booleans, the reader
 * knows where the second boolean begins only from the count.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class QueueSetAlertingRequest : Request
    {
        protected bool _Enabled;
        /// <summary>
        /// A bool defaults to false, which is also a meaningful value here, so the flag records
        /// whether Enabled was really chosen.
        /// </summary>
        protected bool _InternalUseOnlyHasSetEnabled = false;
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
                _InternalUseOnlyHasSetEnabled = true;
            }
        }
        /// <summary>
        /// No has-set flag: an empty list is a valid request and is written as a count of zero.
        /// </summary>
        protected List<string> _ScopedQueueNames = new List<string>();
        public List<string> ScopedQueueNames
        {
            get
            {
                return _ScopedQueueNames;
            }
            set
            {
                _ScopedQueueNames = value;
            }
        }
        protected bool _IsAlertSilent;
        protected bool _InternalUseOnlyHasSetIsAlertSilent = false;
        public bool IsAlertSilent
        {
            get
            {
                return _IsAlertSilent;
            }
            set
            {
                _IsAlertSilent = value;
                _InternalUseOnlyHasSetIsAlertSilent = true;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_QueueSetAlerting;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEnabled, "Enabled");
            writer.Write(this.Enabled);
            // The names are written as a count and then each string, so two queues write 2
            // followed by both names.
            writer.Write(_ScopedQueueNames.Count);
            for (int i=0; i < _ScopedQueueNames.Count; ++i)
            {
               string clsItem = _ScopedQueueNames[i];
               writer.Write(clsItem);
            }
            // IsAlertSilent is checked only after Enabled and the list are already written, so
            // leaving it unset is caught late in the send.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAlertSilent, "IsAlertSilent");
            writer.Write(this.IsAlertSilent);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal QueueSetAlertingRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Each read goes through the property, so all has-set flags are on in the decoded
            // request; a count of zero or below gives an empty name list before IsAlertSilent is
            // read.
            this.Enabled = reader.ReadBoolean();
            int ScopedQueueNamesCount = reader.ReadInt32();
            List<string> ScopedQueueNamesarray = new List<string>();
            for (int i=0; i < ScopedQueueNamesCount; ++i)
            {
               string clsItem = reader.ReadString();
                ScopedQueueNamesarray.Add(clsItem);
            }
            this.ScopedQueueNames = ScopedQueueNamesarray;
            this.IsAlertSilent = reader.ReadBoolean();
            return this;
        }
    }
}
