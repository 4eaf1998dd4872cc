namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// An object that can be asked whether it has been disposed.
    /// </summary>
    internal interface IDisposedTracker
    {
        bool IsDisposed { get; }
    }
}
