using System.Linq;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// An exception to indicate that a short read was encountered.  
    /// </summary>
    public class StreamReadException : BridgeClientException
    {
        /// <summary>
        /// Both counts are kept so handlers can see how short the read was. For example, BytesRead
        /// 4 against BytesExpected 10 means 6 bytes never arrived.
        /// </summary>
        private readonly int _BytesRead;
        private readonly int _BytesExpected;

        /// <summary>
        /// The number of bytes read from a stream.
        /// </summary>
        public int BytesRead { get { return _BytesRead; } }

        /// <summary>
        /// The number of expected bytes to be read from the stream.
        /// </summary>
        public int BytesExpected { get { return _BytesExpected; } }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bytesRead">Actual size of bytes read from a read attempt.</param>
        /// <param name="bytesExpected">Expected number of bytes expected.</param>
        public StreamReadException(int bytesRead, int bytesExpected)
            : base(string.Format("ReadFailure: Read {0}, Expected {1}", bytesRead, bytesExpected))
        {
            _BytesRead = bytesRead;
            _BytesExpected = bytesExpected;
        }
    }
}
