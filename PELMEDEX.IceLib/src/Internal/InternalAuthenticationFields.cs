namespace PELMEDEX.IceLib.Internal
{
    internal enum InternalAuthenticationFields
    {
        /// <summary>
        /// The numbers are set explicitly; keep existing values when adding members.
        /// </summary>
        eAuthenticationFields_None = 0,
        eAuthenticationFields_CurrentUser = 1,
        eAuthenticationFields_UserName = 2,
        eAuthenticationFields_UserNameAndPassword = 3,
        eAuthenticationFields_Browser = 4
    }
}
