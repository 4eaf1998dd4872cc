namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Contains static members pointing to valid target IDs for alert actions.
    /// </summary>
    public static class AlertActionTargets
    {
        /// <summary>
        /// Email message target ID.
        /// </summary>
        public static readonly string EmailMessage = "PELMEDEX.EmailMessage";

        /// <summary>
        /// Custom handler.
        /// </summary>
        public static readonly string CustomHandler = "PELMEDEX.CustomHandler";

        /// <summary>
        /// Client memo target ID.
        /// </summary>
        public static readonly string ClientMemo = "PELMEDEX.ClientMemo";
    }
}
