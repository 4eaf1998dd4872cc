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
    internal class ChatGetMembersResponse : Response
    {
        protected List<ChatMember> _ChatMembers = new  List<ChatMember>();

        public List<ChatMember> ChatMembers
        {
            get
            {
                return _ChatMembers;
            }

            set
            {
                _ChatMembers = value;
            }
        }

        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatGetMembers;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (base.SendTo(session, writer) == false)
            {
                return false;
            }

            writer.Write(_ChatMembers.Count);
            for (int rmi_index = 0; rmi_index < _ChatMembers.Count; rmi_index++) 
            {
                ChatMember tmp;
                tmp = _ChatMembers[rmi_index];
                tmp.SendTo(session, writer);
            }
            return true;
        }

        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }

        internal ChatGetMembersResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            if (base.Error.IsInError == true)
            {
                return this;
            }

            int rmi_size = reader.ReadInt32();
            List<ChatMember> rmi_tmpChatMembers = new List<ChatMember>();
            for (int x = 0; x < rmi_size; x++) 
            {
                ChatMember rmi_tmp0 = new ChatMember();
                rmi_tmp0.ReadFrom(session, reader);
                rmi_tmpChatMembers.Add(rmi_tmp0);
            }
            ChatMembers = rmi_tmpChatMembers;
            return this;
        }
    }
}
