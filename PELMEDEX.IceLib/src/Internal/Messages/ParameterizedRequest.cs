/*
 * Request subclass that adds a parameter list string and a string-to-string parameter map to the
 * base Request wire format. SendTo writes the base part first and returns false, writing nothing
 * more, if that fails. Otherwise it writes the list, the map count, then each key and value.
 * ReadFrom lets the base read its part, then ReadFromAfterRequest reads this class's part;
 * subclasses reach that same chain through base.ReadFrom.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System;
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Collections.Generic;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class ParameterizedRequest : Request {
        /// <summary>
        /// Used until ParameterList is assigned, so an unset list is still sent as this default
        /// string.
        /// </summary>
        private const string DefaultValueForParameterList = "<PARAMETERLIST>";
        protected string _ParameterList = DefaultValueForParameterList;
        public string ParameterList {
            get { return _ParameterList; }
            set {
                _ParameterList = value;
            }
        }
        protected Dictionary<String, String> _Parameters = new Dictionary<String, String>();
        public Dictionary<String, String> Parameters {
            get { return _Parameters; }
            set {
                _Parameters = value;
            }
        }
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) {
                return false;
            }
            writer.Write(ParameterList); // -- ParameterizedRequest.ParameterList --
            writer.Write(Parameters.Count); // -- ParameterizedRequest.Parameters --
            // Pairs go out in the dictionary's enumeration order, and the reader does not depend
            // on that order.
            foreach(KeyValuePair<String, String> item in Parameters)
            {
                writer.Write(item.Key);
                writer.Write(item.Value);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>For internal use only.</summary>
        internal ParameterizedRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            ParameterList = reader.ReadString(); // -- Read ParameterizedRequest.ParameterList --
            int itemsxx = reader.ReadInt32(); // -- Read ParameterizedRequest.Parameters --
            Dictionary<String, String> itemsMap = new Dictionary<String, String>();
            for (int xx = 0; xx < itemsxx; xx++)
            {
                String key = reader.ReadString();
                String value = reader.ReadString();
                // The indexer lets a repeated key overwrite the earlier value instead of throwing.
                // For example, a count of 3 with one key sent twice ends with 2 entries.
                itemsMap[key] = value;
            }
            Parameters = itemsMap;
            return this;
        }
    }

}
