namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The result codes that the server's XML replies carry; anything but
    /// <see cref="Success"/> is a failure described by the reply's result text.
    /// </summary>
    internal static class StandardResult
    {
        public const int Success = 0;
    }
}
