using System;
using System.Text;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Represents a custom application response that may contain information from an
    /// I3 Application Server based on a Custom Message's ObjectId.
    /// </summary>
    public class CustomResponse
    {
        /// <summary>
        /// This holds a clone, so later changes to the caller's message do not alter what
        /// OriginalMessage returns.
        /// </summary>
        private readonly CustomMessage _OriginalMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomResponse"/> class.
        /// </summary>
        /// <param name="originalMessage">The original message to create the response from.</param>
        public CustomResponse(CustomMessage originalMessage)
        {
            // The response copies the object and event ids of the message it answers, and its type
            // is always ApplicationResponse.
            _Header = new CustomMessageHeader(CustomMessageType.ApplicationResponse, originalMessage._Header._ObjectId, originalMessage._Header._EventId);
            // The clone is taken after the header is built, and both read from originalMessage, so
            // a null message throws here.
            _OriginalMessage = originalMessage.Clone();
        }

        #region Public Methods

        /// <summary>
        /// Writes the specified string value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(string data)
        {
            // Response writes have no format check and no trace, unlike CustomRequest, and they
            // simply append to the payload.
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified string array value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(string[] data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified boolean value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(bool data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified character value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(char data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified byte value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(byte data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified short value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(short data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified int value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(int data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified long value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(long data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified double value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(double data)
        {
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Returns a String that represents the response's ObjectId, EventId and other
        /// associated information.
        /// </summary>
        /// <returns>A String that represents the response's ObjectId, EventId and other
        /// associated information.</returns>
        public override string ToString()
        {
            // The payload is shown as ASCII text for tracing, so non-ASCII bytes appear as '?'.
            byte[] buffer = _Payload.GetBytes();
            return _Header.ToString() + "data: " + Encoding.ASCII.GetString(buffer, 0, buffer.Length);
        }

        #endregion

        #region Internal Variables

        // Internal variables
        internal CustomMessageHeader _Header;
        /// <summary>
        /// This is a fresh payload per response, and values are appended in the order Write is
        /// called.
        /// </summary>
        internal MessagePayload _Payload = new MessagePayload();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the event identifier for the custom response.
        /// </summary>
        public string EventId
        {
            get { return _Header.EventId; }
        }

        /// <summary>
        /// Gets the object identifier for the custom response.
        /// </summary>
        public string ObjectId
        {
            get { return _Header.ObjectId; }
        }

        /// <summary>
        /// Gets the type of the object that is associated with the custom response.
        /// </summary>
        public string ObjectType
        {
            get { return _Header.ObjectType; }
        }

        /// <summary>
        /// Gets the extended message header for the custom response.
        /// </summary>
        public CustomMessageHeader Header
        {
            get { return _Header; }
        }

        /// <summary>
        /// Gets the application <see cref="CustomMessage"/> that this response is associated with.
        /// </summary>
        public CustomMessage OriginalMessage
        {
            // This returns the clone made in the constructor, not the instance the caller passed
            // in.
            get { return _OriginalMessage; }
        }

        #endregion
    }
}
