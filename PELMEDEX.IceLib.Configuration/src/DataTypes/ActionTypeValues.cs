using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
    /// <summary>
    /// Used to populate values when using the Action Type in a Client Workflow.
    /// </summary>
    /// <seealso cref="WorkflowItem"/>
    public class ActionTypeValues
    {
        #region Public Properties
        /// <summary>
        /// Useful when generically comparing strings to real Types.
        /// </summary>
        public const string Dde = "DDE";
        /// <summary>
        /// Determines what value should be used for a screen pop.
        /// </summary>
        public const string ScreenPop = "Screen Pop";
        /// <summary>
        /// Used for URL screen pops.
        /// </summary>
        public const string UrlScreenPop = "URL Screen Pop";
        #endregion
    }
}
