using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Reads the validators XML from a response, plain or compressed by version.
    /// </summary>
    internal class GetValidatorsConfigurationResults : ConfigurationResults
    {
        private const int _ResponseVersionNumber = 1;
        private const int _SupportsCompressionResponseVersionNumber = 2;

        #region Public properties

        /// <summary>
        /// Gets the resulting XML representation of the requested objects.
        /// </summary>
        /// <value>The resulting XML string of the requested objects represented as <see cref="String"/>.</value>
        public string Result { get; private set; }

        #endregion

        #region Public constructors

        /// <summary>
        /// This constructor creates a <see cref="GetValidatorsConfigurationResults"/> based on the responses
        /// supplied in <i>message</i>.
        /// </summary>
        /// <param name="responseVersionNumber">The response version number.  In case a needed response is not available.</param>
        /// <param name="response"></param>
        public GetValidatorsConfigurationResults(int responseVersionNumber, Message response)
            : base(responseVersionNumber, response)
        {
            switch (responseVersionNumber)
            {
                case _ResponseVersionNumber:
                    Result = response.Payload.Reader.ReadString();
                    break;
                case _SupportsCompressionResponseVersionNumber:
                    // Version 2 responses carry compressed data, which the base class expands.
                    Result = GetCompressedResult(response.Payload.Reader);
                    break;
                default:
                    // For an unknown version Result stays null, and so does ToString.
                    TraceTopics.Configuration.warning("Unknown responseVersionNumber {} found.", responseVersionNumber);
                    break;
            }
        }

        #endregion

        #region Public override methods

        /// <summary>
        /// Displays the XML representation of all objects.
        /// </summary>
        /// <returns>The XML representation of all objects.</returns>
        public override string ToString()
        {
            return Result;
        }

        #endregion
    }
}
