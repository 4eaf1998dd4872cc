using System;
using System.Collections.Generic;
using System.Linq;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class EmailSaveRequest : InteractionRequest
    {
        protected string _EmailContent;
        protected bool _InternalUseOnlyHasSetEmailContent;
        protected Dictionary<string, string> _Bodies = new  Dictionary<string, string>();

        public string EmailContent
        {
            get
            {
                return _EmailContent;
            }

            set
            {
                _EmailContent = value;
                _InternalUseOnlyHasSetEmailContent = true;
            }
        }

        public Dictionary<string, string> Bodies
        {
            get
            {
                return _Bodies;
            }

            set
            {
                _Bodies = value;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailSave;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEmailContent, "EmailContent");
            writer.Write(this.EmailContent);
            writer.Write(Bodies.Count);
            foreach (KeyValuePair<string, string> rmi_tmpDict in Bodies)
            {
                writer.Write(rmi_tmpDict.Key);
                writer.Write(rmi_tmpDict.Value);
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal EmailSaveRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            this.EmailContent = reader.ReadString();
            int rmi_size = reader.ReadInt32();
            Dictionary<string, string> rmi_tmpBodies = new Dictionary<string, string>(rmi_size);
            for (int x = 0; x < rmi_size; x++) 
            {
                string rmi_key = reader.ReadString();
                string rmi_value = reader.ReadString();
                rmi_tmpBodies[rmi_key] = rmi_value;
            }
            Bodies = rmi_tmpBodies;
            return this;
        }
    }
}
