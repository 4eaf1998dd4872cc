using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Results from the execute function configuration service remote proceedure call.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    internal class ExecuteFunctionConfigurationResults : ConfigurationResults
    {
        private const int _ResponseVersionNumber = 1;
        private const int _SupportsCompressionResponseVersionNumber = 2;

        public string Result { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteFunctionConfigurationResults"/> class.
        /// </summary>
        /// <param name="responseVersionNumber">The response version number.</param>
        /// <param name="response">The response.</param>
        public ExecuteFunctionConfigurationResults(int responseVersionNumber, PELMEDEX.ThinBridge.Message response)
            : base(responseVersionNumber, response)
        {
            // A version 1 response carries the result as a plain string. A version 2 response is
            // decoded by GetCompressedResult.
            switch (responseVersionNumber)
            {
                case _ResponseVersionNumber:
                    Result = response.Payload.Reader.ReadString();
                    break;
                case _SupportsCompressionResponseVersionNumber:
                    Result = GetCompressedResult(response.Payload.Reader);
                    break;
                default:
                    // An unknown version leaves Result null, so ToString also returns null.
                    TraceTopics.Configuration.warning("Unknown responseVersionNumber {} found.", responseVersionNumber);
                    break;
            }
        }

        public override string ToString()
        {
            return Result;
        }
    }
}
