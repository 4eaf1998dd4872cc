/*
 * Message holding a server feature and a server version as two Int32 values, written and read in
 * that order. Each value has a set flag raised only by its property setter, and SendTo checks both
 * flags through AssertFieldSetBeforeWriting before writing. ReadFrom assigns through the
 * properties, so a message read from the wire has both flags raised.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class SessionFeatureVersion : Message {
        
        protected int _ServerFeature;
        /// <summary>
        /// False on a new instance even though _ServerFeature already holds 0. This lets a
        /// deliberate 0 be told apart from a value never assigned.
        /// </summary>
        protected bool _InternalUseOnlyHasSetServerFeature = false;
        protected int _ServerVersion;
        protected bool _InternalUseOnlyHasSetServerVersion = false;
        /// <summary>
        /// Used to get or set the ServerFeature
        /// </summary>
        public int ServerFeature {
            get { return _ServerFeature; }
            set {
                _ServerFeature = value;
                _InternalUseOnlyHasSetServerFeature = true;
            }
        }
        /// <summary>
        /// Used to get or set the ServerVersion
        /// </summary>
        public int ServerVersion {
            get { return _ServerVersion; }
            set {
                _ServerVersion = value;
                _InternalUseOnlyHasSetServerVersion = true;
            }
        }
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerFeature, "ServerFeature");
            writer.Write(ServerFeature); // -- Write SessionFeatureVersion.ServerFeature --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerVersion, "ServerVersion");
            writer.Write(ServerVersion); // -- Write SessionFeatureVersion.ServerVersion --
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            // Reads in the same order SendTo writes. Both values are Int32, so a swapped order
            // would not be detected.
            ServerFeature = reader.ReadInt32(); // -- Read SessionFeatureVersion.ServerFeature --
            ServerVersion = reader.ReadInt32(); // -- Read SessionFeatureVersion.ServerVersion --
            return this;
        }
    }

}
