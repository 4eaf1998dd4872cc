namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Where a session manager instance runs; the value travels on the wire.
    /// </summary>
    public enum SessionManagerInstanceType
    {
        /// <summary>On the server.</summary>
        OnServer = 0,
        /// <summary>Off the server.</summary>
        OffServer = 1,
        /// <summary>A raw end point.</summary>
        RawEndPoint = 2
    }
}
