namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Events that drive <see cref="Session"/>'s connection state machine.
    /// </summary>
    internal enum ConnectionEvent
    {
        Connecting,
        Connected,
        Reconnecting,
        ConnectionLost,
        LogOnFailed,
        ServerDown,
        SessionEnded
    }
}
