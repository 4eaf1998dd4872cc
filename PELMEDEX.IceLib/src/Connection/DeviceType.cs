namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The kind of device a session runs on.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>A general device.</summary>
        General,
        /// <summary>A Windows computer.</summary>
        Win32,
        /// <summary>A Pocket PC.</summary>
        PocketPC,
        /// <summary>A web client.</summary>
        Web,
        /// <summary>A phone.</summary>
        Phone,
        /// <summary>A SIP device.</summary>
        Sip,
        /// <summary>A Linux computer.</summary>
        Linux,
        /// <summary>A Mac.</summary>
        Mac
    }
}
