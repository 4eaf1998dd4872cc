using System;

// Disable XML comment warning since not all parts of IceLib are fleshed out yet
#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration.Mailbox
{
    /// <summary>
    /// <para><see cref="NoMailboxSettings"/> removes any associated mailbox from a user.</para>
    /// </summary>
    public class NoMailboxSettings : MailboxSettings
    {
        #region ConfigurationNamespace Version 22
        
        /// <summary>
        /// This is the parameter name sent to the server function. It must match what
        /// GetAttributesForNoMailbox expects.
        /// </summary>
        private const string DisplayNameFunctionParameter = "DisplayName";

        #endregion

        /// <summary>
        /// This stays null when the parameterless constructor is used.
        /// </summary>
        private readonly string _DisplayName;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NoMailboxSettings()
            : base(MailboxType.None)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        public NoMailboxSettings(string displayName)
            : this()
        {
            _DisplayName = displayName;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return _DisplayName; }
        }

        internal override string FunctionName
        {

            get { return "GetAttributesForNoMailbox"; }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                var functionParameters = new ExecuteFunctionParameters();

                // Null and empty display names are both left out, so the server call then receives
                // no DisplayName parameter at all.
                if (!String.IsNullOrEmpty(_DisplayName))
                {
                    functionParameters.AddParameterValues(DisplayNameFunctionParameter, new string[] { _DisplayName });
                }

                return functionParameters;
            }
        }

        public override string ToString()
        {
            // A null display name prints as empty quotes, because string concatenation treats null
            // as empty.
            return "[MailboxType='" + MailboxType + "', DisplayName='" + _DisplayName + "']";
        }
    }
}
