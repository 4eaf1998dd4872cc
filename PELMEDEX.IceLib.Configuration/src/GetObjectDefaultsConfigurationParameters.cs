using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Request for the default values of a configuration object type, with an optional
    /// compressed-result flag.
    /// </summary>
    internal class GetObjectDefaultsConfigurationParameters : ConfigurationParameters
    {
        private const int _MessageVersionNumber = 1;
        /// <summary>
        /// Version 2 adds a trailing true flag asking the server for a compressed result.
        /// </summary>
        private const int _SupportsCompressionMessageVersionNumber = 2;

        #region Public properties

        /// <summary>
        /// Gets the <see cref="InternalAdminObjectType"/> of the configuration object
        /// </summary>
        public InternalAdminObjectType ObjectType { get; private set; }

        /// <summary>
        /// Gets the XML representation of the request.
        /// </summary>
        public string RequestXml { get; private set; }
        #endregion

        #region Internal methods

        /// <summary>
        /// Returning false lets this request be sent even when not connected.
        /// </summary>
        internal override bool DontSendRequestIfNotConnected { get { return false; } }

        #endregion

        #region Public methods

        /// <summary>
        /// This constructor creates a <see cref="GetObjectDefaultsConfigurationParameters"/> using the specified
        /// <see cref="InternalAdminObjectType"/> and request xml.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager"/> to use to communicate to the server.</param>
        /// <param name="objectType">The <see cref="PELMEDEX.IceLib.Configuration.Internal.Messages.InternalAdminObjectType"/> of the objects to get information about.</param>
        /// <param name="requestXml">The xml that represents the configuration request.</param>
        public GetObjectDefaultsConfigurationParameters(ConfigurationManager configurationManager, InternalAdminObjectType objectType, string requestXml)
            : base(configurationManager, GetVersionNumber(configurationManager.SupportsResultCompression(objectType)))
        {
            ObjectType = objectType;
            RequestXml = requestXml;
        }

        private static int GetVersionNumber(bool useCompression)
        {
            if (!useCompression)
            {
                return _MessageVersionNumber;
            }

            return _SupportsCompressionMessageVersionNumber;
        }

        internal override void WriteParameters(Message request)
        {
            // The base fields must be written before the type-specific fields, in the order the
            // server reads them.
            WriteParametersImpl(request);

            switch (MessageVersionNumber)
            {
                case _MessageVersionNumber:
                    request.Payload.Writer.Write((int)ObjectType).Write(RequestXml);
                    break;
                case _SupportsCompressionMessageVersionNumber:
                    request.Payload.Writer.Write((int)ObjectType).Write(RequestXml).Write(true);
                    break;
                default:
                    // An unknown version only logs a warning, so the request goes out with the
                    // base fields alone.
                    TraceTopics.Configuration.warning("Unknown MessageVersionNumber {} found.", MessageVersionNumber);
                    break;
            }
        }		
	
        #endregion
    }
}
