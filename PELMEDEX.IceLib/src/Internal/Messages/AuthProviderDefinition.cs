/*
 * Serializes one authentication provider record to and from the message stream. It calls no base
 * SendTo or ReadFrom, so it carries no header. GetAllowableAuthenticationsResponse writes these
 * records inline, one after another, in its provider list. SendTo writes the id, the display name
 * and the fields value, then the count-prefixed method list, then the count-prefixed key/value
 * pairs. ReadFrom reads them back in the same order.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class AuthProviderDefinition : Message {
    	/// <summary>
    	/// Starts empty rather than null, so SendTo can write a zero count for a definition whose
    	/// methods were never assigned. The list must stay non-null, because SendTo reads its
    	/// Count.
    	/// </summary>
    	protected List<string> _AuthMethods = new List<string>();
    	protected Dictionary<string, string> _CustomProperties = new Dictionary<string, string>();
        protected string _ProviderId;
        public string ProviderId
        {
            get
            {
                return _ProviderId;
            }
            set
            {
                _ProviderId = value;
                // Set flags are raised only by the setters and are never cleared. ReadFrom also
                // goes through the setters, so a definition read from the stream passes the checks
                // in SendTo and can be written again.
                _InternalUseOnlyHasSetProviderId = true;
            }
        }
        protected bool _InternalUseOnlyHasSetProviderId;

        protected string _ProviderDisplayName;
        public string ProviderDisplayName
        {
            get
            {
                return _ProviderDisplayName;
            }
            set
            {
                _ProviderDisplayName = value;
                _InternalUseOnlyHasSetProviderDisplayName = true;
            }
        }
        protected bool _InternalUseOnlyHasSetProviderDisplayName;

        protected int _ProviderFields;
        public int ProviderFields
        {
            get
            {
                return _ProviderFields;
            }
            set
            {
                _ProviderFields = value;
                _InternalUseOnlyHasSetProviderFields = true;
            }
        }
        protected bool _InternalUseOnlyHasSetProviderFields;

        public List<string> AuthMethods
        {
            get
            {
                return _AuthMethods;
            }
            set
            {
                _AuthMethods = value;
            }
        }

        public Dictionary<string, string> CustomProperties
        {
            get
            {
                return _CustomProperties;
            }
            set
            {
                _CustomProperties = value;
            }
        }

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            // Each required scalar's set flag is checked right before that scalar is written. A
            // definition built in code must therefore assign ProviderId, ProviderDisplayName and
            // ProviderFields first.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetProviderId, "ProviderId");
            writer.Write(ProviderId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetProviderDisplayName, "ProviderDisplayName");
            writer.Write(ProviderDisplayName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetProviderFields, "ProviderFields");
            writer.Write(ProviderFields);
            // Lists and maps go out as an Int32 count followed by that many entries. They have no
            // set flag, so an empty list simply writes a count of zero.
            writer.Write(_AuthMethods.Count);
            for(int i = 0; i < _AuthMethods.Count; i++) {
                string val = _AuthMethods[i];
                writer.Write(val);
            }
            writer.Write(CustomProperties.Count);
            // Pairs go out in the dictionary's enumeration order. The reader stores each pair by
            // its key, so it does not depend on that order.
            foreach(KeyValuePair<string, string> kvp in CustomProperties) {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                // Fields are read in exactly the order SendTo wrote them, so a change to one
                // method must be mirrored in the other.
                ProviderId = reader.ReadString();
                ProviderDisplayName = reader.ReadString();
                ProviderFields = reader.ReadInt32();
                int arraySize0 = reader.ReadInt32();
                List<string> authMethods = new List<string>();
                // A count of zero or less never enters the loop and yields an empty list.
                for(int i = 0; i < arraySize0; i++) {
                    string val;
                    val = reader.ReadString();
                    authMethods.Add(val);
                }
                // Replaces the list reference rather than adding to the old list, so a list
                // obtained earlier from AuthMethods keeps its previous contents.
                AuthMethods = authMethods;

                int dictSize1 = reader.ReadInt32();
                Dictionary<string, string> customProperties = new Dictionary<string, string>();
                for(int i = 0; i < dictSize1; i++) {
                    string key2;
                    key2 = reader.ReadString();
                    string val2;
                    val2 = reader.ReadString();
                    // Indexer assignment keeps the last value for a repeated key. Example: pairs
                    // (a,1) then (a,2) give one entry, a=2, so the rebuilt map can hold fewer
                    // entries than dictSize1.
                    customProperties[key2] = val2;
                }
                CustomProperties = customProperties;
                return this;
    }
    }

} 
