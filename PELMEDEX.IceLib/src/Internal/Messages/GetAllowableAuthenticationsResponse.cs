/*
 * Reply for message id 135. After the Response header it always carries four authentication
 * booleans, each true unless assigned, followed by an optional list of AuthProviderDefinition
 * records written inline. The list is sent when it was assigned or is non-empty. It is read back
 * only if bytes remain after the booleans, so a reply without the list reads back with an empty
 * one.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Internal.Messages {
    internal class GetAllowableAuthenticationsResponse : Response {
        /// <summary>
        /// These defaults seed the four flags below, so a reply built without assigning them sends
        /// true for each. A reader that finds the reply in error also leaves them true.
        /// </summary>
        private const bool DefaultValueForDisableICAuth = true;
        private const bool DefaultValueForDisableWindowsAuth = true;
        private const bool DefaultValueForDisableAlternateWindowsAuth = true;
        private const bool DefaultValueForPreventCachingCredentials = true;

    	protected List<AuthProviderDefinition> _AuthProviderDefinitions = new List<AuthProviderDefinition>();
        public override int ThinBridgeMessageId
        {
            get
            {
                return 135;
            }
        }

        /// <summary>
        /// No set flag backs these four booleans, and they are always written.
        /// </summary>
        protected bool _DisableICAuth = DefaultValueForDisableICAuth;
        public bool DisableICAuth
        {
            get
            {
                return _DisableICAuth;
            }
            set
            {
                _DisableICAuth = value;
            }
        }

        protected bool _DisableWindowsAuth = DefaultValueForDisableWindowsAuth;
        public bool DisableWindowsAuth
        {
            get
            {
                return _DisableWindowsAuth;
            }
            set
            {
                _DisableWindowsAuth = value;
            }
        }

        protected bool _DisableAlternateWindowsAuth = DefaultValueForDisableAlternateWindowsAuth;
        public bool DisableAlternateWindowsAuth
        {
            get
            {
                return _DisableAlternateWindowsAuth;
            }
            set
            {
                _DisableAlternateWindowsAuth = value;
            }
        }

        protected bool _PreventCachingCredentials = DefaultValueForPreventCachingCredentials;
        public bool PreventCachingCredentials
        {
            get
            {
                return _PreventCachingCredentials;
            }
            set
            {
                _PreventCachingCredentials = value;
            }
        }

        public List<AuthProviderDefinition> AuthProviderDefinitions
        {
            get
            {
                return _AuthProviderDefinitions;
            }
            set
            {
                _AuthProviderDefinitions = value;
                _InternalUseOnlyHasSetAuthProviderDefinitions = true;
            }
        }
        protected bool _InternalUseOnlyHasSetAuthProviderDefinitions;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            // The four booleans are written in a fixed order, which ReadFromAfterResponse mirrors.
            writer.Write(DisableICAuth);
            writer.Write(DisableWindowsAuth);
            writer.Write(DisableAlternateWindowsAuth);
            writer.Write(PreventCachingCredentials);
            bool thereArePreviousOptionalFieldsSet = true;
            // An assigned but empty list still writes a zero count, while an unassigned empty list
            // writes nothing. Both read back as an empty list, but only the first raises the set
            // flag on the receiver.
            if(_InternalUseOnlyHasSetAuthProviderDefinitions
                || (AuthProviderDefinitions.Count > 0)) {
                AssertIsAllowedToSendOptionalField(thereArePreviousOptionalFieldsSet, "AuthProviderDefinitions");
                writer.Write(_AuthProviderDefinitions.Count);
                for(int i = 0; i < _AuthProviderDefinitions.Count; i++) {
                    AuthProviderDefinition val = _AuthProviderDefinitions[i];
                    // Each definition runs its own required-field checks, so every entry must have
                    // ProviderId, ProviderDisplayName and ProviderFields assigned before this
                    // reply is written.
                    val.SendTo(session, writer);
                }
            } else
                thereArePreviousOptionalFieldsSet = false;
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterResponse(session, reader);
    }

        internal GetAllowableAuthenticationsResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // An error reply carries nothing past the header. The flags keep their true defaults
            // and the list stays empty.
            if (Error.IsInError)
            {
                return this;
            }

            DisableICAuth = reader.ReadBoolean();
            DisableWindowsAuth = reader.ReadBoolean();
            DisableAlternateWindowsAuth = reader.ReadBoolean();
            PreventCachingCredentials = reader.ReadBoolean();
            // Remaining bytes are the only sign that the optional list is present, so any bytes
            // after the booleans are read as its count.
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                int arraySize0 = reader.ReadInt32();
                List<AuthProviderDefinition> authProviderDefinitions = new List<AuthProviderDefinition>();
                for(int i = 0; i < arraySize0; i++) {
                    AuthProviderDefinition val;
                    val = new AuthProviderDefinition();
                    // Definitions have no header of their own. Each one is read straight from the
                    // current position and consumes exactly what its SendTo wrote.
                    val.ReadFrom(session, reader);
                    authProviderDefinitions.Add(val);
                }
                AuthProviderDefinitions = authProviderDefinitions;

            }
            return this;
        }
    }

} 
