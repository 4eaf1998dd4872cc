/*
 * Builds the request that asks the server to delete one configuration object, with a wire layout
 * that depends on the message version. The constructor picks version 2 when the configuration
 * manager reports the new delete format for the object type, otherwise version 1. It stores the
 * object type, id and transaction id, plus the object type's wire name when metadata supplies one.
 * WriteParameters then writes the common parameters followed by the fields of the chosen version.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    internal class DeleteObjectsConfigurationParameters : ConfigurationParameters
    {
        private const int _DefaultMessageVersionNumber = 1;
        private const int _NewDeleteFormatMessageVersionNumber = 2;

        public InternalAdminObjectType ObjectType
        {
            get;
            private set;
        }

        public ConfigurationId ConfigurationId
        {
            get;
            private set;
        }

        public int TransactionId
        {
            get;
            private set;
        }

        public string ObjectTypeAsString
        {
            get;
            private set;
        }

        internal override bool DontSendRequestIfNotConnected
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Uses 0 as the transaction id.
        /// </summary>
        public DeleteObjectsConfigurationParameters(ConfigurationManager configurationManager, InternalAdminObjectType objectType, ConfigurationId configurationId)
            : this(configurationManager, objectType, configurationId, 0)
        {
        }

        public DeleteObjectsConfigurationParameters(ConfigurationManager configurationManager, InternalAdminObjectType objectType, ConfigurationId configurationId, int transactionId)
            : base(configurationManager, GetMessageVersion(configurationManager, objectType))
        {
            ObjectType = objectType;
            ConfigurationId = configurationId;
            TransactionId = transactionId;

            // When the registry returns null for this object type, ObjectTypeAsString is left
            // null.
            ConfigurationObjectWireDetails optionalWireDetails = ConfigurationMetadataRegistry.GetConfigurationObjectWireDetails(objectType);

            // Not all objects are supported by metadata yet.
            if (optionalWireDetails != null)
            {
                ObjectTypeAsString = optionalWireDetails.ObjectTypeForWire;
            }
        }


        /// <summary>
        /// Static because it runs inside the base constructor call, before any instance state is
        /// assigned.
        /// </summary>
        private static int GetMessageVersion(ConfigurationManager configurationManager, InternalAdminObjectType objectType)
        {
            return configurationManager.SupportsNewDeleteFormat(objectType) ? _NewDeleteFormatMessageVersionNumber : _DefaultMessageVersionNumber;
        }

        internal override void WriteParameters(PELMEDEX.ThinBridge.Message request)
        {
            WriteParametersImpl(request);

            // The two layouts differ in content and order. Version 1 sends the numeric object type
            // first, then the id and transaction id. Version 2 drops the numeric type and appends
            // the string type name after the transaction id. The fields must be written in the
            // order the server reads them.
            switch (MessageVersionNumber)
            {
            case _DefaultMessageVersionNumber:
                request.Payload.Writer
                    .Write((int)ObjectType)
                    .Write(ConfigurationId.Id)
                    .Write(TransactionId)
                    ;
                break;
            case _NewDeleteFormatMessageVersionNumber:
                request.Payload.Writer
                    .Write(ConfigurationId.Id)
                    .Write(TransactionId)
                    .Write(ObjectTypeAsString)
                    ;
                break;
            // For any other version only a warning is traced, so the request carries just the
            // common parameters.
            default:
                TraceTopics.Configuration.warning("Unknown MessageVersionNumber {} found.", MessageVersionNumber);
                break;
            }
        }
    }
}
