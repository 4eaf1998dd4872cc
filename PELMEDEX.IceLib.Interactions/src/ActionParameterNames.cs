namespace PELMEDEX.IceLib.Interactions
{
    //*************************************************************************

    /// <summary>
    /// Defines the names of all of the available parameters in Connector API
    /// actions.
    /// </summary>
    /// 
    public static class ActionParameterNames
    {
        //---------------------------------------------------------------------

        /// <summary>
        /// Represents the name of the target parameter. This value is equal
        /// to "Target"         
        /// </summary>
        /// 
        public static readonly string Target = "Target";

        //---------------------------------------------------------------------

        /// <summary>
        /// Represents the name of the on parameter. This value is equal
        /// to "On"
        /// </summary>
        /// 
        public static readonly string On = "On";

        //---------------------------------------------------------------------

        /// <summary>
        /// Represents the name of the supervisor parameter. This value is equal
        /// to "Supervisor"
        /// </summary>
        /// 
        public static readonly string Supervisor = "Supervisor";

        //---------------------------------------------------------------------

        /// <summary>
        /// Represents the name of the consult identifier parameter. This value is equal
        /// to "ConsultId"
        /// </summary>
        /// 
        public static readonly string ConsultId = "ConsultId";

        //---------------------------------------------------------------------

        /// <summary>
        /// Represents the name of the message parameter. This value is equal
        /// to "Message"
        /// </summary>
        /// 
        public static readonly string Message = "Message";

        //---------------------------------------------------------------------
    }

    //*************************************************************************
}
