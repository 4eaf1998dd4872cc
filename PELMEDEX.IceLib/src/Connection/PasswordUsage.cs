namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// What an <see cref="AuthSettings"/> does with its password when it fills in parameters.
    /// </summary>
    internal enum PasswordUsage
    {
        /// <summary>The password is not used.</summary>
        None,
        /// <summary>The password proves the user to the server.</summary>
        SendToServer,
        /// <summary>The password is written with the settings saved to file.</summary>
        SaveToFile
    }
}
