/*
 * Message holding one host, port and server type, written and read in that fixed order as a string
 * and two Int32 values. Each field has a flag that only its property setter raises, and SendTo
 * checks every flag through AssertFieldSetBeforeWriting before writing that field. ReadFrom
 * assigns through the properties, so a freshly read instance has all three flags raised and can be
 * sent again unchanged.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class HostEndpoint : Message {
        
        protected string _Host;
        /// <summary>
        /// Stays false until the Host setter runs, even when the value assigned is null. Writing
        /// _Host directly leaves it false.
        /// </summary>
        protected bool _InternalUseOnlyHasSetHost = false;
        protected int _Port;
        protected bool _InternalUseOnlyHasSetPort = false;
        protected int _ServerType;
        protected bool _InternalUseOnlyHasSetServerType = false;
        /// <summary>
        /// Used to get or set the Host
        /// </summary>
        public string Host {
            get { return _Host; }
            set {
                _Host = value;
                _InternalUseOnlyHasSetHost = true;
            }
        }
        /// <summary>
        /// Used to get or set the Port
        /// </summary>
        public int Port {
            get { return _Port; }
            set {
                _Port = value;
                _InternalUseOnlyHasSetPort = true;
            }
        }
        /// <summary>
        /// Used to get or set the ServerType
        /// </summary>
        public int ServerType {
            get { return _ServerType; }
            set {
                _ServerType = value;
                _InternalUseOnlyHasSetServerType = true;
            }
        }
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            // The writes must match ReadFrom's order exactly. Swapping Port and ServerType would
            // go unnoticed on the wire because both are Int32.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHost, "Host");
            writer.Write(Host); // -- Write HostEndpoint.Host --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetPort, "Port");
            writer.Write(Port); // -- Write HostEndpoint.Port --
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerType, "ServerType");
            writer.Write(ServerType); // -- Write HostEndpoint.ServerType --
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            Host = reader.ReadString(); // -- Read HostEndpoint.Host --
            Port = reader.ReadInt32(); // -- Read HostEndpoint.Port --
            ServerType = reader.ReadInt32(); // -- Read HostEndpoint.ServerType --
            return this;
        }
    }

}
