/*
 * Carries a screen pop for a call: its numeric CallId, an action name, an executable name, an
 * application name, a topic name and a list of command strings. SendTo writes the base Event part,
 * then the id, the four strings in that order, then a count and each command. ReadFromAfterEvent
 * reads the same sequence after ReadFrom has read the base part. The four name strings are written
 * with no labels, so their order alone tells the reader which is which; moving one on only one
 * side would pass, for example, the executable name into ApplicationName.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    internal class ScreenPopEvent : Event
    {
        protected uint _CallId;
        /// <summary>
        /// The uint CallId and the four strings each have a has-set flag, since 0 or null values
        /// cannot show on their own whether they were assigned.
        /// </summary>
        protected bool _InternalUseOnlyHasSetCallId = false;
        public uint CallId
        {
            get
            {
                return _CallId;
            }
            set
            {
                _CallId = value;
                _InternalUseOnlyHasSetCallId = true;
            }
        }
        protected string _ActionName;
        protected bool _InternalUseOnlyHasSetActionName = false;
        public string ActionName
        {
            get
            {
                return _ActionName;
            }
            set
            {
                _ActionName = value;
                _InternalUseOnlyHasSetActionName = true;
            }
        }
        protected string _ExecutableName;
        protected bool _InternalUseOnlyHasSetExecutableName = false;
        public string ExecutableName
        {
            get
            {
                return _ExecutableName;
            }
            set
            {
                _ExecutableName = value;
                _InternalUseOnlyHasSetExecutableName = true;
            }
        }
        protected string _ApplicationName;
        protected bool _InternalUseOnlyHasSetApplicationName = false;
        public string ApplicationName
        {
            get
            {
                return _ApplicationName;
            }
            set
            {
                _ApplicationName = value;
                _InternalUseOnlyHasSetApplicationName = true;
            }
        }
        protected string _TopicName;
        protected bool _InternalUseOnlyHasSetTopicName = false;
        public string TopicName
        {
            get
            {
                return _TopicName;
            }
            set
            {
                _TopicName = value;
                _InternalUseOnlyHasSetTopicName = true;
            }
        }
        /// <summary>
        /// Commands alone has no has-set flag; it starts empty and is then sent as a count of zero.
        /// </summary>
        protected List<string> _Commands = new List<string>();
        public List<string> Commands
        {
            get
            {
                return _Commands;
            }
            set
            {
                _Commands = value;
            }
        }
        public override int ThinBridgeMessageId
        {
            get
            {
                return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ScreenPop;
            }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (false == base.SendTo(session, writer))
            {
                return false;
            }
            // Each field is checked just before it is written, so a missing TopicName is found
            // only after the id and three strings have already gone to the writer.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCallId, "CallId");
            writer.Write(this.CallId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetActionName, "ActionName");
            writer.Write(this.ActionName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExecutableName, "ExecutableName");
            writer.Write(this.ExecutableName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetApplicationName, "ApplicationName");
            writer.Write(this.ApplicationName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTopicName, "TopicName");
            writer.Write(this.TopicName);
            // The command count goes ahead of the commands; two commands write 2 and then each
            // string in list order.
            writer.Write(_Commands.Count);
            for (int i=0; i < _Commands.Count; ++i)
            {
               string clsItem = _Commands[i];
               writer.Write(clsItem);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterEvent(session, reader);
        }

        internal ScreenPopEvent ReadFromAfterEvent(Session session, NotifierReader reader)
        {
            // Reads follow the write order exactly, and each one goes through its setter so the
            // decoded event has every flag on.
            this.CallId = reader.ReadUInt32();
            this.ActionName = reader.ReadString();
            this.ExecutableName = reader.ReadString();
            this.ApplicationName = reader.ReadString();
            this.TopicName = reader.ReadString();
            // A count of zero or below reads no commands and leaves an empty list, which then
            // replaces the one the event held.
            int CommandsCount = reader.ReadInt32();
            List<string> Commandsarray = new List<string>();
            for (int i=0; i < CommandsCount; ++i)
            {
               string clsItem = reader.ReadString();
                Commandsarray.Add(clsItem);
            }
            this.Commands = Commandsarray;
            return this;
        }
    }
}
