/*
 * Reads the server's reply to a delete request, with the layout chosen by the response version.
 * Version 1 starts with a flag saying whether the server performed the delete. Version 2 always
 * carries reference details. An unknown version only traces a warning and leaves both properties
 * at their defaults (false and null).
 */
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration
{
    internal class DeleteObjectsConfigurationResults : ConfigurationResults
    {
        private const int _ResponseVersionNumber = 1;
        private const int _NewFormatResponseVersionNumber = 2;

        public bool ServerExecutedOperation
        {
            get;
            private set;
        }

        public ConfigurationReferenceDetails ConfigurationReferenceDetails
        {
            get;
            private set;
        }

        public DeleteObjectsConfigurationResults(int responseVersionNumber, Message response, ConfigurationId configurationId)
            : base(responseVersionNumber, response)
        {
            switch (responseVersionNumber)
            {
            case _ResponseVersionNumber:
                ServerExecutedOperation = response.Payload.Reader.ReadBoolean();

                // In version 1, reference details follow in the payload only when the delete was
                // not executed, so they are read only in that case.
                if (!ServerExecutedOperation)
                {
                    ConfigurationReferenceDetails = new ConfigurationReferenceDetails(configurationId, response.Payload.Reader, false);
                }
                break;
            case _NewFormatResponseVersionNumber:
                // Version 2 carries no executed flag, so ServerExecutedOperation stays false here.
                ConfigurationReferenceDetails = new ConfigurationReferenceDetails(configurationId, response.Payload.Reader, true);
                break;
            default:
                TraceTopics.Configuration.warning("Unknown responseVersionNumber {} found.", responseVersionNumber);
                break;
            }
        }
    }
}
