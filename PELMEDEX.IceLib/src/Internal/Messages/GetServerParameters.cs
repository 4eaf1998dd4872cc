/*
 * Serializes the GetServerParameters exchange. The request sends a count-prefixed list of
 * parameter names. The response returns a count-prefixed list of ServerParameter records, each
 * written and read by its own SendTo and ReadFrom. Every list goes out as an Int32 count followed
 * by that many elements, and each reader builds a fresh list and assigns it in one step, replacing
 * whatever the message held before. ServerParameter derives from Message rather than Request or
 * Response, so it carries no base header and appears only inline inside the response.
 */
#region

using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class GetServerParametersRequest : Request
    {
        // fields
        protected List<string> _ServerParameterNames = new List<string>();
        // properties
        public List<string> ServerParameterNames
        {
            get { return _ServerParameterNames; }
            set { _ServerParameterNames = value; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetServerParameters; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // If the base part fails, this returns false without writing the count or the names.
            if (!base.SendTo(session, writer)) return false;
            // Write out number of ServerParameterNames
            writer.Write(_ServerParameterNames.Count);
            // The names follow the Int32 count, one string each. An empty list writes only the
            // count 0.
            for (var index = 0; index < _ServerParameterNames.Count; ++index)
            {
                var iteratorServerParameterNames = _ServerParameterNames[index];
                writer.Write(iteratorServerParameterNames);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        internal GetServerParametersRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Read in number of ServerParameterNames
            var numberOfServerParameterNames = reader.ReadInt32();
            // A new list is built, so previously held names are replaced rather than appended to.
            // A count of 0 or below yields an empty list.
            var temp_ServerParameterNames = new List<string>();
            for (var index = 0; index < numberOfServerParameterNames; ++index)
            {
                var serverParameterNames = reader.ReadString();
                temp_ServerParameterNames.Add(serverParameterNames);
            }
            ServerParameterNames = temp_ServerParameterNames;
            return this;
        }
    }
    /// <summary>
    /// A single parameter record: the Name string, the Exists Int32 and the Value string, in that
    /// order on the wire.
    /// </summary>
    class ServerParameter : Message
    {
        // fields
        protected string _Name;
        protected bool _InternalUseOnlyHasSetName;
        protected int _Exists;
        protected bool _InternalUseOnlyHasSetExists;
        protected string _Value;
        protected bool _InternalUseOnlyHasSetValue;
        // properties
        public string Name
        {
            get { return _Name; }
            set { _Name = value; _InternalUseOnlyHasSetName = true; }
        }
        public int Exists
        {
            get { return _Exists; }
            set { _Exists = value; _InternalUseOnlyHasSetExists = true; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; _InternalUseOnlyHasSetValue = true; }
        }
        /// <summary>
        /// There is no base.SendTo call, because the record has no header of its own and is written
        /// directly into the enclosing response.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
            writer.Write(Name);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetExists, "Exists");
            writer.Write(Exists);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
            writer.Write(Value);
            return true;
        }
        /// <summary>
        /// Reads the three fields in write order. The enclosing response reader calls this once for
        /// each counted element.
        /// </summary>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            Name = reader.ReadString();
            Exists = reader.ReadInt32();
            Value = reader.ReadString();
            return this;
        }
    }
    class GetServerParametersResponse : Response
    {
        // fields
        protected List<ServerParameter> _ServerParameters = new List<ServerParameter>();
        // properties
        public List<ServerParameter> ServerParameters
        {
            get { return _ServerParameters; }
            set { _ServerParameters = value; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.GetServerParameters; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            // Write out number of ServerParameters
            writer.Write(_ServerParameters.Count);
            // Each record writes its Name, Exists and Value in turn, right after the count.
            foreach (var iteratorServerParameters in _ServerParameters)
            {
                iteratorServerParameters.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal GetServerParametersResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // In error, the count and records are not read, so the list keeps its current
            // contents, which are empty by default.
            if (Error.IsInError) return this;
            // Read in number of ServerParameters
            var numberOfServerParameters = reader.ReadInt32();
            var temp_ServerParameters = new List<ServerParameter>();
            // For example, a count of 2 reads two Name/Exists/Value triples back to back and gives
            // a two-element list.
            for (var index = 0; index < numberOfServerParameters; ++index)
            {
                var serverParameters = new ServerParameter();
                serverParameters.ReadFrom(session, reader);
                temp_ServerParameters.Add(serverParameters);
            }
            ServerParameters = temp_ServerParameters;
            return this;
        }
    }
}
