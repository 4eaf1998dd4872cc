namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The state of a <see cref="Session"/>'s connection to the server.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>No connection has been attempted yet.</summary>
        None = 0,
        /// <summary>A connection is being made.</summary>
        Attempting = 1,
        /// <summary>The session is connected.</summary>
        Up = 2,
        /// <summary>The connection is down; <see cref="ConnectionStateReason"/> tells why.</summary>
        Down = 3
    }
}
