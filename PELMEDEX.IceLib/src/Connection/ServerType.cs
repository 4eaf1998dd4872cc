namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The kind of server a host endpoint leads to.
    /// </summary>
    public enum ServerType
    {
        /// <summary>Unknown.</summary>
        None = 0
    }
}
