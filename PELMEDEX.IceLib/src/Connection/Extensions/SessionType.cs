namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// The kind of a watched session.
    /// </summary>
    public enum SessionType
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,
        /// <summary>A full client session.</summary>
        FullClient = 1,
        /// <summary>A restricted session.</summary>
        Restricted = 2,
        /// <summary>A session without a station.</summary>
        Stationless = 4
    }
}
