/*
 * Runs the "OpenMailbox" mailbox function for a single moniker and reports success as a bool. The
 * base MailboxFunction<bool> is given the function name, a parameter set holding the moniker, and
 * GetResults, which reads the reply.
 */
using System.Linq;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    internal class OpenMailboxFunction
        : MailboxFunction<bool>
    {
        private const string _FunctionName = "OpenMailbox";
        private const string _MonikerParameterName = "moniker";
        private const string _ResultKey = "result";
        private const string _SuccessResult = "0";

        private readonly OpenMailboxParameters _OpenMailboxParameters;

        internal override string FunctionName
        {
            get { return _FunctionName; }
        }

        /// <summary>
        /// Builds a new parameter set on every read, with the moniker as the only value under
        /// "moniker".
        /// </summary>
        internal override ExecuteFunctionParameters FunctionParameters
        {
            get
            {
                ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
                parameters.AddParameterValues(_MonikerParameterName, new[] {_OpenMailboxParameters.Moniker});
                return parameters;
            }
        }

        internal OpenMailboxFunction(
            ConfigurationManager configurationManager,
            OpenMailboxParameters openMailboxParameters)
            : base(configurationManager)
        {
            Guard.ArgumentNotNull(openMailboxParameters, "openMailboxParameters");
            _OpenMailboxParameters = openMailboxParameters;
        }

        /// <summary>
        /// A missing "result" key or an empty value list gives false. Otherwise only the first
        /// value counts: ["0", "5"] gives true and ["5", "0"] gives false.
        /// </summary>
        internal override bool GetResults(IDictionary<string, ExecuteFunctionResult> executeFunctionResults)
        {
            bool result = false;
            ExecuteFunctionResult queryResult;
            if (executeFunctionResults.TryGetValue(_ResultKey, out queryResult))
            {
                result = queryResult.Values.Select(r => r == _SuccessResult).FirstOrDefault();
            }
            return result;
        }
    }
}
