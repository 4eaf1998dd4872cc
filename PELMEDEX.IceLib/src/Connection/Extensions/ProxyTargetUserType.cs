namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// The kind of user a proxy log on acts for.
    /// </summary>
    public enum ProxyTargetUserType
    {
        /// <summary>An Interaction Center user.</summary>
        ICUser = 0,
        /// <summary>A Windows user.</summary>
        WindowsUser = 1
    }
}
