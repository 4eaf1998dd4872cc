namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Which of the accepted stored credentials is preferred.
    /// </summary>
    public enum LoadPreference
    {
        /// <summary>The newest ones.</summary>
        Newest,
        /// <summary>The application's, then the default, then another application's.</summary>
        Application
    }
}
