namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Whether a session manager instance belongs to a switched server pair; the value travels on the wire.
    /// </summary>
    public enum SwitchType
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,
        /// <summary>No switch.</summary>
        NoSwitch = 1,
        /// <summary>A switch.</summary>
        Switch = 2
    }
}
