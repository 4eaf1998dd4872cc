namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// How a station's connection lives alongside the session.
    /// </summary>
    public enum StationConnectionMode
    {
        /// <summary>The station connection ends with the session.</summary>
        Default = 0,
        /// <summary>The station connection outlives the session.</summary>
        IndependentOfSession = 1,
        /// <summary>Independent connections that still log out with the session.</summary>
        IndependentConnectionsLogoutWithSession = 2,
        /// <summary>Station connections through an application group are enabled.</summary>
        Enabled = 3
    }
}
