namespace PELMEDEX.IceLib.Connection
{
    using System;

    /// <summary>
    /// Provides information about a <see cref="Session.ConnectionStateChanged"/> event.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        private readonly ConnectionState _State;
        private readonly ConnectionStateReason _Reason;
        private readonly string _Message;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">The new connection state.</param>
        /// <param name="reason">The reason the connection state changed.</param>
        public ConnectionStateChangedEventArgs(ConnectionState state, ConnectionStateReason reason)
            : this(state, reason, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">The new connection state.</param>
        /// <param name="reason">The reason the connection state changed.</param>
        /// <param name="message">The associated message in the case of Socket errors, Configuration errors and Authentication errors</param>
        public ConnectionStateChangedEventArgs(ConnectionState state, ConnectionStateReason reason, string message)
        {
            // Both values must be defined enum members; a combination of flags that is not itself
            // defined is rejected.
            Guard.ArgumentIsValidEnumValue<ConnectionState>(state, "state");
            Guard.ArgumentIsValidEnumValue<ConnectionStateReason>(reason, "reason");
            // Message may be empty but never null; the two-argument constructor passes an empty
            // string.
            Guard.ArgumentNotNull(message, "message");

            _State = state;
            _Reason = reason;
            _Message = message;
        }

        /// <summary>
        /// Gets the detailed message associated with the state and reason.
        /// </summary>
        public string Message
        {
            get
            {
                return _Message;
            }
        }

        /// <summary>
        /// The new connection state.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return _State;
            }
        }

        /// <summary>
        /// Gets the reason the connection state changed.
        /// </summary>
        public ConnectionStateReason Reason
        {
            get
            {
                return _Reason;
            }
        }
    }
}
