/*
 * Carries the request XML and function name for a remote call that runs a configuration service
 * function. The constructor asks the configuration manager whether results for that function may
 * be compressed, and picks message version 1 or 2 from the answer. WriteParameters then writes the
 * base parameters, the request XML and, for version 2, a trailing true flag.
 */
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Parameters for the remote proceedure call to execute a configuration service function.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    internal class ExecuteFunctionConfigurationParameters : ConfigurationParameters
    {
        private const int _MessageVersionNumber = 1;
        private const int _SupportsCompressionMessageVersionNumber = 2;

        public string RequestXml { get; private set; }
        public string ExecuteFunctionName { get; private set; }

        internal override bool DontSendRequestIfNotConnected
        {
            get
            {
                // Returning false means the request is not held back while disconnected.
                return false;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteFunctionConfigurationParameters"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="requestXml">The request XML.</param>
        public ExecuteFunctionConfigurationParameters(ConfigurationManager configurationManager, string requestXml, string executeFunctionName)
            : base(configurationManager, GetVersionNumber(configurationManager.SupportsExecuteFunctionResultCompression(executeFunctionName)))
        {
            RequestXml = requestXml;
            ExecuteFunctionName = executeFunctionName;
        }

        /// <summary>
        /// Maps the compression flag to the message version: false gives 1 and true gives 2.
        /// </summary>
        private static int GetVersionNumber(bool useCompression)
        {
            if (!useCompression)
            {
                return _MessageVersionNumber;
            }

            return _SupportsCompressionMessageVersionNumber;
        }

        internal override void WriteParameters(PELMEDEX.ThinBridge.Message request)
        {
            // Base parameters are written first, and the function fields follow in the same
            // payload.
            this.WriteParametersImpl(request);

            switch (MessageVersionNumber)
            {
                case _MessageVersionNumber:
                    request.Payload.Writer.Write(RequestXml);
                    break;
                case _SupportsCompressionMessageVersionNumber:
                    // Version 2 appends true after the request XML; the results class reads a
                    // compressed result when the response version is 2.
                    request.Payload.Writer.Write(RequestXml).Write(true);
                    break;
                default:
                    // Any other version writes only the base parameters and traces a warning.
                    TraceTopics.Configuration.warning("Unknown MessageVersionNumber {} found.", MessageVersionNumber);
                    break;
            }
        }
    }
}
