namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// What a session watch watches.
    /// </summary>
    public enum SessionWatchType
    {
        /// <summary>A user.</summary>
        User,
        /// <summary>A station.</summary>
        Station,
        /// <summary>A machine.</summary>
        Machine
    }
}
