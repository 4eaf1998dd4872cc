using System;
using System.Text;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Represents a custom application request that can be used to get information from an
    /// I3 Application Server.
    /// </summary>
    public class CustomRequest
    {
        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomRequest"/> class.
        /// </summary>
        /// <param name="header">The custom message header to create the request with.</param>
        public CustomRequest(CustomMessageHeader header)
        {
            // The header is stored as given, with no null check, and decides later whether any
            // value may be written.
            _Header = header;
        }

        /// <summary>
        /// Writes the specified string value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(string data)
        {
            // Each typed write checks the message type first, then logs and rethrows any failure,
            // so callers still see the original exception.
            try
            {
                // This throws for ServerNotification headers before any bytes reach the payload,
                // so a refused write leaves the stream unchanged.
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified string array value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(string[] data)
        {
            // The string array overload skips the format check and the trace, so it writes even
            // for ServerNotification headers and does not set WasApplicationValueWritten.
            _Payload.Writer.Write(data);
        }

        /// <summary>
        /// Writes the specified boolean value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(bool data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified character value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(char data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified byte value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(byte data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified short value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(short data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified int value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(int data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified long value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(long data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Writes the specified double value to the underlying I3 data stream.
        /// </summary>
        /// <param name="data">The value to write to the I3 data stream.</param>
        public void Write(double data)
        {
            try
            {
                ThrowInvalidFormatErrorIfNeeded();
                _Payload.Writer.Write(data);
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Returns a String that represents the request's ObjectId, EventId and other
        /// associated information.
        /// </summary>
        /// <returns>A String that represents the request's ObjectId, EventId and other
        /// associated information.</returns>
        public override string ToString()
        {
            // The whole payload is decoded as ASCII for display only, so bytes above 127 show as
            // '?' and binary values do not read back as numbers.
            byte[] buffer = _Payload.GetBytes();
            return _Header.ToString() + "data: " + Encoding.ASCII.GetString(buffer, 0, buffer.Length);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This is the one place that sets WasApplicationValueWritten, and it does so only after
        /// the type check has passed.
        /// </summary>
        private void ThrowInvalidFormatErrorIfNeeded()
        {
            if (_Header.CustomMessageType == CustomMessageType.ServerNotification) 
            { 
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("INVALID_CUSTOM_MESSAGE_FORMAT"));
            }

            // The flag is set before the write itself, so it stays true even if the following
            // write to the payload throws.
            WasApplicationValueWritten = true;
        }

        #endregion

        #region Internal Variables

        // Internal variables
        internal CustomMessageHeader _Header;
        /// <summary>
        /// Every request starts with its own empty payload, and values are appended in call order,
        /// so the reader must read them back in that order.
        /// </summary>
        internal MessagePayload _Payload = new MessagePayload();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the event identifier for the custom request.
        /// </summary>
        public string EventId
        {
            get { return _Header.EventId; }
        }

        /// <summary>
        /// Gets the object identifier for the custom request.
        /// </summary>
        public string ObjectId
        {
            get { return _Header.ObjectId; }
        }

        /// <summary>
        /// Gets the type of the object that is associated with the custom request.
        /// </summary>
        public string ObjectType
        {
            get { return _Header.ObjectType; }
        }

        /// <summary>
        /// Gets the extended message header for the custom request.
        /// </summary>
        public CustomMessageHeader Header
        {
            get { return _Header; }
        }

        /// <summary>
        /// This is true once any guarded Write overload has been called on this request, and it
        /// never goes back to false.
        /// </summary>
        internal bool WasApplicationValueWritten { get; private set; }
        #endregion
    }
}
