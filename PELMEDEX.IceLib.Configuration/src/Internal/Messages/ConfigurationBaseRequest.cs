/*
 * Forms the shared body of configuration requests that carry serialized XML. After the base
 * request fields it writes a version, the admin object type and the input XML, then an optional
 * compression flag. The flag is written only if it was assigned, and ReadFromAfterRequest reads it
 * only when the underlying stream still has bytes after the XML, so a body with or without the
 * flag can be parsed. Subclasses provide the message id.
 */
#pragma warning disable 1591
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// ConfigurationBase API request. Derived classes must define the ThinBridgeMessageId.
    /// </summary>
    internal class ConfigurationBaseRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        /// <summary>
        /// The version the server is expected to send and process.
        /// </summary>
        public int RequestMessageVersion
        {
            get
            {
                return _RequestMessageVersion;
            }

            set
            {
                _RequestMessageVersion = value;
                _InternalUseOnlyHasSetRequestMessageVersion = true;
            }
        }

        protected int _RequestMessageVersion;
        protected bool _InternalUseOnlyHasSetRequestMessageVersion = false;

        /// <summary>
        /// The AdminObjectType being modified.
        /// </summary>
        public InternalAdminObjectType ObjectType
        {
            get
            {
                return _ObjectType;
            }

            set
            {
                _ObjectType = value;
                _InternalUseOnlyHasSetObjectType = true;
            }
        }

        protected InternalAdminObjectType _ObjectType;
        protected bool _InternalUseOnlyHasSetObjectType = false;

        /// <summary>
        /// The serialized xml to send up to the server to add to Configuration Manager
        /// </summary>
        public string InputXml
        {
            get
            {
                return _InputXml;
            }

            set
            {
                _InputXml = value;
                _InternalUseOnlyHasSetInputXml = true;
            }
        }

        protected string _InputXml;
        protected bool _InternalUseOnlyHasSetInputXml = false;

        /// <summary>
        /// Indicates if the message supports compression.
        /// </summary>
        public bool SupportsCompression
        {
            get
            {
                return _SupportsCompression;
            }

            set
            {
                _SupportsCompression = value;
                // Only this flag decides whether SupportsCompression goes on the wire; leaving the
                // property untouched omits the field entirely rather than sending false.
                _InternalUseOnlyHasSetSupportsCompression = true;
            }
        }

        protected bool _SupportsCompression;
        protected bool _InternalUseOnlyHasSetSupportsCompression = false;

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            // Version and XML are checked against their flags; the object type is written as an
            // int with no check.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestMessageVersion, "RequestMessageVersion");
            writer.Write(RequestMessageVersion);
            writer.Write((int)ObjectType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetInputXml, "InputXml");
            writer.Write(InputXml);
            // Passed to AssertIsAllowedToSendOptionalField; it becomes false once an optional
            // field is skipped, because the reader finds optional fields only by whether bytes
            // remain, so nothing can follow a skipped one.
            bool isNextOptionalFieldAllowed = true;
            if (_InternalUseOnlyHasSetSupportsCompression)
            {
                AssertIsAllowedToSendOptionalField(isNextOptionalFieldAllowed, "SupportsCompression");
                writer.Write(SupportsCompression);
            }
            else
            {
                isNextOptionalFieldAllowed = false;
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterRequest(session, reader);
        }

        internal ConfigurationBaseRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Order must match SendTo: version, type and XML, then the optional flag.
            RequestMessageVersion = reader.ReadInt32();
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();
            InputXml = reader.ReadString();
            // Example: a sender that left SupportsCompression unset ends the body after InputXml,
            // so Position equals Length, the read is skipped, and the property stays false with
            // its set flag still false. If bytes remain, the flag is read and marked as set.
            if (((PELMEDEX.ThinBridge.NotifierBase)reader).BaseStream.Position != ((PELMEDEX.ThinBridge.NotifierBase)reader).BaseStream.Length)
            {/*Optional*/
                SupportsCompression = reader.ReadBoolean();
            }

            return this;
        }
    }
}
#pragma warning restore 1591
