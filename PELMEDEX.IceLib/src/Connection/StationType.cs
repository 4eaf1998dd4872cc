namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The kind of a station.
    /// </summary>
    public enum StationType
    {
        /// <summary>Unknown.</summary>
        Unknown = -1,
        /// <summary>A local station.</summary>
        Local = 0,
        /// <summary>A remote station.</summary>
        Remote = 1,
        /// <summary>A SIP station.</summary>
        Sip = 2,
        /// <summary>A TAPI station.</summary>
        Tapi = 3
    }
}
