/*
 * Describes the function that lists searchable mailbox directories. It gives the MailboxFunction
 * base class its name and a parameter set, then reduces the per-key results to a read-only list of
 * their keys. Each result's value is ignored, so only which keys came back matters.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    internal class GetSearchableDirectoriesFunction : MailboxFunction<ICollection<string>>
    {
        #region Private fields

        private const string _FunctionName = "GetSearchableDirectories";

        #endregion

        #region Internal properties

        internal override string FunctionName
        {
            get
            {
                return _FunctionName;
            }
        }

        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                // A new, empty parameter object is built on every read, so changes made to one
                // instance do not carry over to the next call.
                return new ExecuteFunctionParameters();
            }
        }

        #endregion

        #region Constructors

        internal GetSearchableDirectoriesFunction(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Overridden methods

        internal override ICollection<string> GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
        {
            // For results keyed "Inbox" and "Archive", this returns a read-only list of those two
            // names in the dictionary's enumeration order.
            return new ReadOnlyCollection<string>(executeFunctionResults.Select(result => result.Key).Distinct().ToList());
        }

        #endregion
    }
}
