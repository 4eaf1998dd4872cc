namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// The fields an authentication provider asks the user for.
    /// </summary>
    public enum AuthenticationFields
    {
        /// <summary>No fields.</summary>
        None = 0,
        /// <summary>The current Windows user; nothing is asked.</summary>
        CurrentUser,
        /// <summary>A user name only.</summary>
        UserName,
        /// <summary>A user name and a password.</summary>
        UserNameAndPassword,
        /// <summary>The provider's own page in a browser.</summary>
        Browser
    }
}
