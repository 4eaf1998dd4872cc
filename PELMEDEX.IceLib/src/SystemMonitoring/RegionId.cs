namespace PELMEDEX.IceLib.SystemMonitoring
{
    /// <summary>
    /// The region that a session manager region update carries.
    /// </summary>
    internal enum RegionId
    {
        RegionSettings = 0
    }
}
