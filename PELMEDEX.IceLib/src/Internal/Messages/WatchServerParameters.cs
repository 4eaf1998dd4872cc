/*
 * Serializes the WatchServerParameters exchange. The request writes a WatchOn flag and then a
 * count-prefixed list of parameter names. The response returns a count-prefixed list of
 * ServerParameter records, using the same record type and layout as the GetServerParameters
 * response. Each reader rebuilds its list from the Int32 count and assigns it whole, replacing any
 * earlier contents.
 */
#region

using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    class WatchServerParametersRequest : Request
    {
        // fields
        protected bool _WatchOn;
        protected bool _InternalUseOnlyHasSetWatchOn;
        /// <summary>
        /// The list starts empty and has no has-set flag, so a request whose list is never filled
        /// sends a count of 0.
        /// </summary>
        protected List<string> _ServerParameterNames = new List<string>();
        // properties
        public bool WatchOn
        {
            get { return _WatchOn; }
            set { _WatchOn = value; _InternalUseOnlyHasSetWatchOn = true; }
        }
        public List<string> ServerParameterNames
        {
            get { return _ServerParameterNames; }
            set { _ServerParameterNames = value; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)InteractiveEmployeeRequests.WatchServerParameters; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            // WatchOn goes first, ahead of the list count.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWatchOn, "WatchOn");
            writer.Write(WatchOn);
            // Write out number of ServerParameterNames
            writer.Write(_ServerParameterNames.Count);
            // For example, the names ["a","b"] write the Int32 2 followed by both strings in list
            // order.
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
        internal WatchServerParametersRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // WatchOn must be read before the count to match the order in SendTo.
            WatchOn = reader.ReadBoolean();
            // Read in number of ServerParameterNames
            var numberOfServerParameterNames = reader.ReadInt32();
            var temp_ServerParameterNames = new List<string>();
            // A count of 0 or below runs no iterations and leaves an empty list.
            for (var index = 0; index < numberOfServerParameterNames; ++index)
            {
                var serverParameterNames = reader.ReadString();
                temp_ServerParameterNames.Add(serverParameterNames);
            }
            ServerParameterNames = temp_ServerParameterNames;
            return this;
        }
    }
    class WatchServerParametersResponse : Response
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
            get { return (int)InteractiveEmployeeRequests.WatchServerParameters; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            // Write out number of ServerParameters
            writer.Write(_ServerParameters.Count);
            // Each record writes its Name, Exists and Value, with no header of its own.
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
        internal WatchServerParametersResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // In error, the count and records are not read, so ServerParameters keeps its previous
            // list, which is empty by default.
            if (Error.IsInError) return this;
            // Read in number of ServerParameters
            var numberOfServerParameters = reader.ReadInt32();
            var temp_ServerParameters = new List<ServerParameter>();
            for (var index = 0; index < numberOfServerParameters; ++index)
            {
                // A fresh record is created for each counted element and filled by
                // ServerParameter.ReadFrom in wire order.
                var serverParameters = new ServerParameter();
                serverParameters.ReadFrom(session, reader);
                temp_ServerParameters.Add(serverParameters);
            }
            // The list is assigned only after every record has been read, so an exception partway
            // through leaves the old list in place.
            ServerParameters = temp_ServerParameters;
            return this;
        }
    }
}
