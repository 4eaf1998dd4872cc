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
    internal class EmailCreate2Request : Request
    {
        protected string _OnBehalfOfWorkgroup;
        protected bool _InternalUseOnlyHasSetOnBehalfOfWorkgroup;
        protected Dictionary<string, string> _AdditionalAttributes = new  Dictionary<string, string>();
        protected uint _ParentEmailId;
        protected bool _InternalUseOnlyHasSetParentEmailId;
        protected EmailResponseType _ResponseType;
        protected bool _InternalUseOnlyHasSetResponseType;
        protected string _EmailContent;
        protected bool _InternalUseOnlyHasSetEmailContent;
        protected Dictionary<string, string> _Bodies = new  Dictionary<string, string>();

        public string OnBehalfOfWorkgroup
        {
            get
            {
                return _OnBehalfOfWorkgroup;
            }

            set
            {
                _OnBehalfOfWorkgroup = value;
                _InternalUseOnlyHasSetOnBehalfOfWorkgroup = true;
            }
        }

        public Dictionary<string, string> AdditionalAttributes
        {
            get
            {
                return _AdditionalAttributes;
            }

            set
            {
                _AdditionalAttributes = value;
            }
        }

        public uint ParentEmailId
        {
            get
            {
                return _ParentEmailId;
            }

            set
            {
                _ParentEmailId = value;
                _InternalUseOnlyHasSetParentEmailId = true;
            }
        }

        public EmailResponseType ResponseType
        {
            get
            {
                return _ResponseType;
            }

            set
            {
                _ResponseType = value;
                _InternalUseOnlyHasSetResponseType = true;
            }
        }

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
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailCreate2;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetOnBehalfOfWorkgroup, "OnBehalfOfWorkgroup");
            writer.Write(OnBehalfOfWorkgroup);
            writer.Write(AdditionalAttributes.Count);
            foreach (KeyValuePair<string, string> rmi_tmpDict in AdditionalAttributes)
            {
                writer.Write(rmi_tmpDict.Key);
                writer.Write(rmi_tmpDict.Value);
            }
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetParentEmailId, "ParentEmailId");
            writer.Write(ParentEmailId);
            writer.Write((int)ResponseType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEmailContent, "EmailContent");
            writer.Write(this.EmailContent);
            writer.Write(Bodies.Count);
            foreach (KeyValuePair<string, string> rmi_tmpDict2 in Bodies)
            {
                writer.Write(rmi_tmpDict2.Key);
                writer.Write(rmi_tmpDict2.Value);
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }

        internal EmailCreate2Request ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            OnBehalfOfWorkgroup = reader.ReadString();
            int rmi_size = reader.ReadInt32();
            Dictionary<string, string> rmi_tmpAdditionalAttributes = new Dictionary<string, string>(rmi_size);
            int x;
            string rmi_key;
            string rmi_value;
            for (x = 0; x < rmi_size; x++) 
            {
                rmi_key = reader.ReadString();
                rmi_value = reader.ReadString();
                rmi_tmpAdditionalAttributes[rmi_key] = rmi_value;
            }
            AdditionalAttributes = rmi_tmpAdditionalAttributes;
            ParentEmailId = reader.ReadUInt32();
            ResponseType = (EmailResponseType)reader.ReadInt32();
            this.EmailContent = reader.ReadString();
            int rmi_size2 = reader.ReadInt32();
            Dictionary<string, string> rmi_tmpBodies = new Dictionary<string, string>(rmi_size2);
            for (int x2 = 0; x2 < rmi_size2; x2++) 
            {
                string rmi_key2 = reader.ReadString();
                string rmi_value2 = reader.ReadString();
                rmi_tmpBodies[rmi_key2] = rmi_value2;
            }
            Bodies = rmi_tmpBodies;
            return this;
        }
    }
}
