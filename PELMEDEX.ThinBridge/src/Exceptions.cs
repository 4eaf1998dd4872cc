using System;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// Base class for exceptions thrown by Bridge.Net.
    /// </summary>
    public class BridgeClientException : System.ApplicationException
    {
        /// <summary>
        /// Catching this type also catches InvalidStringLengthException.
        /// </summary>
        public BridgeClientException()
        {
        }


        public BridgeClientException(String message) : base(message)
        {
        }

        /// <summary>
        /// The underlying error stays available as InnerException when wrapped.
        /// </summary>
        public BridgeClientException(String message, System.Exception innerException)
            : base(message, innerException)
        {
        }

    }

    /// <summary>
    /// Thrown when exceptions happen while reading payloads.
    /// </summary>
    public class InvalidStringLengthException : BridgeClientException
    {

        public InvalidStringLengthException()
        {
        }

        public InvalidStringLengthException(String message) : base(message)
        {
        }
    }
}
